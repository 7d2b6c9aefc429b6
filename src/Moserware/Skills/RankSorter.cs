using System.Collections.Generic;
using System.Linq;

namespace Moserware.Skills
{
    /// <summary>
    /// Reorders teams and their ranks together, by ascending rank, replacing both references.
    /// </summary>
    internal static class RankSorter
    {
        // The function determines if the ranks are out of order. If they aren't, then it will just return.
        // If they are, then it'll create a list of teams and ranks and sort the list by rank to get the 
        // sorted order of both enumerable's. Finally, it'll update the teams/ranks enumerables by reference.

        public static void Sort<T>(ref IEnumerable<T> teams, ref int[] teamRanks)
        {
            Guard.ArgumentNotNull(teams, "teams");
            Guard.ArgumentNotNull(teamRanks, "teamRanks");

            // First, see if the ranks are out of order
            int prevRank = 0;
            bool outOfOrder = false;
            // Ranks must never decrease. Because prevRank starts at 0, a negative rank also counts
            // as out of order. {1,2,2,3} returns at once; {2,1} gets sorted.
            foreach (int rank in teamRanks)
            {
                if (rank < prevRank)
                {
                    outOfOrder = true;
                    break;
                }
                prevRank = rank;
            }

            // Stop now if the ranks are absolutely already in order
            if (!outOfOrder)
            {
                return;
            }

            // Create a sorted list of teams and ranks. The trick is to use the ranks as the keys, 
            // so that when the list is sorted by key, we will have the sorted teams and ranks.
            var unsortedTeams = teams.ToList();
            // Teams are dictionary keys, so a repeated team keeps only its last rank. The array
            // slots it would have filled stay at their defaults.
            Dictionary<T, int> teamsAndRanks = new Dictionary<T, int>();
            for (int i = 0; i < unsortedTeams.Count; i++)
            {
                T team = unsortedTeams[i];
                int rank = teamRanks[i];

                // Add the team and rank to the list
                teamsAndRanks[team] = rank;
            }

            // Now, create variables that emulate the sorted list of
            // teams and ranks, which we can assign to the parameters
            T[] sortedTeams = new T[teamRanks.Length];
            int[] sortedTeamRanks = new int[teamRanks.Length];

            int z = 0;
            // Equal ranks follow dictionary enumeration order.
            foreach (KeyValuePair<T, int> pair in teamsAndRanks.OrderBy(pair => pair.Value))
            {
                sortedTeams[z] = pair.Key;
                sortedTeamRanks[z++] = pair.Value;
            }

            // Finally, update the variables pointed to by the references with the Values
            // from our dictionary, which will now be in the right order
            teams = sortedTeams;
            teamRanks = sortedTeamRanks;
        }
    }
}
