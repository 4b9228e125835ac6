// A replacement for SdlDotNet, on Tao.Sdl: text and animated sprites.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Tao.Sdl;

namespace SdlDotNet.Graphics.Sprites
{
    /// <summary>
    /// Something that Surface.Blit can draw: the surface that it shows now, at its position.
    /// </summary>
    public abstract class Sprite
    {
        internal Point Position;

        internal abstract Surface Render();
    }

    public class SpriteCollection
    {
        internal readonly List<Sprite> Sprites = new List<Sprite>();

        public void Add(Sprite sprite)
        {
            Sprites.Add(sprite);
        }
    }

    /// <summary>
    /// The text is drawn through SDL_ttf when the sprite is blitted, so a text set on another
    /// thread is drawn on the thread that shows it.
    /// </summary>
    public class TextSprite : Sprite
    {
        private readonly Font font;
        private readonly Sdl.SDL_Color color;
        private readonly bool antiAlias;
        private string renderedText;
        private Surface surface;

        public TextSprite(string text, Font font, Color color, Point position)
            : this(text, font, color, true, position)
        {
        }

        public TextSprite(string text, Font font, Color color, bool antiAlias, Point position)
        {
            Text = text;
            this.font = font;
            this.color = new Sdl.SDL_Color(color.R, color.G, color.B);
            this.antiAlias = antiAlias;
            Position = position;
        }

        public string Text { get; set; }

        internal override Surface Render()
        {
            string text = Text;
            if (text != renderedText)
            {
                if (surface != null)
                {
                    surface.Dispose();
                }
                // SDL_ttf draws no surface for an empty text.
                IntPtr drawn = antiAlias ? SdlTtf.TTF_RenderText_Blended(font.Handle, text, color) : SdlTtf.TTF_RenderText_Solid(font.Handle, text, color);
                surface = drawn == IntPtr.Zero ? null : new Surface(drawn);
                renderedText = text;
            }
            return surface;
        }
    }

    public class AnimationCollection
    {
        internal SurfaceCollection Frames;
        internal double Delay;

        /// <summary>
        /// The frames are shown in turn, each for the delay in milliseconds.
        /// </summary>
        public void Add(SurfaceCollection frames, double delay)
        {
            Frames = frames;
            Delay = delay;
        }
    }

    public class AnimatedSprite : Sprite, IDisposable
    {
        private int frame;
        private int frameShown = Environment.TickCount;
        public Dictionary<string, AnimationCollection> Animations { get; } = new Dictionary<string, AnimationCollection>();

        public string CurrentAnimation { get; set; }

        /// <summary>
        /// While false, the current frame stays.
        /// </summary>
        public bool Animate { get; set; }

        public int X
        {
            get { return Position.X; }
            set { Position.X = value; }
        }

        public int Y
        {
            get { return Position.Y; }
            set { Position.Y = value; }
        }

        /// <summary>
        /// Each frame keeps its own colour key; these set it on every frame added so far.
        /// </summary>
        public Color TransparentColor
        {
            set
            {
                foreach (Surface surface in AllFrames)
                {
                    surface.TransparentColor = value;
                }
            }
        }

        public bool Transparent
        {
            set
            {
                foreach (Surface surface in AllFrames)
                {
                    surface.Transparent = value;
                }
            }
        }

        private IEnumerable<Surface> AllFrames
        {
            get { return Animations.Values.SelectMany(animation => animation.Frames.Frames); }
        }

        internal override Surface Render()
        {
            AnimationCollection animation;
            if (CurrentAnimation == null || !Animations.TryGetValue(CurrentAnimation, out animation) || animation.Frames.Frames.Count == 0)
            {
                return null;
            }
            if (Animate && Environment.TickCount - frameShown >= animation.Delay)
            {
                frame++;
                frameShown = Environment.TickCount;
            }
            return animation.Frames[frame % animation.Frames.Frames.Count];
        }

        public void Dispose()
        {
            foreach (Surface surface in AllFrames)
            {
                surface.Dispose();
            }
        }
    }
}
