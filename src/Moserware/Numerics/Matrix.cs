using System.Collections.Generic;

namespace Moserware.Numerics
{
    /// <summary>
    /// A matrix kept as an array of rows.
    /// </summary>
    class Matrix
    {
        protected double[][] _MatrixRowValues;

        protected Matrix()
        {
        }

        /// <summary>
        /// A rows by columns matrix of zeros.
        /// </summary>
        public Matrix(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;

            _MatrixRowValues = new double[rows][];
            for (int r = 0; r < rows; r++)
            {
                _MatrixRowValues[r] = new double[columns];
            }
        }

        /// <summary>
        /// Filled from columnValues, one list of row values per column.
        /// </summary>
        public Matrix(int rows, int columns, IList<double>[] columnValues)
            : this(rows, columns)
        {
            for (int c = 0; c < columns; c++)
            {
                for (int r = 0; r < rows; r++)
                {
                    _MatrixRowValues[r][c] = columnValues[c][r];
                }
            }
        }

        public int Rows { get; protected set; }

        public int Columns { get; protected set; }
    }
}
