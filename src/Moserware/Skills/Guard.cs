/*
 * Argument checks that throw the standard exception naming the parameter: a null reference, an
 * index outside a collection, or a double outside an inclusive range.
 */
using System;

namespace Moserware.Skills
{
    internal static class Guard
    {
        public static void ArgumentNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        public static void ArgumentIsValidIndex(int index, int count, string parameterName)
        {
            // Valid indexes run from 0 to count - 1, so with count 3 the index 3 throws, and with
            // count 0 every index throws.
            if ((index < 0) || (index >= count))
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }

        public static void ArgumentInRangeInclusive(double value, double min, double max, string parameterName)
        {
            // Both ends are allowed: a value equal to min or max passes.
            if (value < min || value > max)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }
    }
}
