using System;
using System.IO;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;
using Tao.Sdl;
using Xunit;

namespace WOWReborn.Tests
{
    /// <summary>
    /// The tests share SDL's one screen and event queue, so they run one after another, in the
    /// folder that holds the game files, with the 640x480 screen that MainClass sets up.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFolder>
    {
    }

    public class GameFolder
    {
        public GameFolder()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Video.SetVideoMode(640, 480);
            Events.Fps = 50;
        }
    }

    /// <summary>
    /// Drives the program as a player does: each step runs on a tick and puts keys or clicks into
    /// SDL's event queue, which Events.Run hands to the screens on the next tick.
    /// </summary>
    static class Drive
    {
        const int MaxTicks = 1000;

        /// <summary>
        /// Runs the screen as MainClass does, one Tick a frame, until every step is done.
        /// </summary>
        internal static void Run(ProgramState screen, params Func<bool>[] steps)
        {
            int step = 0, ticks = 0;
            EventHandler<TickEventArgs> tick = (sender, e) =>
            {
                screen.Tick(sender, e);
                if (step == steps.Length || ++ticks > MaxTicks)
                {
                    Events.QuitApplication();
                }
                else if (steps[step]())
                {
                    step++;
                }
            };
            Events.Tick += tick;
            try
            {
                Events.Run();
            }
            finally
            {
                Events.Tick -= tick;
            }
            Assert.Equal(steps.Length, step);
        }

        /// <summary>
        /// Starts the program with MainClass, the steps going in on its ticks; the program must
        /// end by itself.
        /// </summary>
        internal static void Start(params Func<bool>[] steps)
        {
            int step = 0, ticks = 0;
            EventHandler<TickEventArgs> tick = (sender, e) =>
            {
                if (++ticks > MaxTicks)
                {
                    Events.QuitApplication();
                }
                else if (step < steps.Length && steps[step]())
                {
                    step++;
                }
            };
            Events.Tick += tick;
            MainClass main;
            try
            {
                main = new MainClass();
            }
            finally
            {
                Events.Tick -= tick;
            }
            // MainClass keeps its handlers for the life of the process; a test's program ends here.
            Events.Tick -= Handler<EventHandler<TickEventArgs>>(main, "Tick");
            Events.Quit -= Handler<EventHandler<QuitEventArgs>>(main, "Quit");
            Events.KeyboardDown -= Handler<EventHandler<KeyboardEventArgs>>(main, "KeyDown");
            Assert.True(ticks <= MaxTicks, "the program did not end");
        }

        static T Handler<T>(object target, string method) where T : class
        {
            return Delegate.CreateDelegate(typeof(T), target, method) as T;
        }

        internal static Func<bool> Press(Key key, ModifierKeys mod = 0)
        {
            return () => Push(Sdl.SDL_KEYDOWN, key, mod) && Push(Sdl.SDL_KEYUP, key, mod);
        }

        internal static Func<bool> Hold(Key key)
        {
            return () => Push(Sdl.SDL_KEYDOWN, key, 0);
        }

        internal static Func<bool> Release(Key key)
        {
            return () => Push(Sdl.SDL_KEYUP, key, 0);
        }

        internal static Func<bool> Click(int x, int y)
        {
            return () =>
            {
                Sdl.SDL_Event e = new Sdl.SDL_Event();
                e.button.type = (byte)Sdl.SDL_MOUSEBUTTONDOWN;
                e.button.button = Sdl.SDL_BUTTON_LEFT;
                e.button.x = (short)x;
                e.button.y = (short)y;
                return Sdl.SDL_PushEvent(out e) == 0;
            };
        }

        internal static Func<bool> Ticks(int count)
        {
            return () => --count <= 0;
        }

        static bool Push(int type, Key key, ModifierKeys mod)
        {
            Sdl.SDL_Event e = new Sdl.SDL_Event();
            e.key.type = (byte)type;
            e.key.keysym.sym = (int)key;
            e.key.keysym.mod = (int)mod;
            return Sdl.SDL_PushEvent(out e) == 0;
        }

        /// <summary>
        /// Reads a private field of a screen, such as a game's players.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }
    }
}
