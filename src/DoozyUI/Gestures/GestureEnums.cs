/*
 * Gesture kinds and the four swipe directions, with None for no swipe.
 */
namespace DoozyUI.Gestures
{
    public enum GestureType
    {
        Tap,
        LongTap,
        Swipe,
    }

    public enum SimpleSwipe
    {
        None,
        Left,
        Right,
        Up,
        Down,
    }
}
