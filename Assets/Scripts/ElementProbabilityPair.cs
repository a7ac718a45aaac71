/// <summary>
/// Pairs a value of any type with a float probability for it.
/// </summary>
public struct ElementProbabilityPair<T>
{
    public T element;
    public float probability;
}
