/*
 * Two-player Elo on top of the skill calculator. It checks the teams, sorts them by rank, and
 * updates each rating from the subclass's win probability and the K factor for that player's own
 * old rating. Match quality uses the same win probability.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Moserware.Skills.Numerics;

namespace Moserware.Skills.Elo
{
    /// <summary>
    /// Elo for two players: each new rating is the old one plus K times (score - expected score),
    /// where the score is 1 for a win, 0.5 for a draw and 0 for a loss.
    /// </summary>
    public abstract class TwoPlayerEloCalculator : SkillCalculator
    {
        protected readonly KFactor _KFactor;

        protected TwoPlayerEloCalculator(KFactor kFactor)
            : base(SupportedOptions.None, Range<TeamsRange>.Exactly(2), Range<PlayersRange>.Exactly(1))
        {
            _KFactor = kFactor;
        }

        public override IDictionary<TPlayer, Rating> CalculateNewRatings<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams, params int[] teamRanks)
        {
            ValidateTeamCountAndPlayersCountPerTeam(teams);
            // After sorting, the first team gets Win and the second gets Lose; with equal ranks
            // both get Draw.
            RankSorter.Sort(ref teams, ref teamRanks);

            var result = new Dictionary<TPlayer, Rating>();
            bool isDraw = (teamRanks[0] == teamRanks[1]);

            // First() takes the sole player of each team; in a draw, the names winner and loser
            // only mark the order.
            var players = teams.Select(team => team.First()).ToList();
            double winnerRating = players[0].Value.Mean;
            double loserRating = players[1].Value.Mean;

            result[players[0].Key] = CalculateNewRating(gameInfo, winnerRating, loserRating, isDraw ? PairwiseComparison.Draw : PairwiseComparison.Win);
            // The arguments are swapped so each player is scored against the other. Both results
            // use the old ratings, so the order of these two calls does not matter.
            result[players[1].Key] = CalculateNewRating(gameInfo, loserRating, winnerRating, isDraw ? PairwiseComparison.Draw : PairwiseComparison.Lose);

            return result;
        }

        protected virtual EloRating CalculateNewRating(GameInfo gameInfo, double selfRating, double opponentRating, PairwiseComparison selfToOpponentComparison)
        {
            double expectedProbability = GetPlayerWinProbability(gameInfo, selfRating, opponentRating);
            double actualScore = GetScoreFromComparison(selfToOpponentComparison);
            double k = _KFactor.GetValueForRating(selfRating);
            // Worked example: with an expected probability of 0.64, a win and a K of 32, the new
            // rating is self + 32 × 0.36 = self + 11.52.
            return new EloRating(selfRating + k * (actualScore - expectedProbability));
        }

        private static double GetScoreFromComparison(PairwiseComparison comparison)
        {
            switch (comparison)
            {
                case PairwiseComparison.Win:
                    return 1;
                case PairwiseComparison.Draw:
                    return 0.5;
                // Lose, and any other comparison value, scores 0.
                default:
                    return 0;
            }
        }

        protected abstract double GetPlayerWinProbability(GameInfo gameInfo, double playerRating, double opponentRating);

        /// <summary>
        /// Twice the weaker player's chance to win: 1.0 for equal ratings, towards 0 as one side
        /// becomes sure to win.
        /// </summary>
        public override double CalculateMatchQuality<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams)
        {
            ValidateTeamCountAndPlayersCountPerTeam(teams);

            double player1Rating = teams.First().Values.First().Mean;
            double player2Rating = teams.Last().Values.First().Mean;

            double winProbability = GetPlayerWinProbability(gameInfo, player1Rating, player2Rating);
            // For example, a win probability of 0.7 gives 2 × 0.3 = 0.6, and 0.5 gives 1.
            return 2 * Math.Min(winProbability, 1 - winProbability);
        }
    }
}
