// Stand-in for the console's Guide: sign-in completes at once, the game stays in trial, the
// marketplace buys nothing and the storage-device selector picks the one local device.
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool isTrialMode = true;

        // Only a test may unlock the game (InternalsVisibleTo Tests).
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }

        // No dialog is ever left open.
        public static bool IsVisible
        {
            get { return false; }
        }

        // Signs in up to paneCount local profiles, filling PlayerIndex.One then Two.
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            bool live = Environment.GetEnvironmentVariable("DARTS_LIVE") == "1";
            if (onlineOnly && !live)
                return;
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Two && paneCount > 0; i++)
            {
                if (Gamer.SignedInGamers[i] != null)
                    continue;
                string tag = i == PlayerIndex.One
                    ? Setting("DARTS_GAMERTAG", "Player1")
                    : Setting("DARTS_GAMERTAG2", "Player2");
                Gamer.SignedInGamers.Add(new SignedInGamer(i, tag, live));
                paneCount--;
            }
        }

        /// <summary>
        /// Does nothing in this stub; XNA opens the marketplace screen for that player.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Does nothing in this stub; XNA opens the screen for inviting those gamers.
        /// </summary>
        public static void ShowGameInvite(PlayerIndex player, System.Collections.Generic.IEnumerable<Gamer> recipients)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            // The callback runs before this method returns, unlike XNA, where the selector
            // completes later.
            CompletedResult result = new CompletedResult(state, new StorageDevice());
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((CompletedResult)result).Device;
        }

        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        class CompletedResult : IAsyncResult
        {
            public CompletedResult(object state, StorageDevice device)
            {
                AsyncState = state;
                Device = device;
            }

            public StorageDevice Device;
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
