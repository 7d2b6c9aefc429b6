/*
 * Ranks a candidate checkout turn by how well its darts match three fixed preference lists, with
 * earlier entries worth more. rankTurn adds one weight for each of up to three darts, and darts
 * not in the lists add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace melrolor
{
    public class Favorites
    {
        public List<Dart> Singles = new List<Dart>();
        public List<Dart> Doubles = new List<Dart>();
        public List<Dart> Triples = new List<Dart>();

        public Favorites()
        {
            Singles.Add(new Dart(25,1));
            Singles.Add(new Dart(20,1));
            Singles.Add(new Dart(19,1));
            Singles.Add(new Dart(18,1));
            Doubles.Add(new Dart(20,2));
            Doubles.Add(new Dart(18,2));
            Doubles.Add(new Dart(16,2));
            Doubles.Add(new Dart(8,2));
            Triples.Add(new Dart(20,3));
            Triples.Add(new Dart(19,3));
            Triples.Add(new Dart(18,3));
        }

        public int rankTurn(Turn t)
        {
            return rankDart(t, 1) + rankDart(t, 2) + rankDart(t, 3);
        }

        private int rankDart(Turn t, int pos)
        {
            Dart d = t.getThrow(pos - 1);
            if (d == null) return 0;
            // Swaps in the list's own Dart with the same Number and Multiplier, so the IndexOf
            // lookups below find its position.
            d = Singles.Concat(Doubles).Concat(Triples).FirstOrDefault(f => f.Number == d.Number && f.Multiplier == d.Multiplier) ?? d;
            int rank = -1;
            switch (d.Multiplier)
            {
                case 1:
                    rank = Singles.IndexOf(d);
                    if (rank < 0) return 0;
                    return 100 * (21 - rank);
                case 2:
                    rank = Doubles.IndexOf(d);
                    if (rank < 0) return 0;
                    // A favourite double as the last dart scores 10000 per step. Even the lowest,
                    // double 8 at 180000, outweighs any turn without one, such as triple 20 then
                    // single 25 (21000 + 2100).
                    if (pos == t.ThrowCount)
                        return 10000 * (21 - Doubles.IndexOf(d));
                    else
                    return 21-Doubles.IndexOf(d);
                case 3:
                    rank = Triples.IndexOf(d);
                    if (rank < 0) return 0;
                    if ((pos == 1) && (t.ThrowCount>1))
                        return 1000 * (21 - Triples.IndexOf(d));
                    else
                        return 10*(21-Triples.IndexOf(d));
            }
            return 0;
        }
    }
}
