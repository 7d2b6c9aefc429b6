/*
 * Two standalone utilities. Timing is a static clock: Init must run before NowTicks is read, and
 * NowTicks adds a Stopwatch reading, rescaled to DateTime ticks, onto a start timestamp that
 * AdjustRate and JumpTime can alter. HashSet is a chained hash table of references whose bucket
 * count is fixed at construction and reset to 256 by Clear. Add and Member both mask the hash to
 * pick a bucket and match entries by stored hash plus reference identity. The enumerator walks the
 * buckets in index order and follows each chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;



namespace Highscores2
{
    public class Timing {
        private static System.Diagnostics.Stopwatch timer;
        private static long baseTicks;
        private static double tickScale;

        public static void Init() {
            baseTicks = DateTime.Now.Ticks;
            timer = System.Diagnostics.Stopwatch.StartNew();
            // Converts Stopwatch ticks to 100-nanosecond DateTime ticks; with a 10 MHz Stopwatch
            // frequency the scale is 1.0.
            tickScale = 10000000.0 / System.Diagnostics.Stopwatch.Frequency;
        }

        public static long NowTicks {
            get {
                return baseTicks + (long)(timer.ElapsedTicks * tickScale);
            }
        }

        public static void AdjustRate(double mul) {
            // The scale multiplies the whole elapsed count, so changing it also moves the reported
            // time for ticks that have already elapsed.
            tickScale *= mul;
        }

        public static void JumpTime(long ticks) {
            baseTicks += ticks;
        }
    }
    public class HashSet<T> : IEnumerable<T>
        where T : class {
        private Link[] hashArray;

        public HashSet() : this(256) { }

        public HashSet(int cap) { 
            // cap & cap - 1 parses as cap & (cap - 1), which is zero only for powers of two: 256 &
            // 255 = 0 passes, while 96 & 95 = 64 throws.
            if (cap <= 0 || ((cap & cap - 1) != 0))
                throw new ArgumentException("Capacity must be a power of two");
            hashArray = new Link[cap];
        }

        public void Clear() {
            hashArray = new Link[256];
        }

        public bool Member(T t) {
            int h = t.GetHashCode();
            // The power-of-two mask keeps even negative hashes in range: h = -1 with 256 buckets
            // gives slot 255.
            int k = h & (hashArray.Length-1);
            Link l = hashArray[k];
            while (l != null) {
                if (l.hash == h && l.t == t)
                    return true;
                l = l.next;
            }
            return false;
        }

        public bool Add(T t) {
            int h = t.GetHashCode();
            int k = h & (hashArray.Length-1);
            return MaybeInsert(ref hashArray[k], h, t);
        }

        class Link {
            internal int hash;
            internal T t;
            internal Link next;
        }

        static private bool MaybeInsert(ref Link l, int hc, T t) {
            if (l == null) {
                l = new Link();
                l.hash = hc;
                l.t = t;
                return true;
            }
            if (l.hash == hc && l.t == t)
                return false;
            return MaybeInsert(ref l.next, hc, t);
        }

        public IEnumerator<T> GetEnumerator() {
            return new ValueEnumerator(hashArray);
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator() {
            return new ValueEnumerator(hashArray);
        }

        private struct ValueEnumerator : IEnumerator<T>
        {
            readonly Link[] ar;
            int n;
            Link l;

            internal ValueEnumerator(Link[] a)
            {
                ar = a;
                n = 0;
                l = null;
            }
            public T Current
            {
                get
                {
                    return l.t;
                }
            }
            public void Dispose()
            {
            }
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return l.t;
                }
            }
            public bool MoveNext()
            {
                if (l != null)
                    l = l.next;
                while (l == null && n < ar.Length)
                {
                    l = ar[n];
                    ++n;
                }
                return (l != null);
            }
            public void Reset()
            {
                l = null;
                n = 0;
            }
        }


    }
}
