// Stand-in for XNA 4.0: keyboard, mouse and game pad input, only the members this project calls.
// The keyboard gives the keys held in the game window; the mouse gives the cursor in screen
// coordinates, as XNA does when no window handle is set; no game pad is connected.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// XNA's values are the Windows virtual-key codes, as System.Windows.Forms.Keys.
    /// </summary>
    public enum Keys
    {
        Escape = 27,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40
    }

    public enum ButtonState { Released, Pressed }

    public static class Keyboard
    {
        /// <summary>
        /// Fed by the game window's key events.
        /// </summary>
        internal static readonly HashSet<Keys> Held = new HashSet<Keys>();

        public static KeyboardState GetState() { return new KeyboardState(new HashSet<Keys>(Held)); }
    }

    public struct KeyboardState
    {
        readonly HashSet<Keys> held;

        internal KeyboardState(HashSet<Keys> held) { this.held = held; }

        public bool IsKeyDown(Keys key) { return held != null && held.Contains(key); }
    }

    public static class Mouse
    {
        public static MouseState GetState()
        {
            var cursor = Cursor.Position;
            return new MouseState(cursor.X, cursor.Y, (Control.MouseButtons & MouseButtons.Left) != 0 ? ButtonState.Pressed : ButtonState.Released);
        }
    }

    public struct MouseState
    {
        public MouseState(int x, int y, ButtonState leftButton) : this()
        {
            X = x;
            Y = y;
            LeftButton = leftButton;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public ButtonState LeftButton { get; private set; }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(); }
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons { get { return new GamePadButtons(); } }
    }

    public struct GamePadButtons
    {
        public ButtonState Back { get { return ButtonState.Released; } }
    }
}
