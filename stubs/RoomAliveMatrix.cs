/*
 * Stands in for the RoomAlive Toolkit's Matrix, as Unity2RAT uses it: rows x columns of doubles
 * kept row-major, indexed by [i] over that data or by [row, column], and transposed in place or
 * from another matrix.
 */
namespace RoomAliveToolkit
{
    public class Matrix
    {
        private int rows;
        private int columns;
        private double[] data;

        public Matrix(int rows, int columns)
        {
            this.rows = rows;
            this.columns = columns;
            data = new double[rows * columns];
        }

        public double this[int i]
        {
            get { return data[i]; }
            set { data[i] = value; }
        }

        public double this[int row, int column]
        {
            get { return data[row * columns + column]; }
            set { data[row * columns + column] = value; }
        }

        public void Transpose()
        {
            Transpose(this);
        }

        // Sets this matrix to A transposed; A may be this matrix itself.
        public void Transpose(Matrix A)
        {
            var transposed = new double[A.data.Length];
            for (int row = 0; row < A.rows; row++)
            {
                for (int column = 0; column < A.columns; column++)
                {
                    transposed[column * A.rows + row] = A[row, column];
                }
            }
            int a_rows = A.rows;
            rows = A.columns;
            columns = a_rows;
            data = transposed;
        }
    }
}
