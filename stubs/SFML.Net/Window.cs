// Stand-in for SFML.Net 1.6, namespace SFML.Window: see Graphics.cs. Input holds the state that the real window
// sets from the system's events; here nothing sets it by itself: a test or a driver sets it through its methods.
using System;
using System.Collections.Generic;

namespace SFML.Window
{
    public class VideoMode
    {
        public uint Width;
        public uint Height;
        public uint BitsPerPixel;

        public VideoMode(uint width, uint height, uint bpp)
        {
            Width = width;
            Height = height;
            BitsPerPixel = bpp;
        }

        /// <summary>The desktop's mode: a fixed 1920x1080 desktop.</summary>
        public static VideoMode DesktopMode
        {
            get { return new VideoMode(1920, 1080, 32); }
        }

        /// <summary>
        /// The real VideoMode asks the display for its fullscreen modes; this stub always offers
        /// these nine, all at 32 bits per pixel, whatever the machine.
        /// </summary>
        static readonly VideoMode[] fullscreenModes =
        {
            new VideoMode(1920, 1080, 32), new VideoMode(1680, 1050, 32), new VideoMode(1600, 900, 32),
            new VideoMode(1280, 1024, 32), new VideoMode(1280, 800, 32), new VideoMode(1280, 720, 32),
            new VideoMode(1024, 768, 32), new VideoMode(800, 600, 32), new VideoMode(640, 480, 32),
        };

        public static uint ModesCount { get { return (uint)fullscreenModes.Length; } }

        public static VideoMode GetMode(uint index) { return fullscreenModes[index]; }

        public bool IsValid()
        {
            // Only width and height are compared, so any BitsPerPixel passes; SFML compares the
            // whole mode, depth included, with the display's supported modes.
            foreach (VideoMode mode in fullscreenModes)
                if (mode.Width == Width && mode.Height == Height)
                    return true;
            return false;
        }
    }

    [Flags]
    public enum Styles
    {
        None = 0,
        Titlebar = 1,
        Resize = 2,
        Close = 4,
        Fullscreen = 8
    }

    /// <summary>Keys: letters and digits at their character codes, the others from 256 on (all under 512).</summary>
    public enum KeyCode
    {
        Num0 = '0', Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9,
        A = 'a', B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Escape = 256, LControl, LShift, LAlt, LSystem, RControl, RShift, RAlt, RSystem, Menu,
        LBracket, RBracket, SemiColon, Comma, Period, Quote, Slash, BackSlash, Tilde, Equal, Dash,
        Space, Return, Back, Tab, PageUp, PageDown, End, Home, Insert, Delete,
        Add, Subtract, Multiply, Divide, Left, Right, Up, Down,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, Pause,
        Count
    }

    public enum MouseButton
    {
        Left,
        Right,
        Middle,
        XButton1,
        XButton2,
        Count
    }

    public enum JoyAxis
    {
        AxisX,
        AxisY,
        AxisZ,
        AxisR,
        AxisU,
        AxisV,
        AxisPOV
    }

    /// <summary>The keyboard, mouse and joystick state the game reads each frame.</summary>
    public class Input
    {
        readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        readonly HashSet<MouseButton> mouseButtons = new HashSet<MouseButton>();
        readonly HashSet<KeyValuePair<uint, uint>> joystickButtons = new HashSet<KeyValuePair<uint, uint>>();
        int mouseX, mouseY;

        public bool IsKeyDown(KeyCode key) { return keys.Contains(key); }
        public bool IsMouseButtonDown(MouseButton button) { return mouseButtons.Contains(button); }
        public bool IsJoystickButtonDown(uint joystick, uint button) { return joystickButtons.Contains(new KeyValuePair<uint, uint>(joystick, button)); }
        public int GetMouseX() { return mouseX; }
        public int GetMouseY() { return mouseY; }

        public void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key); else keys.Remove(key);
        }

        public void SetMouseButton(MouseButton button, bool down)
        {
            if (down) mouseButtons.Add(button); else mouseButtons.Remove(button);
        }

        public void SetJoystickButton(uint joystick, uint button, bool down)
        {
            KeyValuePair<uint, uint> key = new KeyValuePair<uint, uint>(joystick, button);
            if (down) joystickButtons.Add(key); else joystickButtons.Remove(key);
        }

        public void SetMousePosition(int x, int y)
        {
            mouseX = x;
            mouseY = y;
        }
    }

    public class TextEventArgs : EventArgs
    {
        public TextEventArgs(string unicode) { Unicode = unicode; }
        public string Unicode { get; private set; }
    }

    public class MouseWheelEventArgs : EventArgs
    {
        public MouseWheelEventArgs(int delta) { Delta = delta; }
        public int Delta { get; private set; }
    }

    public class JoyMoveEventArgs : EventArgs
    {
        public JoyMoveEventArgs(uint joystickId, JoyAxis axis, float position)
        {
            JoystickId = joystickId;
            Axis = axis;
            Position = position;
        }

        public uint JoystickId { get; private set; }
        public JoyAxis Axis { get; private set; }
        public float Position { get; private set; }
    }
}
