/*
 * Range subtype for player counts; the base builds instances through Create, and the public
 * constructor sets both bounds to int.MinValue.
 */
using Moserware.Skills.Numerics;


namespace Moserware.Skills
{
    public class PlayersRange : Range<PlayersRange>
    {
        public PlayersRange() : base(int.MinValue, int.MinValue) {}

        private PlayersRange(int min, int max)
            : base(min, max)
        {
        }

        protected override PlayersRange Create(int min, int max)
        {
            return new PlayersRange(min, max);
        }
    }
}
