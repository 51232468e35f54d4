// Stand-in for XNA 4.0: the game host, only the members this project calls. Run opens a Windows
// Forms form as the game window, lets GraphicsDeviceManager make the device, calls Initialize
// (whose base calls LoadContent), then Update and Draw every frame until Exit() or the window
// closes, and then UnloadContent.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Keyboard = Microsoft.Xna.Framework.Input.Keyboard;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Game, this loop never presents the back buffer after Draw, and it always runs
    /// exactly one Update for each Draw.
    /// </summary>
    public class Game : IDisposable
    {
        static readonly TimeSpan TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        internal GraphicsDeviceManager graphicsDeviceManager;
        bool exiting;

        public Game()
        {
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
            IsFixedTimeStep = true;
        }

        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; set; }
        /// <summary>
        /// True: frames come every sixtieth of a second; false: back to back.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return ((IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        public void Run()
        {
            exiting = false;
            Keyboard.Held.Clear();
            using (var window = new Form { Text = GetType().Name, KeyPreview = true })
            {
                window.ClientSize = new System.Drawing.Size(graphicsDeviceManager.PreferredBackBufferWidth, graphicsDeviceManager.PreferredBackBufferHeight);
                window.KeyDown += (sender, e) => Keyboard.Held.Add((Keys)e.KeyCode);
                window.KeyUp += (sender, e) => Keyboard.Held.Remove((Keys)e.KeyCode);
                window.Deactivate += (sender, e) => Keyboard.Held.Clear();
                window.FormClosed += (sender, e) => exiting = true;
                graphicsDeviceManager.CreateDevice(window.Handle);
                window.Show();

                Initialize();
                Stopwatch clock = Stopwatch.StartNew();
                TimeSpan last = TimeSpan.Zero;
                while (true)
                {
                    Application.DoEvents();
                    if (exiting)
                        break;
                    TimeSpan now = clock.Elapsed;
                    // With IsFixedTimeStep, this stub only sleeps until a sixtieth of a second has
                    // passed and reports the measured gap, often a little over 16.7 ms, as
                    // ElapsedGameTime. XNA instead reports exactly TargetElapsedTime and, when
                    // behind, runs extra Updates without a Draw.
                    if (IsFixedTimeStep && now - last < TargetElapsedTime)
                    {
                        Thread.Sleep(TargetElapsedTime - (now - last));
                        now = clock.Elapsed;
                    }
                    var gameTime = new GameTime(now, now - last);
                    last = now;
                    Update(gameTime);
                    Draw(gameTime);
                }
                UnloadContent();
            }
        }

        public void Exit() { exiting = true; }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { Content.Dispose(); }
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider) { services.Add(type, provider); }

        public object GetService(Type serviceType)
        {
            object service;
            services.TryGetValue(serviceType, out service);
            return service;
        }
    }

    /// <summary>
    /// Makes the game's device for its window, at the preferred back buffer size.
    /// </summary>
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 480;
            SynchronizeWithVerticalRetrace = true;
            game.graphicsDeviceManager = this;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        public event EventHandler<EventArgs> DeviceCreated;
        public event EventHandler<EventArgs> DeviceDisposing;
        public event EventHandler<EventArgs> DeviceReset;
        public event EventHandler<EventArgs> DeviceResetting;

        internal void CreateDevice(IntPtr windowHandle)
        {
            // Unlike XNA, no DeviceCreated event is raised here. DepthStencilFormat is also left
            // at None, where XNA's manager asks for Depth24 by default.
            GraphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, GraphicsProfile.HiDef, new PresentationParameters
            {
                BackBufferWidth = PreferredBackBufferWidth,
                BackBufferHeight = PreferredBackBufferHeight,
                DeviceWindowHandle = windowHandle,
                PresentationInterval = SynchronizeWithVerticalRetrace ? PresentInterval.One : PresentInterval.Immediate
            });
        }
    }

    public enum PlayerIndex { One, Two, Three, Four }
}
