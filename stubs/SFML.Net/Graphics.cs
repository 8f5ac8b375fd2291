// Stand-in for SFML.Net 1.6, namespace SFML.Graphics. No package serves SFML.Net 1.6 and it needs the CSFML 1.6
// natives, so this plain stand-in keeps only the members the game calls. Value types do their real arithmetic;
// drawing changes nothing but the state the game reads back; files that are missing throw LoadingFailedException.
using System;
using System.Collections.Generic;
using System.IO;
using SFML.Window;

namespace SFML.Graphics
{
    /// <summary>
    /// Mirrors the SFML.Graphics types the game uses: vectors, colours and rectangles compute as
    /// SFML's do, images read their size and pixels through System.Drawing, fonts only check that
    /// their file exists, and the window keeps frame timing, a draw count and a queue of posted
    /// events instead of rendering anything or reading system input.
    /// </summary>
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector2 && (Vector2)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 31); }
        public override string ToString() { return "[Vector2] X(" + X + ") Y(" + Y + ")"; }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
    }

    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte red, byte green, byte blue) : this(red, green, blue, 255) { }
        public Color(byte red, byte green, byte blue, byte alpha) { R = red; G = green; B = blue; A = alpha; }
        public Color(Color copy) : this(copy.R, copy.G, copy.B, copy.A) { }

        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color Green = new Color(0, 255, 0);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color Yellow = new Color(255, 255, 0);
        public static readonly Color Magenta = new Color(255, 0, 255);
        public static readonly Color Cyan = new Color(0, 255, 255);

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Color && (Color)obj == this; }
        public override int GetHashCode() { return (R << 24) | (G << 16) | (B << 8) | A; }
        public override string ToString() { return "[Color] R(" + R + ") G(" + G + ") B(" + B + ") A(" + A + ")"; }
    }

    public struct IntRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public IntRect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public int Width { get { return Right - Left; } }
        public int Height { get { return Bottom - Top; } }
    }

    public struct FloatRect
    {
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

        public FloatRect(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public float Width { get { return Right - Left; } }
        public float Height { get { return Bottom - Top; } }
    }

    public enum BlendMode
    {
        Alpha,
        Add,
        Multiply,
        None
    }

    /// <summary>An image file: its size is read from the file; binding and drawing it do nothing.</summary>
    public class Image : IDisposable
    {
        byte[] pixels;

        public Image(string filename)
        {
            if (!File.Exists(filename))
                throw new LoadingFailedException("image", filename);
            try
            {
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(filename))
                {
                    Width = (uint)bitmap.Width;
                    Height = (uint)bitmap.Height;
                }
            }
            catch (Exception)
            {
                throw new LoadingFailedException("image", filename);
            }
            FileName = filename;
        }

        public string FileName { get; private set; }
        public uint Width { get; private set; }
        public uint Height { get; private set; }

        /// <summary>The image's RGBA bytes, row by row.</summary>
        public byte[] Pixels
        {
            get
            {
                if (pixels == null)
                {
                    pixels = new byte[Width * Height * 4];
                    using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(FileName))
                    {
                        for (int y = 0; y < Height; y++)
                            for (int x = 0; x < Width; x++)
                            {
                                System.Drawing.Color c = bitmap.GetPixel(x, y);
                                long i = (y * Width + x) * 4;
                                pixels[i] = c.R; pixels[i + 1] = c.G; pixels[i + 2] = c.B; pixels[i + 3] = c.A;
                            }
                    }
                }
                return pixels;
            }
        }

        /// <summary>
        /// Does nothing here, whereas SFML makes the image the current OpenGL texture.
        /// </summary>
        public void Bind() { }

        public void Dispose() { }
    }

    /// <summary>A font file at one character size. Its glyphs are laid out in fixed cells of half the size by the size.</summary>
    public class Font
    {
        public Font(string filename, uint charSize)
        {
            if (!File.Exists(filename))
                throw new LoadingFailedException("font", filename);
            CharacterSize = charSize;
        }

        public uint CharacterSize { get; private set; }
    }

    /// <summary>Something drawn at a position, with a colour, scale, rotation and centre.</summary>
    public abstract class Drawable
    {
        public Vector2 Position;
        public Vector2 Scale = new Vector2(1f, 1f);
        public Vector2 Center;
        public float Rotation;
        public Color Color = Color.White;
        public BlendMode BlendMode = BlendMode.Alpha;
    }

    public class Sprite : Drawable, IDisposable
    {
        IntRect subRect;

        public Sprite() { }

        public Sprite(Image image)
        {
            Image = image;
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                if (image != null)
                    subRect = new IntRect(0, 0, (int)image.Width, (int)image.Height);
            }
        }
        Image image;

        public IntRect SubRect
        {
            get { return subRect; }
            set { subRect = value; }
        }

        /// <summary>The drawn width; setting it changes the scale.</summary>
        public float Width
        {
            get { return subRect.Width * Scale.X; }
            set { Scale = new Vector2(subRect.Width == 0 ? 0f : value / subRect.Width, Scale.Y); }
        }

        /// <summary>The drawn height; setting it changes the scale.</summary>
        public float Height
        {
            get { return subRect.Height * Scale.Y; }
            set { Scale = new Vector2(Scale.X, subRect.Height == 0 ? 0f : value / subRect.Height); }
        }

        public void Dispose() { }
    }

    /// <summary>A line of text in a font. Each character takes a cell half the character size wide.</summary>
    public class String2D : Drawable
    {
        public String2D()
        {
            Text = string.Empty;
            Size = 30f;
        }

        public string Text;
        public float Size;

        Font font;
        public Font Font
        {
            get { return font; }
            set
            {
                font = value;
                if (font != null)
                    Size = font.CharacterSize;
            }
        }

        float CharWidth { get { return Size / 2f; } }

        /// <summary>The unscaled position of a character in the text, taking line breaks into account.</summary>
        public Vector2 GetCharacterPos(uint index)
        {
            int column = 0, line = 0;
            for (int i = 0; i < index && i < Text.Length; i++)
            {
                if (Text[i] == '\n') { line++; column = 0; }
                else column++;
            }
            // Every character advances by half the size, whereas SFML uses each glyph's own
            // advance; at size 30, index 3 of "ab\ncd" gives (0, 30).
            return new Vector2(column * CharWidth, line * Size);
        }

        /// <summary>The text's bounds on screen, scaled.</summary>
        public FloatRect GetRect()
        {
            string[] lines = (Text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            float width = longest * CharWidth * Scale.X;
            float height = lines.Length * Size * Scale.Y;
            return new FloatRect(Position.X, Position.Y, Position.X + width, Position.Y + height);
        }
    }

    /// <summary>The game's window. It stays open until Close(); the events queued on it are raised by DispatchEvents.</summary>
    public class RenderWindow
    {
        readonly Queue<Action> pendingEvents = new Queue<Action>();
        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double lastDisplay;
        float frameTime;
        uint framerateLimit;
        bool opened = true;

        public RenderWindow(VideoMode mode, string title, Styles style)
        {
            Mode = mode;
            Title = title;
            Style = style;
            Input = new Input();
            // Unlike SFML, no window is opened at this mode; only the OpenGL viewport is set to
            // the mode's size.
            Tao.OpenGl.Gl.glViewport(0, 0, (int)mode.Width, (int)mode.Height);
        }

        public VideoMode Mode { get; private set; }
        public string Title { get; private set; }
        public Styles Style { get; private set; }
        public Input Input { get; private set; }
        public int PositionX { get; private set; }
        public int PositionY { get; private set; }
        public bool MouseCursorVisible { get; private set; }
        public bool VerticalSync { get; private set; }
        public uint FramerateLimit { get { return framerateLimit; } }
        public int DrawCount { get; private set; }

        public event EventHandler Closed;
        public event EventHandler LostFocus;
        public event EventHandler GainedFocus;
        public event EventHandler<TextEventArgs> TextEntered;
        public event EventHandler<MouseWheelEventArgs> MouseWheelMoved;
        public event EventHandler<JoyMoveEventArgs> JoyMoved;

        public bool IsOpened() { return opened; }

        public void Close() { opened = false; }

        public void ShowMouseCursor(bool show) { MouseCursorVisible = show; }
        public void UseVerticalSync(bool enabled) { VerticalSync = enabled; }
        public void SetFramerateLimit(uint limit) { framerateLimit = limit; }
        public void SetPosition(int x, int y) { PositionX = x; PositionY = y; }
        /// <summary>
        /// The arguments are ignored, whereas SFML sets them as the window's icon.
        /// </summary>
        public void SetIcon(uint width, uint height, byte[] pixels) { }

        /// <summary>Starts a frame; the window sets its 2-D view on the projection matrix, so that matrix is selected.</summary>
        public void Clear(Color color) { DrawCount = 0; Tao.OpenGl.Gl.glMatrixMode(Tao.OpenGl.Gl.GL_PROJECTION); }
        /// <summary>
        /// Only counts the call; SFML renders the drawable into the window.
        /// </summary>
        public void Draw(Drawable drawable) { DrawCount++; }

        /// <summary>Ends a frame: waits out the framerate limit, and measures the frame's time.</summary>
        public void Display()
        {
            // Unlike SFML, nothing is shown on screen here; only the timing is kept.
            double now = clock.Elapsed.TotalSeconds;
            if (framerateLimit > 0)
            {
                double wait = 1.0 / framerateLimit - (now - lastDisplay);
                if (wait > 0)
                    System.Threading.Thread.Sleep((int)(wait * 1000));
                now = clock.Elapsed.TotalSeconds;
            }
            frameTime = (float)(now - lastDisplay);
            lastDisplay = now;
        }

        /// <summary>The seconds between the last two Display calls.</summary>
        public float GetFrameTime() { return frameTime; }

        public void DispatchEvents()
        {
            // Only events queued by the Post methods below are raised, whereas SFML polls the
            // operating system for them.
            while (pendingEvents.Count > 0)
                pendingEvents.Dequeue()();
        }

        // What the system would send the window; a test or a driver plays the player's part through these.
        public void PostClosed() { pendingEvents.Enqueue(() => { if (Closed != null) Closed(this, EventArgs.Empty); }); }
        public void PostLostFocus() { pendingEvents.Enqueue(() => { if (LostFocus != null) LostFocus(this, EventArgs.Empty); }); }
        public void PostGainedFocus() { pendingEvents.Enqueue(() => { if (GainedFocus != null) GainedFocus(this, EventArgs.Empty); }); }
        public void PostTextEntered(string text) { pendingEvents.Enqueue(() => { if (TextEntered != null) TextEntered(this, new TextEventArgs(text)); }); }
        public void PostMouseWheelMoved(int delta) { pendingEvents.Enqueue(() => { if (MouseWheelMoved != null) MouseWheelMoved(this, new MouseWheelEventArgs(delta)); }); }
        public void PostJoyMoved(uint joystickId, JoyAxis axis, float position) { pendingEvents.Enqueue(() => { if (JoyMoved != null) JoyMoved(this, new JoyMoveEventArgs(joystickId, axis, position)); }); }
    }
}
