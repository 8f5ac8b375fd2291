// Stand-in for Tao.OpenGl (Glu): the perspective matrix and the projection between window and object
// coordinates, on the matrix state kept by the Gl stand-in.
using System;

namespace Tao.OpenGl
{
    public static class Glu
    {
        public static void gluPerspective(double fovy, double aspect, double zNear, double zFar)
        {
            // Nothing is checked: zNear equal to zFar, a zero aspect or a zero fovy puts
            // infinities or NaN into the matrix, where the common GLU returns and leaves the
            // current matrix as it was.
            double f = 1.0 / Math.Tan(fovy * Math.PI / 360.0);
            double[] m = new double[16];
            m[0] = f / aspect;
            m[5] = f;
            m[10] = (zFar + zNear) / (zNear - zFar);
            m[11] = -1;
            m[14] = 2 * zFar * zNear / (zNear - zFar);
            Gl.MultMatrix(m);
        }

        /// <summary>Object to window coordinates. Returns GL_TRUE, or GL_FALSE when the point has no projection.</summary>
        public static int gluProject(double objX, double objY, double objZ, double[] modelMatrix, double[] projectionMatrix,
            int[] viewport, out double winX, out double winY, out double winZ)
        {
            double[] v = Transform(Gl.Multiply(projectionMatrix, modelMatrix), objX, objY, objZ, 1);
            winX = winY = winZ = 0;
            if (v[3] == 0)
                return Gl.GL_FALSE;
            winX = viewport[0] + viewport[2] * (v[0] / v[3] + 1) / 2;
            winY = viewport[1] + viewport[3] * (v[1] / v[3] + 1) / 2;
            winZ = (v[2] / v[3] + 1) / 2;
            return Gl.GL_TRUE;
        }

        /// <summary>Window to object coordinates. Returns GL_TRUE, or GL_FALSE when the matrices can't be inverted.</summary>
        public static int gluUnProject(double winX, double winY, double winZ, double[] modelMatrix, double[] projectionMatrix,
            int[] viewport, out double objX, out double objY, out double objZ)
        {
            objX = objY = objZ = 0;
            double[] inverse = Invert(Gl.Multiply(projectionMatrix, modelMatrix));
            if (inverse == null)
                return Gl.GL_FALSE;
            double[] v = Transform(inverse,
                (winX - viewport[0]) / viewport[2] * 2 - 1,
                (winY - viewport[1]) / viewport[3] * 2 - 1,
                winZ * 2 - 1, 1);
            if (v[3] == 0)
                return Gl.GL_FALSE;
            objX = v[0] / v[3];
            objY = v[1] / v[3];
            objZ = v[2] / v[3];
            return Gl.GL_TRUE;
        }

        static double[] Transform(double[] m, double x, double y, double z, double w)
        {
            double[] r = new double[4];
            for (int row = 0; row < 4; row++)
                r[row] = m[row] * x + m[4 + row] * y + m[8 + row] * z + m[12 + row] * w;
            return r;
        }

        /// <summary>The inverse of a 4x4 matrix by Gauss-Jordan elimination, or null if it is singular.</summary>
        static double[] Invert(double[] m)
        {
            double[,] a = new double[4, 8];
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                    a[row, col] = m[col * 4 + row];
                a[row, 4 + row] = 1;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                        pivot = row;
                if (Math.Abs(a[pivot, col]) < 1e-12)
                    return null;
                for (int k = 0; k < 8; k++)
                {
                    double t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t;
                }
                double p = a[col, col];
                for (int k = 0; k < 8; k++)
                    a[col, k] /= p;
                for (int row = 0; row < 4; row++)
                {
                    if (row == col)
                        continue;
                    double factor = a[row, col];
                    for (int k = 0; k < 8; k++)
                        a[row, k] -= factor * a[col, k];
                }
            }
            double[] inverse = new double[16];
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    inverse[col * 4 + row] = a[row, 4 + col];
            return inverse;
        }
    }
}
