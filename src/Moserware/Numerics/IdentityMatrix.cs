/*
 * Builds a square identity matrix of the given size by making an array of ones and passing it to
 * the diagonal-matrix constructor.
 */
namespace Moserware.Numerics
{
    class IdentityMatrix : DiagonalMatrix
    {
        public IdentityMatrix(int rows)
            : base(CreateDiagonal(rows))
        {

        }

        private static double[] CreateDiagonal(int rows)
        {
            var returnValue = new double[rows];

            for (int r = 0; r < rows; r++)
            {
                returnValue[r] = 1.0;
            }

            return returnValue;

        }
    }
}
