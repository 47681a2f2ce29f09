/*
 * Controller input modes and sound categories for the DoozyUI namespace.
 */
namespace DoozyUI
{
    public enum ControllerInputMode
    {
        None,
        KeyCode,
        VirtualButton,
    }

    public enum SoundType
    {
        All,
        UIButtons,
        UIElements,
    }
}
