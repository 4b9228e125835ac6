// A replacement for SdlDotNet, on Tao.Sdl: the frames of a sprite sheet.
using System.Collections.Generic;
using System.Drawing;

namespace SdlDotNet.Graphics
{
    public class SurfaceCollection
    {
        internal readonly List<Surface> Frames = new List<Surface>();

        /// <summary>
        /// Cuts one row of the sheet into frames of the given size, left to right. A row that the
        /// sheet does not hold adds nothing.
        /// </summary>
        public void Add(Surface sheet, Size frameSize, int row)
        {
            Size sheetSize = sheet.Size;
            int y = row * frameSize.Height;
            if (y + frameSize.Height > sheetSize.Height)
            {
                return;
            }
            for (int x = 0; x + frameSize.Width <= sheetSize.Width; x += frameSize.Width)
            {
                Frames.Add(sheet.CreateSurfaceFromClipRectangle(new Rectangle(new Point(x, y), frameSize)));
            }
        }

        public Surface this[int index]
        {
            get { return Frames[index]; }
        }
    }
}
