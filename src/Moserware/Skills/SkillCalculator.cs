using System;
using System.Collections.Generic;

namespace Moserware.Skills
{
    /// <summary>
    /// Base for the rating calculators: what they support and how many teams and players they take.
    /// </summary>
    public abstract class SkillCalculator
    {
        [Flags]
        public enum SupportedOptions
        {
            None = 0x00,
            PartialPlay = 0x01,
            PartialUpdate = 0x02
        }

        private readonly SupportedOptions _SupportedOptions;
        private readonly TeamsRange _TotalTeamsAllowed;
        private readonly PlayersRange _PlayersPerTeamAllowed;

        protected SkillCalculator(SupportedOptions supportedOptions, TeamsRange totalTeamsAllowed, PlayersRange playersPerTeamAllowed)
        {
            _SupportedOptions = supportedOptions;
            _TotalTeamsAllowed = totalTeamsAllowed;
            _PlayersPerTeamAllowed = playersPerTeamAllowed;
        }

        /// <summary>
        /// New ratings for every player; a lower rank is a better place and equal ranks are a draw.
        /// </summary>
        public abstract IDictionary<TPlayer, Rating> CalculateNewRatings<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams, params int[] teamRanks);

        /// <summary>
        /// From 0.0 (one side is sure to win) to 1.0 (evenly matched).
        /// </summary>
        public abstract double CalculateMatchQuality<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams);

        protected void ValidateTeamCountAndPlayersCountPerTeam<TPlayer>(IEnumerable<IDictionary<TPlayer, Rating>> teams)
        {
            int countOfTeams = 0;
            foreach (var currentTeam in teams)
            {
                if (!_PlayersPerTeamAllowed.IsInRange(currentTeam.Count))
                {
                    throw new ArgumentException("Player count is not in range", "teams");
                }
                countOfTeams++;
            }

            if (!_TotalTeamsAllowed.IsInRange(countOfTeams))
            {
                throw new ArgumentException("Team count is not in range", "teams");
            }
        }

        protected static double Square(double x)
        {
            return x * x;
        }
    }
}
