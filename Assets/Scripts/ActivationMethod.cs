/// <summary>
/// Two ways an activation can happen: landing on something, or passing through it.
/// </summary>
public enum ActivationMethod
{
    LAND,
    PASS_THROUGH
};
