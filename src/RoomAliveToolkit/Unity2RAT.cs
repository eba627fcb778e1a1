/*
 * Converts Unity 4x4 matrices into RoomAliveToolkit Matrix objects, either whole or as the
 * upper-left 3x3 block, finishing each with a transpose.
 */
namespace RoomAliveToolkit {
    public class Unity2RAT {
        public static Matrix Convert(UnityEngine.Matrix4x4 uMat) {
            Matrix rMat = new Matrix(4, 4);
            // Unity's flat index runs down columns (index 1 is row 1, column 0), so this copy lays
            // out columns, which the transpose below turns into rows.
            for (int i = 0; i < 16; i++) {
                rMat[i] = uMat[i];
            }
            rMat.Transpose(rMat);// now this is correctly formatted (Row, Col)

            return rMat;
        }

        public static Matrix Convert_4x4To3x3(UnityEngine.Matrix4x4 uMat) {
            Matrix rMat = new Matrix(3, 3) { 
                [0, 0] = uMat[0, 0], [0, 1] = uMat[0, 1], [0, 2] = uMat[0, 2],
                [1, 0] = uMat[1, 0], [1, 1] = uMat[1, 1], [1, 2] = uMat[1, 2],
                [2, 0] = uMat[2, 0], [2, 1] = uMat[2, 1], [2, 2] = uMat[2, 2]};
            // Entries were already copied by row and column, so this leaves the transpose of
            // Unity's upper-left block.
            rMat.Transpose();
            return rMat;
        }
    }
}
