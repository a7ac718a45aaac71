/// <summary>
/// Whether an effect happens once or persists; ONE_SHOT is the default.
/// </summary>
public enum EffectPersistence
{
    ONE_SHOT,
    PERSISTENT
};
