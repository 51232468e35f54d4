/*
 * Runs the sample game, Game1, for real inside DrivenGame, which calls test code just before and
 * just after each of the game's updates, counts frames and reads the private myEffect field
 * through reflection. The tests start the game and check its content and that frames run and draw.
 * They feed arrow and Escape keys through the window's protected key handlers and measure the
 * effect's movement against elapsed game time. Each test ends the game by calling Exit from an
 * update hook, and Run returns after that.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Xunit;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Solar.ParticleEngineTest;

// Windows open one at a time, and the engine's random numbers are drawn on one thread, as in a game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenvania.Tests
{
    public class GameTests
    {
        /// <summary>
        /// The test game, watched and driven around each of its own updates.
        /// </summary>
        class DrivenGame : Game1
        {
            /// <summary>
            /// The frame count goes up only after AfterUpdate, so the first update's AfterUpdate
            /// sees 0.
            /// </summary>
            public int Frame;
            readonly Stopwatch clock = Stopwatch.StartNew();
            /// <summary>
            /// The hooks default to empty delegates, so a test sets only the ones it needs and no
            /// null check is required.
            /// </summary>
            public Action<GameTime> BeforeUpdate = t => { }, AfterUpdate = t => { };

            protected override void Update(GameTime gameTime)
            {
                BeforeUpdate(gameTime);
                base.Update(gameTime);
                AfterUpdate(gameTime);
                // A game that never ends fails its test rather than hanging it.
                if (++Frame > 10 && clock.Elapsed.TotalSeconds > 10)
                    Exit();
            }

            /// <summary>
            /// This is null until the game has loaded its content, as the BeforeUpdate hook in the
            /// arrow-key test allows for.
            /// </summary>
            public EmitterCollection Effect { get { return (EmitterCollection)Field("myEffect").GetValue(this); } }

            /// <summary>
            /// Returns Game1's private instance field of the given name; the caller reads or writes
            /// it on the game object.
            /// </summary>
            public static FieldInfo Field(string name) { return typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance); }
        }

        /// <summary>
        /// A key going down or up in the game window, as the window's own key handling sees it.
        /// </summary>
        static void Key(System.Windows.Forms.Keys key, bool down)
        {
            // The last open form is the game window, because tests run one at a time.
            Form window = Application.OpenForms[Application.OpenForms.Count - 1];
            // OnKeyDown and OnKeyUp are protected, so reflection calls them as if the window
            // received the key.
            typeof(Control).GetMethod(down ? "OnKeyDown" : "OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(window, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void StartsWithItsContentLoadedAndRunsFrameAfterFrame()
        {
            using (var game = new DrivenGame())
            {
                Vector3 start = Vector3.Zero;
                var clock = Stopwatch.StartNew();
                game.AfterUpdate = t =>
                {
                    if (game.Frame == 0)
                    {
                        // The effect's position is recorded on the first frame; the test expects
                        // (0, −20, 0).
                        start = game.Effect.Position;
                        // A rate past the prebuilt strings still draws.
                        DrivenGame.Field("fpsDraw").SetValue(game, 12345);
                    }
                    // About 1.2 s of wall-clock time, which is enough for more than 10 frames.
                    if (clock.Elapsed.TotalSeconds > 1.2)
                        game.Exit();
                };
                game.Run();

                Assert.Equal(new Vector3(0, -20, 0), start);
                Assert.Equal(new[] { "SmokeBase", "SmokePlume" }, game.Effect.ConvertAll(e => e.EmitterName));
                Assert.True(game.Frame > 10);
                Assert.NotNull(game.GraphicsDevice.DrawnVertices);
            }
        }

        [Fact]
        public void AHeldArrowKeyMovesTheEffectTenUnitsASecond()
        {
            using (var game = new DrivenGame())
            {
                Vector3 before = Vector3.Zero, after = Vector3.Zero;
                float dt = 0;
                // Recorded at the start of every update, so on the fourth update it holds the
                // position from before that update's movement.
                game.BeforeUpdate = t => before = game.Effect == null ? before : game.Effect.Position;
                game.AfterUpdate = t =>
                {
                    // The key goes down after the third update, and the fourth update is the first
                    // to see it held.
                    if (game.Frame == 2)
                        Key(System.Windows.Forms.Keys.Right, true);
                    if (game.Frame == 3)
                    {
                        after = game.Effect.Position;
                        // This is the fourth update's game time. Ten units a second over dt 1/60 s
                        // would move X by about 0.1667, and Y stays put.
                        dt = (float)t.ElapsedGameTime.TotalSeconds;
                        Key(System.Windows.Forms.Keys.Right, false);
                        game.Exit();
                    }
                };
                game.Run();

                Assert.True(dt > 0, "dt " + dt + " before " + before + " after " + after);
                Assert.Equal(before.X + 10 * dt, after.X, 4);
                Assert.Equal(before.Y, after.Y);
            }
        }

        [Fact]
        public void EscapeEndsTheGame()
        {
            using (var game = new DrivenGame())
            {
                game.AfterUpdate = t =>
                {
                    // Escape is pressed after the third update, the fourth sees it and exits, and
                    // the counter ends at 4.
                    if (game.Frame == 2)
                        Key(System.Windows.Forms.Keys.Escape, true);
                };
                game.Run();
                Assert.Equal(4, game.Frame);
            }
        }
    }
}
