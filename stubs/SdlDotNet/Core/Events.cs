// A replacement for SdlDotNet, on Tao.Sdl: the event loop over SDL 1.2's event queue.
using System;
using SdlDotNet.Audio;
using SdlDotNet.Input;
using Tao.Sdl;

namespace SdlDotNet.Core
{
    /// <summary>
    /// Carries no data in this stub, while SdlDotNet's TickEventArgs reports timing such as the
    /// ticks elapsed and the frame rate.
    /// </summary>
    public class TickEventArgs : EventArgs
    {
    }

    public class QuitEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Run hands each event of SDL's queue to its handlers, then raises Tick, Fps times a second,
    /// until QuitApplication is called.
    /// </summary>
    public static class Events
    {
        private static bool quit;

        public static int Fps { get; set; } = 60;

        public static event EventHandler<TickEventArgs> Tick;
        public static event EventHandler<QuitEventArgs> Quit;
        public static event EventHandler<KeyboardEventArgs> KeyboardDown;
        public static event EventHandler<KeyboardEventArgs> KeyboardUp;
        public static event EventHandler<MouseButtonEventArgs> MouseButtonDown;

        public static void Run()
        {
            quit = false;
            while (!quit)
            {
                int start = Sdl.SDL_GetTicks();
                Sdl.SDL_Event e;
                while (!quit && Sdl.SDL_PollEvent(out e) != 0)
                {
                    Dispatch(e);
                }
                MusicPlayer.PlayQueued();
                if (quit)
                {
                    break;
                }
                Tick?.Invoke(null, new TickEventArgs());
                int wait = 1000 / Fps - (Sdl.SDL_GetTicks() - start);
                if (wait > 0)
                {
                    Sdl.SDL_Delay(wait);
                }
            }
        }

        public static void QuitApplication()
        {
            quit = true;
        }

        private static void Dispatch(Sdl.SDL_Event e)
        {
            if (e.type == Sdl.SDL_QUIT)
            {
                Quit?.Invoke(null, new QuitEventArgs());
            }
            else if (e.type == Sdl.SDL_KEYDOWN)
            {
                KeyboardDown?.Invoke(null, new KeyboardEventArgs(e.key.keysym));
            }
            else if (e.type == Sdl.SDL_KEYUP)
            {
                KeyboardUp?.Invoke(null, new KeyboardEventArgs(e.key.keysym));
            }
            else if (e.type == Sdl.SDL_MOUSEBUTTONDOWN)
            {
                MouseButtonDown?.Invoke(null, new MouseButtonEventArgs(e.button));
            }
        }
    }
}
