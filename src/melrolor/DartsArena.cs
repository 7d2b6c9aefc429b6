using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using Microsoft.Xna.Framework.Net;

using melrolor;


namespace melrolor
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    class DartsArena : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Set in the constructor and used as the single shared game instance.
        /// </summary>
        public static DartsArena Global;

        public GraphicsDeviceManager graphics;


        public ScreenManager ScreenManager;
        public StorageDeviceManager StorageDeviceManager;

        private Song backgroundMusic1;

        public LeaderboardManager LeaderboardManager;
        public DartsPlayerManager DartsPlayerManager;
        public FxManager FxManager;
        /// <summary>
        /// Seeded from the clock. The cast keeps only the low 32 bits of the tick count.
        /// </summary>
        public Random Rnd = new Random((int)DateTime.Now.Ticks);
        public DartsMatch LastOfflineArenaMatch = null;
        public DartsMatch LastMatch = null;
        public NetworkSession NetworkSession = null;

        /// <summary>
        /// Twenty option slots per play mode, each starting at 1.
        /// </summary>
        public int[] StoredXBoxLiveMultiPlayerQuickMatchOptions = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
                                                                    1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        public int[] StoredSystemLinkQuickMatchOptions = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
                                                           1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        public int[] StoredOfflineQuickMatchOptions = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
                                                        1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        public int[] StoredLocalMultiplayerQuickMatchOptions = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
                                                                 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

        public bool LOCALTESTING = false;
        
        public bool StorageDeviceSelected = false;

        public bool SignedIntoLive = false;
        public bool SignedIn = false;
        public bool SignedIn2 = false;

        public bool TrialMode = false;

        public bool BuyAllowed = false;


        public DartsArena()
        {

            // Assigned first so the components built below can already reach Global.
            Global = this;

            graphics = new GraphicsDeviceManager(this);
            // 1280x720 back buffer.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // Anti aliasing stays off: MonoGame DesktopGL asks for 32 samples at the first device, which
            // most displays and Xvfb cannot give, and the game fails to start.
            graphics.PreferMultiSampling = false;

            graphics.ApplyChanges();

            Content.RootDirectory = "Content";

            // Create a GamerServicesComponent and add it to the Components collection.
            // This must be done before adding any other components that use
            // Net or GamerServices APIs.
            Components.Add(new GamerServicesComponent(this));

            // Create a new instance of the ScreenManager component
            ScreenManager = new ScreenManager(this);
            // Components update and draw in the order they are added, so screens follow gamer
            // services.
            Components.Add(ScreenManager);

            StorageDeviceManager = new StorageDeviceManager(this);
            Components.Add(StorageDeviceManager);

            StorageDeviceManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(DeviceSelectorCanceled);
            StorageDeviceManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(DeviceDisconnected);
            StorageDeviceManager.DeviceSelected += new EventHandler(DeviceSelected);

            LeaderboardManager = LeaderboardManager.Instance;
            LeaderboardManager.Instance.initComp();

            FxManager = new FxManager(this);
        }

        void DeviceSelected(object sender, EventArgs e)
        {
            LeaderboardManager.setStorage(StorageDeviceManager.Device);
            StorageDeviceSelected = true;
        }

        void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            // The flag is cleared so checkStorage callers see no device until DeviceSelected fires
            // again.
            StorageDeviceSelected = false;

            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
        }

        void DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            StorageDeviceSelected = false;
        }

        public bool checkStorage()
        {
            // The flag is read fresh from the device each time. With no device it is false.
            if (Global.StorageDeviceManager.Device != null)
            {
                StorageDeviceSelected = Global.StorageDeviceManager.Device.IsConnected;
            }
            else
            {
                StorageDeviceSelected = false;
            }
            return StorageDeviceSelected;
        }

        public void startBackgroundMusic()
        {
            backgroundMusic1 = FxManager.getSong("Audio\\Mp3\\Bouncing");
            MediaPlayer.Play(backgroundMusic1);
        }

        public void stopBackgroundMusic()
        {
            MediaPlayer.Stop();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize runs first so ScreenManager has its GraphicsDevice and Content
            // before the avatar setup and the first screen.
            base.Initialize();
            Global.ScreenManager.AddScreen(new FlashScreen());
            DartsPlayerManager = DartsPlayerManager.Instance;
            AvatarWrapper.Avatar.Initialize(Global.ScreenManager.GraphicsDevice, Global.ScreenManager.Content);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            FxManager.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();
            FxManager.UnloadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // The sign-in, Live, trial and purchase flags follow the gamer services every frame.
            SignedInGamer gamer = DartsPlayerManager.getSignedInGamer(DartsPlayerManager.ControllingPlayer);
            SignedIn = gamer != null;
            SignedIn2 = DartsPlayerManager.getSignedInGamer(DartsPlayerManager.ControllingPlayer2) != null;
            SignedIntoLive = SignedIn && gamer.IsSignedInToLive;
            TrialMode = Guide.IsTrialMode;
            BuyAllowed = SignedIntoLive && gamer.Privileges.AllowPurchaseContent;

            // Components, including gamer services, update before the leaderboard.
            base.Update(gameTime);

            LeaderboardManager.Update();

        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {

            // Clearing happens before components draw so the screens render on top.
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);

        }


        static void Main()
        {
            // The game is disposed once Run returns.
            using (DartsArena game = new DartsArena())
            {
                game.Run();
            }
        }


    }
}
