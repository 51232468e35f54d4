/*
 * Runs a test window that loads one particle emitter collection and lets the arrow keys move it.
 * LoadContent configures a Zenvania.Utils camera and passes its view and projection matrices, read
 * once, to the importer that builds the collection from the Smoke1 asset. Update reads the
 * keyboard, shifts the collection and advances it by the frame's elapsed seconds; Draw prints the
 * frame rate, then draws the particles. Back on the first gamepad or Escape exits.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Zenvania.Solar.ParticleEngine;
using Zenvania.Solar.ParticleEngine.Data;
using Zenvania.Solar.ParticleEngine.Collections;
using Zenvania.Utils;

namespace Zenvania.Solar.ParticleEngineTest
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Constants
        const float startPos = 5;
        #endregion

        #region Test Particle Private Variables
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        EmitterCollection myEffect;
        Effect psystemEffect;
        Texture2D background;
        Rectangle screenRec;
        /// <summary>
        /// Maps each frame rate from 0 to 9999 to its text, filled in the constructor.
        /// </summary>
        Dictionary<int, string> numbers = new Dictionary<int, string>(); 
        #endregion

        #region Camera and Input Handling Private Variables

        float speed = 40.0f;
        Zenvania.Utils.Camera camera;
        KeyboardState lastState;
        #endregion

        int currentEmitter = 0;
        int fps = 0;
        float fpsTime = 0.0f;
        int fpsDraw;

        SpriteFont font;
        float runTime = 0;
        float posY = 5;

        bool running = false;

        int gcShowIndex = 0;
        int fpsShowIndex = 0;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // With a variable step and no vertical sync, Update and Draw run as often as the
            // machine allows, so the shown rate is uncapped and each frame's elapsed time varies.
            IsFixedTimeStep = false;
            graphics.SynchronizeWithVerticalRetrace = false;
            // Strings for 0 to 9999 are built once so drawing the frame rate allocates no new
            // string each frame. A rate of 10000 or more has no entry and is formatted when
            // drawn.
            for (int i = 0; i < 10000; i++)
            {
                numbers.Add(i, i.ToString());
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            screenRec = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            
            camera = new Zenvania.Utils.Camera(new Vector2(GraphicsDevice.Viewport.Width,GraphicsDevice.Viewport.Height),"Camera One");
            camera.AspectRatio = GraphicsDevice.Viewport.AspectRatio;
            camera.Position = new Vector3(0.0f, 0.0f, 100.0f);
            camera.Target = Vector3.Zero;
            // The field of view is handed over already converted to radians.
            camera.FieldOfView = MathHelper.ToRadians(45.0f);
            camera.NearPlane = 1.0f;
            camera.FarPlane = 10000;
            // The matrices must be current before the importer call below reads ViewMatrix and
            // ProjectionMatrix.
            camera.UpdateMatricies();
            
            psystemEffect = Content.Load<Effect>("ParticleEffect");

            // The importer builds the collection through the out parameter; the camera is not
            // changed again here, so these matrices are the only ones it receives.
            ParticleEffectImporter.CreateEmitterCollection(GraphicsDevice, psystemEffect, Content,
                Content.Load<EmitterCollectionInfo>("Smoke1"), camera.ViewMatrix, camera.ProjectionMatrix, out myEffect);

            font = Content.Load<SpriteFont>("ConsoleFont");

            // Set after creation, placing the emitters 20 units below the origin.
            myEffect.Position = new Vector3(0, -20f, 0);
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            /* Handle Camera and Input Updates */
#region camera input update
            // Allows the game to exit
            if ( GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                this.Exit();
            }
            
            // Seconds since the last update; with the variable step above this is the real frame
            // time.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            KeyboardState ns = Keyboard.GetState();



            // Allows the game to exit
            if (ns.IsKeyDown(Keys.Escape))
            {
                this.Exit();
            }

            // Each arrow key moves the collection 10 units per second; at 60 frames a second a
            // frame moves it about 0.17 units, and opposite keys cancel out.
            if (ns.IsKeyDown(Keys.Left))
            {
                
                myEffect.Position = myEffect.Position - (Vector3.UnitX * dt * 10.0f);
           }
            if (ns.IsKeyDown(Keys.Right))
            {

                myEffect.Position = myEffect.Position + (Vector3.UnitX * dt * 10.0f);
            }
            if (ns.IsKeyDown(Keys.Up))
            {
                myEffect.Position = myEffect.Position + (Vector3.UnitY * dt  * 10.0f);
            }
            if (ns.IsKeyDown(Keys.Down))
            {
                myEffect.Position = myEffect.Position - (Vector3.UnitY * dt * 10.0f);
           }
            // Advanced after any move, so particles emitted this frame start from the new
            // position.
            myEffect.Update(dt);
            lastState = ns;
            #endregion

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            // The frame rate text is drawn before the particles.
            spriteBatch.Begin();
            // fpsDraw stays 0 until a full second has been measured.
            spriteBatch.DrawString(font, fpsDraw < numbers.Count ? numbers[fpsDraw] : fpsDraw.ToString(), Vector2.One * 20, Color.Yellow);
            
            spriteBatch.End();
            
            myEffect.Draw(GraphicsDevice,dt);

            // Frames and time add up until at least one second passes; then the rate is frames
            // over elapsed time, so 130 frames in 1.02 seconds shows 127, and both counters
            // restart.
            fps++;
            fpsTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (fpsTime >= 1.0f)
            {
                fpsDraw = (int)(fps / fpsTime);
                fpsTime = 0.0f;
                fps = 0;
            }
        }

        /// <summary>
        /// Overwrites characters of sb from index onward with the decimal digits of value, a minus
        /// sign first if negative; sb must already be long enough, as its indexer throws past the
        /// end, and its length never changes.
        /// </summary>
        private void AppendValueToSB(StringBuilder sb, int value, int index)
        {
            int position = index;
            string digits = value.ToString();

            for (int i = 0; i < digits.Length; i++)
            {
                sb[position] = digits[i];
                position++;
            }
        }
    }
}
