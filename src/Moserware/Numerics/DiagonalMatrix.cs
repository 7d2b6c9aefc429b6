/*
 * Builds a square matrix as wide as the list is long and writes each list value onto the main
 * diagonal, in list order.
 */
using System;
using System.Collections.Generic;

namespace Moserware.Numerics
{
    class DiagonalMatrix : Matrix
    {
        public DiagonalMatrix(IList<double> diagonalValues)
            : base(diagonalValues.Count, diagonalValues.Count)
        {
            for (int i = 0; i < diagonalValues.Count; i++)
            {
                _MatrixRowValues[i][i] = diagonalValues[i];
            }
        }
    }
}
