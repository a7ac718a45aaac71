/// <summary>
/// Signature for blending a toward b by t; linear gives a+(b-a)*t.
/// </summary>
public delegate float Interpolator(float a, float b, float t);
