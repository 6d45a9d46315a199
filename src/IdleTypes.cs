/// <summary>
/// Selects the idle trigger groups: all of them, or one of four.
/// </summary>
public enum IdleTypes
{
    All,
    IdleD,
    IdleDL,
    IdleU,
    IdleUL
}
