// Stand-in for XNA 4.0: keyboard and game pad input, only the members this project calls. The
// keyboard gives the keys held in the game window; no game pad is connected.
using System.Collections.Generic;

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
