using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace melrolor
{
    /// <summary>
    /// Subclass of the Match Screen so that we can I have control over which
    /// buttons the player can press to pause a match.
    /// </summary>
    class OfflineMatchGameplayScreen : MatchGameplayScreen
    {
       public OfflineMatchGameplayScreen(DartsMatch match) : base(match)
       {
       }

       public override void HandleInput(InputState input)
       {
           // Start or S opens the pause box instead of the base input handling for that update.
           if (input.CurrentGamePadState.IsButtonDown(Buttons.Start) ||
                input.CurrentKeyboardState.IsKeyDown(Keys.S))
           {
               paused = true;
               MessageBoxScreen messageBox = new MessageBoxScreen("Match Paused", false, true);
               messageBox.Accepted += ExitPauseMessageBoxAccepted;
               // Accepting and cancelling both run the same handler, so either way of closing the
               // box resumes the match.
               messageBox.Cancelled += ExitPauseMessageBoxAccepted;
               ScreenManager.AddScreen(messageBox);
           }
           else
           {
               base.HandleInput(input);
           }
       }//HandleInput

       void ExitPauseMessageBoxAccepted(object sender, EventArgs e)
       {
           paused = false;
       }


       public override void exitMatch()
       {
           base.exitMatch();
       }
        

    }

}
