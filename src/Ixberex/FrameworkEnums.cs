/*
 * Framework-wide enums: the app run mode, the lifecycle of an ad load, and UI alignment sides.
 * AdState starts at NONE (0) before Loading.
 */
namespace Ixberex
{
    public enum APP_MODE
    {
        DebugMode,
        TestMode,
        ReleaseMode,
    }

    public enum AdState
    {
        NONE,
        Loading,
        Loaded,
        Showing,
        Failed,
    }

    public enum Alignment
    {
        Left,
        Mid,
        Right,
        Top,
        Bottom,
    }
}
