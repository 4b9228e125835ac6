// A replacement for SdlDotNet, on Tao.Sdl: SDL surfaces, picture files through SDL_image, and
// pixel copies to and from System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SdlDotNet.Graphics.Sprites;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
    /// <summary>
    /// Surfaces that this class makes are 32 bits a pixel, 0x00RRGGBB, the layout of
    /// System.Drawing's 32-bit bitmaps.
    /// </summary>
    public class Surface : IDisposable
    {
        internal IntPtr Handle;
        private Color transparentColor;
        private bool transparent;

        internal Surface(IntPtr handle)
        {
            Handle = handle;
        }

        public Surface(int width, int height)
            : this(Video.Check(Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE, width, height, 32, 0x00FF0000, 0x0000FF00, 0x000000FF, 0)))
        {
        }

        public Surface(string file)
            : this(Video.Check(SdlImage.IMG_Load(file)))
        {
            // Converted once here, so that every loaded picture has this class's layout.
            IntPtr loaded = Handle;
            Handle = Copy(loaded, new Rectangle(Point.Empty, Size)).Handle;
            Sdl.SDL_FreeSurface(loaded);
        }

        public Surface(Bitmap bitmap)
            : this(bitmap.Width, bitmap.Height)
        {
            Rectangle all = new Rectangle(Point.Empty, bitmap.Size);
            BitmapData data = bitmap.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            SurfaceInfo info = Info;
            int[] row = new int[all.Width];
            for (int y = 0; y < all.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                Marshal.Copy(row, 0, info.pixels + y * info.pitch, row.Length);
            }
            bitmap.UnlockBits(data);
        }

        /// <summary>
        /// The head of SDL 1.2's SDL_Surface, laid out as C lays it out; Tao.Sdl's own struct is
        /// packed for 32-bit pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SurfaceInfo
        {
            public int flags;
            public IntPtr format;
            public int w;
            public int h;
            public short pitch;
            public IntPtr pixels;
        }

        private SurfaceInfo Info
        {
            get { return (SurfaceInfo)Marshal.PtrToStructure(Handle, typeof(SurfaceInfo)); }
        }

        public Size Size
        {
            get
            {
                SurfaceInfo info = Info;
                return new Size(info.w, info.h);
            }
        }

        /// <summary>
        /// A copy of the pixels, fully opaque.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                Rectangle all = new Rectangle(Point.Empty, Size);
                Bitmap bitmap = new Bitmap(all.Width, all.Height, PixelFormat.Format32bppArgb);
                BitmapData data = bitmap.LockBits(all, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                using (Surface copy = Copy(Handle, all))
                {
                    SurfaceInfo info = copy.Info;
                    int[] row = new int[all.Width];
                    for (int y = 0; y < all.Height; y++)
                    {
                        Marshal.Copy(info.pixels + y * info.pitch, row, 0, row.Length);
                        for (int x = 0; x < row.Length; x++)
                        {
                            row[x] |= unchecked((int)0xFF000000);
                        }
                        Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                    }
                }
                bitmap.UnlockBits(data);
                return bitmap;
            }
        }

        public Color TransparentColor
        {
            get { return transparentColor; }
            set
            {
                transparentColor = value;
                SetColorKey();
            }
        }

        public bool Transparent
        {
            get { return transparent; }
            set
            {
                transparent = value;
                SetColorKey();
            }
        }

        private void SetColorKey()
        {
            Sdl.SDL_SetColorKey(Handle, transparent ? Sdl.SDL_SRCCOLORKEY : 0, Map(transparentColor));
        }

        private int Map(Color color)
        {
            return Sdl.SDL_MapRGB(Info.format, color.R, color.G, color.B);
        }

        public void Fill(Color color)
        {
            Fill(new Rectangle(Point.Empty, Size), color);
        }

        public void Fill(Rectangle rectangle, Color color)
        {
            Sdl.SDL_Rect rect = new Sdl.SDL_Rect((short)rectangle.X, (short)rectangle.Y, (short)rectangle.Width, (short)rectangle.Height);
            Sdl.SDL_FillRect(Handle, ref rect, Map(color));
        }

        /// <summary>
        /// Returns nothing in this stub, while SdlDotNet's Blit gives back the Rectangle that it
        /// drew to.
        /// </summary>
        public void Blit(Surface source)
        {
            Blit(source, Point.Empty);
        }

        public void Blit(Surface source, Point position)
        {
            Blit(source.Handle, new Rectangle(Point.Empty, source.Size), Handle, position);
        }

        public void Blit(Sprite sprite)
        {
            Blit(sprite, sprite.Position);
        }

        /// <summary>
        /// A sprite with nothing to show, such as an empty text, draws nothing.
        /// </summary>
        public void Blit(Sprite sprite, Point position)
        {
            Surface frame = sprite.Render();
            if (frame != null)
            {
                Blit(frame, position);
            }
        }

        public void Blit(SpriteCollection sprites)
        {
            foreach (Sprite sprite in sprites.Sprites)
            {
                Blit(sprite);
            }
        }

        private static void Blit(IntPtr source, Rectangle area, IntPtr destination, Point position)
        {
            Sdl.SDL_Rect from = new Sdl.SDL_Rect((short)area.X, (short)area.Y, (short)area.Width, (short)area.Height);
            Sdl.SDL_Rect to = new Sdl.SDL_Rect((short)position.X, (short)position.Y, 0, 0);
            Sdl.SDL_BlitSurface(source, ref from, destination, ref to);
        }

        private static Surface Copy(IntPtr source, Rectangle area)
        {
            Surface copy = new Surface(area.Width, area.Height);
            Blit(source, area, copy.Handle, Point.Empty);
            return copy;
        }

        public Surface CreateSurfaceFromClipRectangle(Rectangle clip)
        {
            return Copy(Handle, clip);
        }

        public Color GetPixel(Point point)
        {
            SurfaceInfo info = Info;
            Sdl.SDL_PixelFormat format = (Sdl.SDL_PixelFormat)Marshal.PtrToStructure(info.format, typeof(Sdl.SDL_PixelFormat));
            IntPtr at = info.pixels + point.Y * info.pitch + point.X * format.BytesPerPixel;
            int pixel = 0;
            for (int i = 0; i < format.BytesPerPixel; i++)
            {
                pixel |= Marshal.ReadByte(at, i) << (8 * i);
            }
            byte r, g, b;
            Sdl.SDL_GetRGB(pixel, info.format, out r, out g, out b);
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Shows the screen's finished frame in the window.
        /// </summary>
        public void Update()
        {
            Sdl.SDL_Flip(Handle);
        }

        /// <summary>
        /// SDL itself keeps the screen's surface.
        /// </summary>
        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Sdl.SDL_FreeSurface(Handle);
            }
            Handle = IntPtr.Zero;
        }
    }
}
