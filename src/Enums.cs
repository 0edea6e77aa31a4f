/*
 * Declares three plain enums with default zero-based values: two update rates, seventeen value
 * kinds and two simulator editions.
 */
namespace fs_tracker_neo
{
    /// <summary>
    /// Fast is zero, so an unset UpdateRate field reads as Fast.
    /// </summary>
    internal enum UpdateRate
    {
        Fast,
        Slow
    }

    internal enum ValueKind
    {
        Number,
        Plain,
        Switch,
        YesNo,
        Latitude,
        Longitude,
        TimeOfDay,
        Eta,
        Duration,
        Offset,
        Squawk,
        Text,
        EngineType,
        SurfaceType,
        SurfaceCondition,
        PrecipState,
        TransponderState
    }

    internal enum SimEdition
    {
        MSFS2020, MSFS2024
    }
}
