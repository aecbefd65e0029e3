/// <summary>
/// Size category of a gear, with none as the zero default.
/// </summary>
public enum GearSize
{
    none = 0,
    small = 1,
    big = 2
}
