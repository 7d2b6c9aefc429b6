/*
 * Inclusive integer range in which Min is never above Max; the constructor throws
 * ArgumentOutOfRangeException otherwise. The static factories cannot call a subclass constructor
 * directly. Instead, each closed type T keeps one prototype built through its public parameterless
 * constructor, and the factories ask that prototype's Create override for the real instance.
 */
using System;

namespace Moserware.Skills.Numerics
{

    public abstract class Range<T> where T : Range<T>, new()
    {
        private static readonly T _Instance = Activator.CreateInstance<T>();

        private int min;
        private int max;

        protected Range(int min, int max)
        {
            if (min > max)
            {
                throw new ArgumentOutOfRangeException();
            }
            Min = min;
            Max = max;
        }

        public int Min
        {
            get { return min; }
            private set { min = value; }
        }

        public int Max
        {
            get { return max; }
            private set { max = value; }
        }

        protected abstract T Create(int min, int max);

        public static T Inclusive(int min, int max)
        {
            return _Instance.Create(min, max);
        }

        public static T Exactly(int value)
        {
            return _Instance.Create(value, value);
        }

        public static T AtLeast(int minimumValue)
        {
            // int.MaxValue acts as an open upper bound, so AtLeast(2) accepts 2 and every larger
            // int.
            return _Instance.Create(minimumValue, int.MaxValue);
        }

        public bool IsInRange(int value)
        {
            return (Min <= value) && (value <= Max);
        }
    }

}
