/*
 * Offline match setup: starting a match replaces this screen with an offline gameplay screen, then
 * starts the match.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace melrolor
{
    class OfflineMatchSetupScreen : MatchSetupScreen
    {
        public OfflineMatchSetupScreen(DartsMatch match) : base(match) { }

        protected override void startMatch(DartsMatch match)
        {
            OfflineMatchGameplayScreen offlinegameplayscreen = new OfflineMatchGameplayScreen(match);
            // The gameplay screen is on the manager before match.startMatch() runs.
            this.ScreenManager.RemoveScreen(this);
            this.ScreenManager.AddScreen(offlinegameplayscreen);

            match.startMatch();
        }

        protected override void exitMenu() { } //unused for offline mode
    }
}
