/// <summary>
/// Callback signature receiving a Charge and a Tetra and returning nothing.
/// </summary>
public delegate void ChargeTetraDelegate(Charge charge, Tetra tetra);
