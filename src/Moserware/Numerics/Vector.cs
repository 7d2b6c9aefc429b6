/*
 * Makes a one-column matrix with one row for each value in the list.
 */
using System.Collections.Generic;

namespace Moserware.Numerics
{
    class Vector : Matrix
    {
        public Vector(IList<double> vectorValues)
            : base(vectorValues.Count, 1, new[] { vectorValues })
        {
        }
    }
}
