/*
 * Finds a finishing turn for a remaining score. It builds candidate turns of one, two or three
 * darts whose last dart is a double, and keeps only the smallest dart count that gives any result.
 * A Favorites object then ranks each candidate, and the highest is returned. The dart tables are
 * built once in the constructor and only read afterwards.
 */
using System.Collections.Generic;
using System.Linq;

namespace melrolor
{
    public class Checkout
    {
        /// <summary>
        /// allDarts holds 62 darts: singles, doubles and triples from 20 down to 1, then single and
        /// double 25. doubleDarts holds the 21 doubles, and its double 25 is a separate instance.
        /// </summary>
        List<Dart> allDarts = new List<Dart>();
        List<Dart> doubleDarts = new List<Dart>();

        public Checkout()
        {
            Dart d = null;
            for (int multiplier = 1; multiplier <= 3; multiplier++)
            {
                for (int sector = 20; sector >= 1; sector--)
                {
                    d = new Dart(sector, multiplier);
                    allDarts.Add(d);
                    if (multiplier == 2) doubleDarts.Add(d);
                }
            }
            allDarts.Add(new Dart(25,1));
            allDarts.Add(new Dart(25, 2));
            doubleDarts.Add(new Dart(25, 2));
        }

        public Turn generateCheckout(int score, Favorites favorites)
        {
            if (score > 170) return null;
            // These scores cannot be finished with at most three darts ending on a double, so the
            // search is skipped.
            if (score == 169
                || score == 168
                || score == 166
                || score == 165
                || score == 163
                || score == 162
                || score == 159) return null;

            List<Turn> checkouts = generateCheckouts(score);
            Turn bestCheckout = null;
            int bestRank = -1;
            int currentRank = -1;
            for (int i = 0; i < checkouts.Count; i++)
            {
                currentRank = favorites.rankTurn(checkouts.ElementAt(i));
                // The strict comparison keeps the first of equally ranked candidates. With no
                // candidates the result stays null.
                if (bestRank < currentRank)
                {
                    bestCheckout = checkouts.ElementAt(i);
                    bestRank = currentRank;
                }
            }
            return bestCheckout;
        }

        private List<Turn> generateCheckouts(int score)
        {
            // Fewer darts always win. For a score of 40, the one-dart search finds double 20, so
            // two- and three-dart routes are never built or ranked.
            List<Turn> result = generate1DartCheckouts(score);
            if (result.Count == 0)
            {
                result.AddRange(generate2DartCheckouts(score));
                if (result.Count == 0)
                {
                    result.AddRange(generate3DartCheckouts(score));
                }
            }
            return result;
        }

        private List<Turn> generate1DartCheckouts(int score)
        {
            List<Turn> result = new List<Turn>();
            if (score <= 50)
            {
                for (int i = 0; i < doubleDarts.Count; i++)
                {
                    if (doubleDarts.ElementAt(i).Score == score)
                    {
                        result.Add(new Turn(doubleDarts.ElementAt(i)));
                        // Each generator stops at five matches, so at most five candidates reach
                        // ranking. They are taken in table order: singles before doubles before
                        // triples, highest sector first.
                        if (result.Count >= 5) return result;
                    }
                }
            }
            return result;
        }

        private List<Turn> generate2DartCheckouts(int score)
        {
            List<Turn> result = new List<Turn>();
            if (score <= 110)
            {
                for (int i = 0; i < allDarts.Count; i++)
                {
                    for (int j = 0; j < doubleDarts.Count; j++)
                    {
                        if (allDarts.ElementAt(i).Score + doubleDarts.ElementAt(j).Score == score)
                        {
                            result.Add(new Turn(allDarts.ElementAt(i), doubleDarts.ElementAt(j)));
                            if (result.Count >= 5) return result;
                        }
                    }
                }
            }
            return result;
        }

        private List<Turn> generate3DartCheckouts(int score)
        {
            List<Turn> result = new List<Turn>();
            if (score <= 170)
            {
                for (int i = 0; i < allDarts.Count; i++)
                {
                    for (int j = 0; j < allDarts.Count; j++)
                    {
                        for (int l = 0; l < doubleDarts.Count; l++)
                        {
                            // In the worst case this scans 62 × 62 × 21 combinations. The first
                            // two darts may be any dart, including doubles and the bull.
                            if (allDarts.ElementAt(i).Score + allDarts.ElementAt(j).Score + doubleDarts.ElementAt(l).Score == score)
                            {
                                result.Add(new Turn(allDarts.ElementAt(i), allDarts.ElementAt(j), doubleDarts.ElementAt(l)));
                                if (result.Count >= 5) return result;
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
