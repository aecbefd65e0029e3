public enum RackMoveDir
{
    /// <summary>
    /// Zero, so none is the value of an unassigned field of this type.
    /// </summary>
    none = 0,
    horizontal = 1,
    vertical = 2
}
