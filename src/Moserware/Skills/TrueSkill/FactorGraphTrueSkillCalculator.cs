using System;
using System.Collections.Generic;
using System.Linq;
using Moserware.Numerics;
using Moserware.Skills.Numerics;

namespace Moserware.Skills.TrueSkill
{
    /// <summary>
    /// Calculates new ratings for any number of teams of any size by message passing on the
    /// game's factor graph.
    /// </summary>
    public class FactorGraphTrueSkillCalculator : SkillCalculator
    {
        public FactorGraphTrueSkillCalculator()
            : base(SupportedOptions.PartialPlay, Range<TeamsRange>.AtLeast(2), Range<PlayersRange>.AtLeast(1))
        {
        }

        public override IDictionary<TPlayer, Rating> CalculateNewRatings<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams, params int[] teamRanks)
        {
            Guard.ArgumentNotNull(gameInfo, "gameInfo");
            ValidateTeamCountAndPlayersCountPerTeam(teams);

            RankSorter.Sort(ref teams, ref teamRanks);

            var factorGraph = new TrueSkillFactorGraph<TPlayer>(gameInfo, teams, teamRanks);
            factorGraph.BuildGraph();
            factorGraph.RunSchedule();
            return factorGraph.GetUpdatedRatings();
        }

        /// <summary>
        /// The draw likelihood against that of a perfectly even game. With A the players-by-(teams
        /// - 1) matrix of weighted team differences, the differences are N(Aᵀμ, β²AᵀA + AᵀΣA), so
        /// quality = √(det(β²AᵀA) / det(β²AᵀA + AᵀΣA)) · exp(-½ μᵀA (β²AᵀA + AᵀΣA)⁻¹ Aᵀμ).
        /// </summary>
        public override double CalculateMatchQuality<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams)
        {
            Guard.ArgumentNotNull(gameInfo, "gameInfo");
            ValidateTeamCountAndPlayersCountPerTeam(teams);

            List<IDictionary<TPlayer, Rating>> teamsList = teams.ToList();
            List<Rating> ratings = teamsList.SelectMany(t => t.Values).ToList();
            Matrix mean = new Vector(ratings.Select(r => r.Mean).ToList());
            Matrix variance = new DiagonalMatrix(ratings.Select(r => Square(r.StandardDeviation)).ToList());

            // Column k holds +weight for team k's players and -weight for team k + 1's.
            var columns = new IList<double>[teamsList.Count - 1];
            for (int k = 0; k < columns.Length; k++)
            {
                var column = new List<double>();
                for (int t = 0; t < teamsList.Count; t++)
                {
                    double sign = t == k ? 1 : t == k + 1 ? -1 : 0;
                    column.AddRange(teamsList[t].Keys.Select(p => sign * PartialPlay.GetPartialPlayPercentage(p)));
                }
                columns[k] = column;
            }
            var a = new Matrix(ratings.Count, columns.Length, columns);
            Matrix aTransposed = a.Transpose;

            Matrix performanceSpread = Square(gameInfo.Beta) * (aTransposed * a);
            Matrix differenceSpread = performanceSpread + aTransposed * variance * a;
            double exponent = -0.5 * (mean.Transpose * a * differenceSpread.Inverse * aTransposed * mean)[0, 0];
            return Math.Sqrt(performanceSpread.Determinant / differenceSpread.Determinant) * Math.Exp(exponent);
        }
    }
}
