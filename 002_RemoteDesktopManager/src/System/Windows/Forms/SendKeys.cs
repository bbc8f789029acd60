/*
 * Sends a single named key through the shared keyboard simulator, under the Windows Forms SendKeys
 * name. Send strips every brace, upper-cases what remains and matches the whole result against a
 * fixed list of key names. A match is pressed through SendKeyManager.KeyboardSimulator; anything
 * else is only written to the debug log. One call therefore sends at most one key, and plain text,
 * modifier prefixes and repeat counts are not interpreted.
 */
using System;
using System.Linq;
using GLib;
using Gtk;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;

namespace System.Windows.Forms
{
    public class SendKeys
    {
        public static void Send(string keys)
        {
            //Normalize the string first to remove {}s
            char[] removeChars = new char[] {'{', '}'};

            // Braces are removed wherever they appear, not just at the ends, so "{F1}{F2}" becomes
            // "F1F2" and matches no case. A null keys argument throws from the LINQ Where call.
            string normalizedKeys = new string(keys.Where(c => !removeChars.Contains(c)).ToArray());
            // Upper-casing makes matching case-insensitive: "{Enter}" and "enter" both become
            // "ENTER".
            normalizedKeys = normalizedKeys.ToUpper();

            // NOOP marks "no match" and stays set when no case below applies.
            VirtualKeyCode key = VirtualKeyCode.NOOP;

            switch (normalizedKeys)
            {
                // Three spellings map to Backspace; likewise DEL/DELETE and INS/INSERT below.
                case "BS":
                case "BACKSPACE":
                case "BKSP":
                    key = VirtualKeyCode.BACK;
                    break;
                case "CAPSLOCK":
                    key = VirtualKeyCode.CAPITAL;
                    break;
                case "DEL":
                case "DELETE":
                    key = VirtualKeyCode.DELETE;
                    break;
                case "DOWN":
                    key = VirtualKeyCode.DOWN;
                    break;
                case "END":
                    key= VirtualKeyCode.END;
                    break;
                // A lone tilde is treated as Enter, the same as the ENTER name.
                case "~":
                case "ENTER":
                    key = VirtualKeyCode.RETURN;
                    break;
                case "ESC":
                    key = VirtualKeyCode.ESCAPE;
                    break;
                case "HOME":
                    key = VirtualKeyCode.HOME;
                    break;
                case "INS":
                case "INSERT":
                    key = VirtualKeyCode.INSERT;
                    break;
                case "LEFT":
                    key = VirtualKeyCode.LEFT;
                    break;
                case "RIGHT":
                    key = VirtualKeyCode.RIGHT;
                    break;
                case "TAB":
                    key = VirtualKeyCode.TAB;
                    break;
                case "UP":
                    key = VirtualKeyCode.UP;
                    break;
                // Function keys are matched only up to F16, so "F17" falls through to the log.
                case "F1":
                    key = VirtualKeyCode.F1;
                    break;
                case "F2":
                    key = VirtualKeyCode.F2;
                    break;
                case "F3":
                    key = VirtualKeyCode.F3;
                    break;
                case "F4":
                    key = VirtualKeyCode.F4;
                    break;
                case "F5":
                    key = VirtualKeyCode.F5;
                    break;
                case "F6":
                    key = VirtualKeyCode.F6;
                    break;
                case "F7":
                    key = VirtualKeyCode.F7;
                    break;
                case "F8":
                    key = VirtualKeyCode.F8;
                    break;
                case "F9":
                    key = VirtualKeyCode.F9;
                    break;
                case "F10":
                    key = VirtualKeyCode.F10;
                    break;
                case "F11":
                    key = VirtualKeyCode.F11;
                    break;
                case "F12":
                    key = VirtualKeyCode.F12;
                    break;
                case "F13":
                    key = VirtualKeyCode.F13;
                    break;
                case "F14":
                    key = VirtualKeyCode.F14;
                    break;
                case "F15":
                    key = VirtualKeyCode.F15;
                    break;
                case "F16":
                    key = VirtualKeyCode.F16;
                    break;
                // Names for the arithmetic keys, each mapped to the matching virtual key code.
                case "ADD":
                    key = VirtualKeyCode.ADD;
                    break;
                case "SUBTRACT":
                    key = VirtualKeyCode.SUBTRACT;
                    break;
                case "MULTIPLY":
                    key = VirtualKeyCode.MULTIPLY;
                    break;
                case "DIVIDE":
                    key = VirtualKeyCode.DIVIDE;
                    break;
                        
            }

            // The key is pressed and released.
            if (key != VirtualKeyCode.NOOP)
            {
                // Example: Send("{TAB}") reaches here with TAB and presses it once.
                SendKeyManager.KeyboardSimulator.KeyPress(key);
            }
            else
            {
                // Logs the argument as given, before brace removal and upper-casing, so the
                // message shows what the caller passed.
                LogManager.LogDebug($"Unsupported key code: {keys}");
            }
            
        }
    }

} 
