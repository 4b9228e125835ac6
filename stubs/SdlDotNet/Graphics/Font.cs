// A replacement for SdlDotNet, on Tao.Sdl: TrueType fonts through SDL_ttf.
using System;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
    public class Font
    {
        private static bool ttfStarted;
        internal readonly IntPtr Handle;

        public Font(string file, int size)
        {
            if (!ttfStarted)
            {
                SdlTtf.TTF_Init();
                ttfStarted = true;
            }
            Handle = Video.Check(SdlTtf.TTF_OpenFont(file, size));
        }
    }
}
