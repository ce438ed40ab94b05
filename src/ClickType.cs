/// <summary>
/// What a rewarded ad pays for. ButtonAD.OnClick casts the button's int, so 1 is T1 and 2 is T2.
/// </summary>
public enum ClickType
{
    Null,
    T1,
    T2
}
