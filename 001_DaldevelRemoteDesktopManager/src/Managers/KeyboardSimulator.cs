using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Presses and releases keys on the X display (DISPLAY) through the XTest extension, as if
    /// typed on the keyboard: the window with the input focus receives them.
    /// </summary>
    public sealed class KeyboardSimulator
    {
        private const string X11Library = "libX11.so.6";
        private const string XTestLibrary = "libXtst.so.6";

        /// <summary>
        /// The X key symbol of each key (X11/keysymdef.h); the keypad operators are the keypad's.
        /// </summary>
        private static readonly Dictionary<VirtualKeyCode, uint> KeySymbols = CreateKeySymbols();

        /// <summary>
        /// Guards the one display connection. The first key sent opens it, and every request goes
        /// through this lock, so keys sent from several threads reach the display one at a time.
        /// </summary>
        private readonly object displayLock = new object();
        /// <summary>
        /// Zero until a key opens the connection. It then stays open for the object's lifetime,
        /// since nothing here closes it.
        /// </summary>
        private IntPtr display;

        public void KeyDown(VirtualKeyCode key) => this.SendKey(key, true);

        /// <summary>
        /// Presses and releases the key.
        /// </summary>
        public void KeyPress(VirtualKeyCode key)
        {
            // Down, then up. Each is looked up on its own, so a key missing from KeySymbols is
            // skipped for both.
            this.KeyDown(key);
            this.KeyUp(key);
        }

        public void KeyUp(VirtualKeyCode key) => this.SendKey(key, false);

        private static Dictionary<VirtualKeyCode, uint> CreateKeySymbols()
        {
            var symbols = new Dictionary<VirtualKeyCode, uint>
            {
                [VirtualKeyCode.BACK] = 0xFF08,
                [VirtualKeyCode.TAB] = 0xFF09,
                [VirtualKeyCode.RETURN] = 0xFF0D,
                [VirtualKeyCode.CAPITAL] = 0xFFE5,
                [VirtualKeyCode.ESCAPE] = 0xFF1B,
                [VirtualKeyCode.END] = 0xFF57,
                [VirtualKeyCode.HOME] = 0xFF50,
                [VirtualKeyCode.LEFT] = 0xFF51,
                [VirtualKeyCode.UP] = 0xFF52,
                [VirtualKeyCode.RIGHT] = 0xFF53,
                [VirtualKeyCode.DOWN] = 0xFF54,
                [VirtualKeyCode.INSERT] = 0xFF63,
                [VirtualKeyCode.DELETE] = 0xFFFF,
                [VirtualKeyCode.MULTIPLY] = 0xFFAA,
                [VirtualKeyCode.ADD] = 0xFFAB,
                [VirtualKeyCode.SUBTRACT] = 0xFFAD,
                [VirtualKeyCode.DIVIDE] = 0xFFAF,
            };
            // Relies on F1 to F16 being consecutive both in VirtualKeyCode and in the X symbols.
            // F1 is 0xFFBE, F12 is 0xFFC9 and F16 is 0xFFCD.
            for (var i = 0; i < 16; i++)
            {
                symbols[VirtualKeyCode.F1 + i] = 0xFFBE + (uint)i;
            }

            return symbols;
        }

        private void SendKey(VirtualKeyCode key, bool down)
        {
            // A key with no X symbol is logged at debug level and dropped, with no exception.
            if (!KeySymbols.TryGetValue(key, out var keySymbol))
            {
                LogManager.LogDebug($"No X key for the key code {key}");
                return;
            }

            lock (this.displayLock)
            {
                if (this.display == IntPtr.Zero)
                {
                    // A null name opens the display named by DISPLAY. On failure the field stays
                    // zero, so the next key tries again.
                    this.display = XOpenDisplay(IntPtr.Zero);
                    if (this.display == IntPtr.Zero)
                    {
                        LogManager.LogError($"Cannot open the X display to send the key {key}");
                        return;
                    }
                }

                var keyCode = XKeysymToKeycode(this.display, keySymbol);
                // Zero means no key of the current keyboard map produces the symbol.
                if (keyCode == 0)
                {
                    LogManager.LogError($"The keyboard map of the X display has no key {key}");
                    return;
                }

                // 1 presses and 0 releases; a delay of 0 sends the event at once.
                XTestFakeKeyEvent(this.display, keyCode, down ? 1 : 0, 0);
                // Requests wait in Xlib's output buffer. Flushing sends the event now instead of
                // with some later request.
                XFlush(this.display);
            }
        }

        [DllImport(X11Library)]
        private static extern int XFlush(IntPtr display);

        [DllImport(X11Library)]
        private static extern byte XKeysymToKeycode(IntPtr display, nuint keySymbol);

        [DllImport(X11Library)]
        private static extern IntPtr XOpenDisplay(IntPtr displayName);

        [DllImport(XTestLibrary)]
        private static extern int XTestFakeKeyEvent(IntPtr display, uint keyCode, int isPress, nuint delay);
    }
}
