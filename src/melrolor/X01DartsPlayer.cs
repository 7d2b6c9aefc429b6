using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;


namespace melrolor
{
    public class X01DartsPlayer : DartsPlayer
    {
        public int Score;
        public Turn CheckoutSuggestion = null;

        private Checkout checkout = new Checkout();
        private Favorites favorites = new Favorites();

        public X01DartsPlayer()
        {
            
        }
        public X01DartsPlayer(PlayerTypeEnum playerType, string name) : base(playerType, name)
        {
        }
        public override void startMatch()
        {

        }
        public override void startLeg()
        {
            X01Rules x01rules = (X01Rules)this.MatchLayout.DartsMatch.MatchRules;
            // Each leg restarts the player's score at the match type value.
            this.Score = x01rules.X01MatchType;

            this.CheckoutSuggestion = null;
        }
        public void bustTurn()
        {
            // The darts already thrown this turn are discarded and replaced with three new Dart
            // objects.
            currentTurn = new Turn(new Dart(this), new Dart(this), new Dart(this));
        }

        public override void endTurn()
        {
            // This must run before Score is reduced. getRealScore subtracts the current turn
            // again, so calling it afterwards would count the turn twice.
            generateCheckoutSuggestion();

            this.Score -= this.CurrentTurn.Score;

            base.endTurn();
        }

        public override void endThrow()
        {
            generateCheckoutSuggestion();
            base.endThrow();
        }

        public int getRealScore()
        {
            // The turn's points are subtracted only if the result stays above 1. Example: Score 40
            // with 38 thrown shows 2, but with 39 or 40 thrown it shows 40.
            if (this.CurrentTurn != null &&
                this.Score - this.CurrentTurn.Score > 1)
            {
                return this.Score - this.CurrentTurn.Score;
            }
            return this.Score;
        }

        private void generateCheckoutSuggestion()
        {
            // An existing suggestion is kept until the remaining score changes.
            if (this.CheckoutSuggestion != null)
            {
                if (this.CheckoutSuggestion.Score != this.getRealScore())
                {
                    this.CheckoutSuggestion = this.checkout.generateCheckout(getRealScore(), favorites);
                }
            }
            else
            {
                this.CheckoutSuggestion = this.checkout.generateCheckout(getRealScore(), favorites);
            }
        }
       
        /// <summary>
        /// calculates what the next throw is going to be depending on the Android player accuracy
        /// so throw status will be how good or bad this throw will be
        /// </summary>
        public override Dart determineAndroidThrow()
        {

            // The aim is written into the next unthrown slot of the current turn.
            Dart nextDartAim = this.GetDartAtIndex(currentTurn.ThrowCount);

            //default aim is always throw for the 20 triple and then do the checkout
            nextDartAim.Number = 20;
            nextDartAim.Multiplier = 3;

            //we have a chance to have scored our dart for max 3 darts for a possible Checkout, theres no Suggestion when theres > 170
            if (this.Score <= 170)
            {
                // Points already thrown this turn count, and only the first dart of the suggested
                // checkout is aimed at.
                Turn checkoutTurn = checkout.generateCheckout(Score - this.currentTurn.Score, favorites);
                if (checkoutTurn != null)
                {
                    nextDartAim.Number = checkoutTurn.getThrow(0).Number;
                    nextDartAim.Multiplier = checkoutTurn.getThrow(0).Multiplier;
                }
            }

            Dart theThrownDart = generateActualThrow(nextDartAim);

            // The dart actually hit overwrites the aim, and the board position is derived from the
            // hit.
            nextDartAim.Multiplier = theThrownDart.Multiplier;
            nextDartAim.Number = theThrownDart.Number;
            nextDartAim.Position = getAim(nextDartAim);

            return nextDartAim;
        }

    }
}
