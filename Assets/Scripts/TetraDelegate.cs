/// <summary>
/// Callback signature receiving a single Tetra and returning nothing.
/// </summary>
public delegate void TetraDelegate(Tetra tetra);
