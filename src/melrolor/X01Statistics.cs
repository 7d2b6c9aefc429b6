/*
 * Accumulates darts statistics for X01 games. addTurn folds one turn and its result into running
 * totals, score-band counts, highest checkout and win counts. addStatistics adds another
 * X01Statistics object's totals into this one. Averages and matches lost are computed from the
 * totals when read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace melrolor
{
    /// <summary>
    /// For keeping statistics: 3DA, hightest checkout, etc.
    /// </summary>
    public class X01Statistics:Statistics
    {
        public long TotalDartsThrown = 0;
        public long TotalScore = 0;

        /// <summary>
        /// Truncates after tripling: a dart average of 20.5 gives 61.5, shown as 61.
        /// </summary>
        public int ThreeDartAvg
        {
            get { return (int)(3*DartAvg); }
        }

        public double DartAvg
        {
            get
            {
                // With no darts thrown this returns 0 instead of dividing by zero.
                if (TotalDartsThrown == 0)
                    return 0.0;
                else
                    return (double)TotalScore / TotalDartsThrown;
            }
        }

        public long NrOf60 = 0;
        public long NrOf100 = 0;
        public long NrOf140 = 0;
        public long NrOf180 = 0;
        public int HighestCheckout = 0;
        public long TotalLegsWon = 0;
        public long TotalSetsWon = 0;
        public long TotalMatchesWon = 0;
        public long TotalMatchesPlayed = 0;
        /// <summary>
        /// addTurn never changes TotalMatchesPlayed, so this difference depends on callers keeping
        /// that total up to date.
        /// </summary>
        public long TotalMatchesLost
        {
            get { return TotalMatchesPlayed - TotalMatchesWon; }
        }

        public void addTurn(Turn t, MatchRules.ThrowResult r)
        {
            // if turn is bust, add dart count - do not add score! its "back to start"
            // if turn is legal, add dart count and score.
            if (r == MatchRules.ThrowResult.Bust)
            {
                // A bust always counts three darts, whatever the turn's ThrowCount holds.
                TotalDartsThrown += 3;
            }
            else
            {
                TotalDartsThrown += t.ThrowCount;
                TotalScore += t.Score;

                // count 60, 100, 140 and 180 scores, eg. increase something like NrOf100
                // check t.Score in the ranges above
                if (t.Score >= 60 && t.Score < 100)
                {
                    // The bands are half-open: 99 counts as 60+, 100 as 100+ and 179 as 140+,
                    // while scores under 60 fall in no band.
                    NrOf60++;
                }
                if (t.Score >= 100 && t.Score < 140)
                {
                    NrOf100++;
                }
                if (t.Score >= 140 && t.Score < 180)
                {
                    NrOf140++;
                }
                if (t.Score == 180)
                {
                    NrOf180++;
                }

                // Only a finishing turn can set the checkout, and the whole turn score is taken as
                // its value.
                if (r == MatchRules.ThrowResult.LegWon ||
                    r == MatchRules.ThrowResult.SetWon ||
                    r == MatchRules.ThrowResult.MatchWon)
                {
                    // highest checkout
                    if (HighestCheckout < t.Score)
                    {
                        HighestCheckout = t.Score;
                    }
                }

                // TotalLegsWon++, TotalSetsWon++, TotalMatchesWon++
                if (r == MatchRules.ThrowResult.LegWon ||
                    r == MatchRules.ThrowResult.SetWon ||
                    r == MatchRules.ThrowResult.MatchWon)
                {
                    // Set and match wins also end a leg, so they count as legs too. A MatchWon
                    // result adds to legs and matches but not to sets.
                    TotalLegsWon++;
                    if (r == MatchRules.ThrowResult.SetWon)
                    {
                        TotalSetsWon++;
                    }
                    if (r == MatchRules.ThrowResult.MatchWon)
                    {
                        TotalMatchesWon++;
                    }
                }

            }

        }
        /// <summary>
        /// The cast throws InvalidCastException when a is another Statistics type.
        /// </summary>
        public void addStatistics(Statistics a)
        {
            // use stats from a and add to current stats object
            X01Statistics stats = (X01Statistics)a;
            this.TotalDartsThrown += stats.TotalDartsThrown;
            this.TotalScore += stats.TotalScore;
            this.NrOf60 += stats.NrOf60;
            this.NrOf100 += stats.NrOf100;
            this.NrOf140 += stats.NrOf140;
            this.NrOf180 += stats.NrOf180;
            this.TotalLegsWon += stats.TotalLegsWon;
            this.TotalSetsWon += stats.TotalSetsWon;
            this.TotalMatchesWon += stats.TotalMatchesWon;
            this.TotalMatchesPlayed += stats.TotalMatchesPlayed;
            // should only update highestcheckout if 'a' > current value
            if (HighestCheckout < stats.HighestCheckout)
            {
                // Highest checkout keeps the larger of the two values instead of summing them.
                HighestCheckout = stats.HighestCheckout;
            }
        }
    }
}
