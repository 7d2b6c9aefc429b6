/*
 * A dense matrix of doubles stored as jagged rows, with product, scalar product, sum and
 * transpose. The inverse and the determinant both come from one Gauss-Jordan pass. Every operator
 * builds a new matrix and leaves its operands unchanged. Operand sizes must match, which is not
 * checked: + needs equal shapes, and * needs left.Columns to equal right.Rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Moserware.Numerics
{
    /// <summary>
    /// A matrix kept as an array of rows.
    /// </summary>
    class Matrix
    {
        /// <summary>
        /// Row r is _MatrixRowValues[r]. The protected no-argument constructor leaves this array
        /// and the sizes unset for derived types to fill.
        /// </summary>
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

            // Each row is a separate array, and new doubles start at zero.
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
                    // columnValues[c][r] is row r of column c, so columns {1,2} and {3,4} give
                    // rows [1,3] and [2,4].
                    _MatrixRowValues[r][c] = columnValues[c][r];
                }
            }
        }

        public int Rows { get; protected set; }

        public int Columns { get; protected set; }

        public double this[int row, int column]
        {
            get { return _MatrixRowValues[row][column]; }
        }

        public Matrix Transpose
        {
            get
            {
                var result = new Matrix(Columns, Rows);
                for (int r = 0; r < Rows; r++)
                {
                    for (int c = 0; c < Columns; c++)
                    {
                        result._MatrixRowValues[c][r] = _MatrixRowValues[r][c];
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Reading Determinant runs a full inversion and discards the inverse, and Inverse discards
        /// the determinant, so each read costs a whole elimination.
        /// </summary>
        public double Determinant
        {
            get
            {
                double determinant;
                Invert(out determinant);
                return determinant;
            }
        }

        public Matrix Inverse
        {
            get
            {
                double determinant;
                // Null when the matrix is singular.
                return Invert(out determinant);
            }
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            var result = new Matrix(left.Rows, right.Columns);
            for (int r = 0; r < left.Rows; r++)
            {
                for (int c = 0; c < right.Columns; c++)
                {
                    // Each entry is the dot product of row r of left and column c of right, summed
                    // into the zeros of the new matrix.
                    for (int k = 0; k < left.Columns; k++)
                    {
                        result._MatrixRowValues[r][c] += left._MatrixRowValues[r][k] * right._MatrixRowValues[k][c];
                    }
                }
            }
            return result;
        }

        public static Matrix operator *(double scalar, Matrix matrix)
        {
            var result = new Matrix(matrix.Rows, matrix.Columns);
            for (int r = 0; r < matrix.Rows; r++)
            {
                for (int c = 0; c < matrix.Columns; c++)
                {
                    result._MatrixRowValues[r][c] = scalar * matrix._MatrixRowValues[r][c];
                }
            }
            return result;
        }

        public static Matrix operator +(Matrix left, Matrix right)
        {
            var result = new Matrix(left.Rows, left.Columns);
            for (int r = 0; r < left.Rows; r++)
            {
                for (int c = 0; c < left.Columns; c++)
                {
                    result._MatrixRowValues[r][c] = left._MatrixRowValues[r][c] + right._MatrixRowValues[r][c];
                }
            }
            return result;
        }

        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting on a copy of this square matrix. The
        /// determinant is the signed product of the pivots; a singular matrix gives 0 and no inverse.
        /// </summary>
        private Matrix Invert(out double determinant)
        {
            // Rows are cloned so that elimination leaves this matrix unchanged. inverse starts as
            // the identity and receives every row operation applied to values, so it ends as the
            // inverse.
            double[][] values = _MatrixRowValues.Select(row => (double[])row.Clone()).ToArray();
            var inverse = new IdentityMatrix(Rows);
            double[][] inverseValues = inverse._MatrixRowValues;
            determinant = 1;

            for (int c = 0; c < Rows; c++)
            {
                int pivot = c;
                // Partial pivoting picks the row at or below the diagonal with the largest
                // absolute value in column c, which limits the growth of rounding error.
                for (int r = c + 1; r < Rows; r++)
                {
                    if (Math.Abs(values[r][c]) > Math.Abs(values[pivot][c]))
                    {
                        pivot = r;
                    }
                }

                // An exactly zero best pivot means no nonzero entry is left in this column, so the
                // matrix is singular; tiny nonzero pivots are not treated as zero.
                if (values[pivot][c] == 0)
                {
                    determinant = 0;
                    return null;
                }

                if (pivot != c)
                {
                    // Both arrays swap the same rows to stay in step, and each swap flips the
                    // determinant's sign.
                    double[] swap = values[c]; values[c] = values[pivot]; values[pivot] = swap;
                    swap = inverseValues[c]; inverseValues[c] = inverseValues[pivot]; inverseValues[pivot] = swap;
                    determinant = -determinant;
                }

                double pivotValue = values[c][c];
                // Dividing a row by the pivot divides the determinant by it, so multiplying the
                // pivot in restores it. For example, [[0,2],[3,4]] swaps rows (giving -1), then
                // takes pivots 3 and 2, giving -6.
                determinant *= pivotValue;
                for (int k = 0; k < Rows; k++)
                {
                    values[c][k] /= pivotValue;
                    inverseValues[c][k] /= pivotValue;
                }

                for (int r = 0; r < Rows; r++)
                {
                    // factor is read before the pivot row is subtracted. Skipping r == c keeps 1
                    // on the diagonal while every other row gets 0 in column c.
                    double factor = values[r][c];
                    if (r == c)
                    {
                        continue;
                    }
                    for (int k = 0; k < Rows; k++)
                    {
                        values[r][k] -= factor * values[c][k];
                        inverseValues[r][k] -= factor * inverseValues[c][k];
                    }
                }
            }

            return inverse;
        }
    }
}
