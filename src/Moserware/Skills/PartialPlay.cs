/*
 * Reads a player's share of play, giving 1.0 to any object that does not implement
 * ISupportPartialPlay.
 */
namespace Moserware.Skills
{
    internal static class PartialPlay
    {
        private const double PartialPlayPercentageMinValue = 0.0001;

        public static double GetPartialPlayPercentage(object player)
        {
            var asPartialPlay = player as ISupportPartialPlay;
            if (asPartialPlay == null) return 1.0;

            double result = asPartialPlay.PartialPlayPercentage;
            // Zero and negative values are raised to 0.0001, so the result is always positive.
            if (result < PartialPlayPercentageMinValue) result = PartialPlayPercentageMinValue;

            return result;
        }
    }
}
