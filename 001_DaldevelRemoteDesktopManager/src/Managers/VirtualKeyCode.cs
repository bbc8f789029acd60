namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keys that can be sent to the focused window, named and numbered as the virtual-key codes
    /// of Windows. NOOP means no key.
    /// </summary>
    public enum VirtualKeyCode
    {
        NOOP = 0x00,
        BACK = 0x08,
        TAB = 0x09,
        RETURN = 0x0D,
        CAPITAL = 0x14,
        ESCAPE = 0x1B,
        END = 0x23,
        HOME = 0x24,
        LEFT = 0x25,
        UP = 0x26,
        RIGHT = 0x27,
        DOWN = 0x28,
        INSERT = 0x2D,
        DELETE = 0x2E,
        MULTIPLY = 0x6A,
        ADD = 0x6B,
        SUBTRACT = 0x6D,
        DIVIDE = 0x6F,
        F1 = 0x70,
        F2 = 0x71,
        F3 = 0x72,
        F4 = 0x73,
        F5 = 0x74,
        F6 = 0x75,
        F7 = 0x76,
        F8 = 0x77,
        F9 = 0x78,
        F10 = 0x79,
        F11 = 0x7A,
        F12 = 0x7B,
        F13 = 0x7C,
        F14 = 0x7D,
        F15 = 0x7E,
        F16 = 0x7F,
    }
}
