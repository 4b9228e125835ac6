// A replacement for SdlDotNet, on Tao.Sdl: keys, modifiers, mouse buttons and key repeat.
using System;
using Tao.Sdl;

namespace SdlDotNet.Input
{
    /// <summary>
    /// The values are SDL 1.2's key codes.
    /// </summary>
    public enum Key
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        E = 101,
        Q = 113,
        S = 115,
        W = 119,
        Keypad0 = 256,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightControl = 305,
        LeftControl = 306,
        Print = 316
    }

    /// <summary>
    /// The bits are SDL's KMOD bits.
    /// </summary>
    [Flags]
    public enum ModifierKeys
    {
        LeftControl = 0x0040
    }

    public enum MouseButton
    {
        PrimaryButton = 1
    }

    public class KeyboardEventArgs : EventArgs
    {
        internal KeyboardEventArgs(Sdl.SDL_keysym keysym)
        {
            Key = (Key)keysym.sym;
            Mod = (ModifierKeys)keysym.mod;
        }

        public Key Key { get; private set; }
        public ModifierKeys Mod { get; private set; }
    }

    public class MouseButtonEventArgs : EventArgs
    {
        internal MouseButtonEventArgs(Sdl.SDL_MouseButtonEvent e)
        {
            Button = (MouseButton)e.button;
            X = e.x;
            Y = e.y;
        }

        public MouseButton Button { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
    }

    public static class Keyboard
    {
        public static void EnableKeyRepeat(int delay, int interval)
        {
            Sdl.SDL_EnableKeyRepeat(delay, interval);
        }

        /// <summary>
        /// On, keys repeat at SDL's default pace; off, a held key sends one KeyboardDown.
        /// </summary>
        public static bool KeyRepeat
        {
            set
            {
                if (value)
                {
                    EnableKeyRepeat(Sdl.SDL_DEFAULT_REPEAT_DELAY, Sdl.SDL_DEFAULT_REPEAT_INTERVAL);
                }
                else
                {
                    EnableKeyRepeat(0, 0);
                }
            }
        }
    }
}
