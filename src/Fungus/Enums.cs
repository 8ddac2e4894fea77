/*
 * Declares plain enumerations in the Fungus namespace. None gives explicit values, so each
 * member's integer is its zero-based position and the first member is the default value of a field
 * of that type.
 */
namespace Fungus
{
    public enum CompareOperator
    {
        Equals,
        NotEquals,
        LessThan,
        GreaterThan,
        LessThanOrEquals,
        GreaterThanOrEquals
    }

    /// <summary>
    /// Reordering members shifts their integer values, which matters wherever these are stored or
    /// compared as numbers.
    /// </summary>
    public enum DisplayType
    {
        None,
        Show,
        Hide,
        Replace,
        MoveToFront
    }

    public enum FacingDirection
    {
        None,
        Left,
        Right
    }

    public enum PositionOffset
    {
        None,
        OffsetLeft,
        OffsetRight
    }

    public enum StageDisplayType
    {
        None,
        Show,
        Hide,
        Swap,
        MoveToFront,
        UndimAllPortraits,
        DimNonSpeakingPortraits
    }

    public enum VariableScope
    {
        Private,
        Public
    }

    public enum iTweenAxis
    {
        None,
        X,
        Y,
        Z
    }
}
