/*
 * Collects players with their ratings into teams, each held as a dictionary keyed by player.
 * Teams.Concat turns several teams into a sequence of those dictionaries.
 */
using System.Collections.Generic;
using System.Linq;

namespace Moserware.Skills
{
    /// <summary>
    /// Class representing a team player
    /// </summary>
    /// <typeparam name="TPlayer">The type of the player.</typeparam>
    public class Team<TPlayer>
    {
        Dictionary<TPlayer, Rating> _PlayerRatings =
            new Dictionary<TPlayer, Rating>();

        public Team()
        {}

        public Team(TPlayer player, Rating rating)
        {
            AddPlayer(player, rating);
        }

        public Team<TPlayer> AddPlayer(TPlayer player, Rating rating)
        {
            // Setting by key overwrites the rating of a player already on the team instead of
            // throwing. Returning this lets calls be chained.
            _PlayerRatings[player] = rating;
            return this;
        }

        public IDictionary<TPlayer, Rating> AsDictionary()
        {
            // Returns the live dictionary, not a copy, so changes made through it change the team.
            return _PlayerRatings;
        }
    }

    public class Team : Team<Player>
    {
        public Team() : base()
        {}

        public Team(Player player, Rating rating)
            : base(player, rating)
        {}
    }

    public static class Teams
    {
        public static IEnumerable<IDictionary<TPlayer, Rating>> Concat<TPlayer>(
            params Team<TPlayer>[] teams)
        {
            // Select is lazy, so each dictionary is read only when the sequence is enumerated.
            return teams.Select(t => t.AsDictionary());
        }
    }
}
