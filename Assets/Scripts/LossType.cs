/// <summary>
/// Ways to lose; its single member is also its default value.
/// </summary>
public enum LossType
{
    A_FAULTY_COMPONENT_IS_ACTIVATED
};
