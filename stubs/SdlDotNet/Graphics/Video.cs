// A replacement for SdlDotNet, on Tao.Sdl: the window, through SDL_SetVideoMode.
using System;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
    public static class Video
    {
        private static Surface screen;

        public static Surface SetVideoMode(int width, int height)
        {
            Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_VIDEO);
            screen = new Surface(Check(Sdl.SDL_SetVideoMode(width, height, 32, Sdl.SDL_SWSURFACE)));
            return screen;
        }

        public static Surface Screen
        {
            get { return screen; }
        }

        public static string WindowCaption
        {
            set { Sdl.SDL_WM_SetCaption(value, value); }
        }

        /// <summary>
        /// Gives the window a plain black icon.
        /// </summary>
        public static void WindowIcon()
        {
            using (Surface icon = new Surface(32, 32))
            {
                Sdl.SDL_WM_SetIcon(icon.Handle, null);
            }
        }

        /// <summary>
        /// Turns SDL's null answer into an exception that carries SDL's error text.
        /// </summary>
        internal static IntPtr Check(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new InvalidOperationException(Sdl.SDL_GetError());
            }
            return handle;
        }
    }
}
