namespace Moserware.Skills.Elo
{
    public class FideKFactor : KFactor
    {
        #region Nested Item for Provisional KFactor of 25 for few first games.

        public class Provisional : FideKFactor
        {
            #region Methods

            /// <summary>
            /// Provisional players get a flat 25, whatever their rating.
            /// </summary>
            public override double GetValueForRating(double rating)
            {
                return 25;
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// From http://www.fide.com/fide/handbook.html?id=108&view=article
        /// Rule b:
        /// 
        /// The following K-factors will be used:
        /// 
        ///  - 30 for a player new to the rating list until he has completed events with a total of at least 30 games.
        ///  - 15 as long as a player’s rating remains under 2400.
        ///  - 10 once a player’s published rating has reached 2400, and he has also completed events with a total of at least 30 games.
        ///    Thereafter it remains permanently at 10.
        /// </summary>
        #region Methods

        public FideKFactor() : base() {}

        /// <summary>
        /// The rating alone picks the value; games played are not counted here.
        /// </summary>
        public override double GetValueForRating(double rating)
        {
            // Below 2400 gives 15, and 2400 or more gives 10, so exactly 2400 gets 10.
            if (rating < 2400)
            {
                return 15;
            }

            return 10;
        }

        #endregion
    }
}
