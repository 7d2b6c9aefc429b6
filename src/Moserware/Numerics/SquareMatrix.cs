/*
 * Fills a square matrix row by row from a flat list of values, creating a fresh array for each
 * row.
 */
using System;

namespace Moserware.Numerics
{
    class SquareMatrix : Matrix
    {
        public SquareMatrix(params double[] allValues)
        {
            // The side is the truncated square root of the count: 9 values give 3 rows, and 10
            // values also give 3, leaving the tenth value unread.
            Rows = (int)Math.Sqrt(allValues.Length);
            Columns = Rows;

            int currentItem = 0;

            _MatrixRowValues = new double[Rows][];

            for (int r = 0; r < Rows; r++)
            {
                var rowValues = new double[Columns];
                _MatrixRowValues[r] = rowValues;
                for (int c = 0; c < Columns; c++)
                {
                    rowValues[c] = allValues[currentItem++];
                }
            }
        }
    }
}
