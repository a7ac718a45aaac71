/// <summary>
/// Whether an effect must be activated or acts passively; ACTIVATABLE is the default.
/// </summary>
public enum EffectType
{
    ACTIVATABLE,
    PASSIVE
};
