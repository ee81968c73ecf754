/// <summary>
/// Seven choice labels, A to F and then X, implicitly numbered 0 to 6.
/// </summary>
public enum ChoiceItem
{
    A,
    B,
    C,
    D,
    E,
    F,
    X
}
