namespace Moserware.Skills
{
    /// <summary>
    /// Possible outcomes of pairwise comparison of players/teams.
    /// </summary>
    public enum PairwiseComparison
    {
        /// <summary>
        /// A team wins
        /// </summary>
        Win = 1,
        /// <summary>
        /// A team draws
        /// </summary>
        Draw = 0,
        /// <summary>
        /// A team lose
        /// </summary>
        Lose = -1
    }
}
