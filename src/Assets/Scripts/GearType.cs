/// <summary>
/// Kind of a gear, with none as the zero default.
/// </summary>
public enum GearType
{
    none = 0,
    power = 1,
    free = 2
}
