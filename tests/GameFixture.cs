using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using melrolor;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The one real game of the test run (it needs a display: Xvfb in CI), stepped frame by frame.
    /// </summary>
    public class GameFixture : IDisposable
    {
        internal DartsArena Game;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("DARTS_STORAGE", Path.Combine(Path.GetTempPath(), "darts-tests-" + Guid.NewGuid()));
            // The rival names are read from Content/androidnames.txt in the working directory.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Game = new DartsArena();
            Game.RunOneFrame();
        }

        internal List<GameScreen> Screens
        {
            get { return (List<GameScreen>)typeof(ScreenManager).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.ScreenManager); }
        }

        internal GameScreen Top
        {
            get { return Screens.Last(s => s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active); }
        }

        internal void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Hands a fresh press of the keys to the screen with the focus, as the ScreenManager does,
        /// then runs a frame.
        /// </summary>
        internal void Press(params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardState = new KeyboardState(keys);
            Top.HandleInput(input);
            Frames(1);
        }

        /// <summary>
        /// Runs the game's own Update in 250 ms frames (it reads ElapsedGameTime.Milliseconds, so
        /// frames stay under a second) until the condition holds.
        /// </summary>
        internal void StepUntil(Func<bool> done)
        {
            MethodInfo update = typeof(Microsoft.Xna.Framework.Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 3000 && !done(); i++)
                update.Invoke(Game, new object[] { new Microsoft.Xna.Framework.GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(250)) });
            Assert.True(done());
        }

        internal void SignOut()
        {
            ((IList<SignedInGamer>)typeof(SignedInGamerCollection).BaseType.GetProperty("Items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gamer.SignedInGamers)).Clear();
        }

        internal void SignIn(bool live)
        {
            SignOut();
            Gamer.SignedInGamers.Add(new SignedInGamer(Microsoft.Xna.Framework.PlayerIndex.One, "Player1", live));
        }

        /// <summary>
        /// Player1 signed in, a storage device, no screens.
        /// </summary>
        internal void Reset(bool live)
        {
            SignIn(live);
            if (Game.StorageDeviceManager.Device == null)
                Game.StorageDeviceManager.PromptForDevice();
            Screens.ToList().ForEach(s => Game.ScreenManager.RemoveScreen(s));
            Frames(2);
        }

        internal static string Message(GameScreen box)
        {
            return (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
