// Stand-in for Tao.OpenGl (Gl): a renderer, so drawing calls do nothing. The fixed-function matrix calls keep
// the modelview and projection matrices and their stacks, and the viewport, so that the game can read them back
// (glGetDoublev, glGetIntegerv) and project between the screen and the world (Glu.gluProject / gluUnProject).
using System;
using System.Collections.Generic;

namespace Tao.OpenGl
{
    public static class Gl
    {
        public const int GL_FALSE = 0;
        public const int GL_TRUE = 1;
        public const int GL_LINES = 0x0001;
        public const int GL_QUADS = 0x0007;
        public const int GL_CURRENT_BIT = 0x00000001;
        public const int GL_VIEWPORT_BIT = 0x00000800;
        public const int GL_TRANSFORM_BIT = 0x00001000;
        public const int GL_ENABLE_BIT = 0x00002000;
        public const int GL_COLOR_BUFFER_BIT = 0x00004000;
        public const int GL_TEXTURE_BIT = 0x00040000;
        public const int GL_DEPTH_BUFFER_BIT = 0x00000100;
        public const int GL_SRC_ALPHA = 0x0302;
        public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const int GL_DEPTH_TEST = 0x0B71;
        public const int GL_VIEWPORT = 0x0BA2;
        public const int GL_MODELVIEW_MATRIX = 0x0BA6;
        public const int GL_PROJECTION_MATRIX = 0x0BA7;
        public const int GL_ALPHA_TEST = 0x0BC0;
        public const int GL_BLEND = 0x0BE2;
        public const int GL_TEXTURE_2D = 0x0DE1;
        public const int GL_MODELVIEW = 0x1700;
        public const int GL_PROJECTION = 0x1701;

        static readonly Dictionary<int, Stack<double[]>> stacks = new Dictionary<int, Stack<double[]>>
        {
            { GL_MODELVIEW, NewStack() },
            { GL_PROJECTION, NewStack() },
        };
        static int matrixMode = GL_MODELVIEW;
        static readonly int[] viewport = new int[4];

        static Stack<double[]> NewStack()
        {
            Stack<double[]> stack = new Stack<double[]>();
            stack.Push(Identity());
            return stack;
        }

        internal static double[] Identity()
        {
            return new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        }

        /// <summary>a * b, both column-major 4x4 as OpenGL keeps them.</summary>
        internal static double[] Multiply(double[] a, double[] b)
        {
            double[] r = new double[16];
            for (int col = 0; col < 4; col++)
                for (int row = 0; row < 4; row++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                        sum += a[k * 4 + row] * b[col * 4 + k];
                    r[col * 4 + row] = sum;
                }
            return r;
        }

        static Stack<double[]> Current { get { return stacks[matrixMode]; } }

        /// <summary>Multiplies the current matrix by m, as glMultMatrix does.</summary>
        internal static void MultMatrix(double[] m)
        {
            double[] top = Current.Pop();
            Current.Push(Multiply(top, m));
        }

        /// <summary>
        /// Any value is stored: a mode other than GL_MODELVIEW or GL_PROJECTION makes the next
        /// matrix call throw KeyNotFoundException, where OpenGL rejects the mode with
        /// GL_INVALID_ENUM and keeps the old one.
        /// </summary>
        public static void glMatrixMode(int mode) { matrixMode = mode; }
        public static void glLoadIdentity() { Current.Pop(); Current.Push(Identity()); }
        public static void glPushMatrix() { Current.Push((double[])Current.Peek().Clone()); }
        public static void glPopMatrix() { if (Current.Count > 1) Current.Pop(); }

        public static void glTranslatef(float x, float y, float z)
        {
            double[] m = Identity();
            m[12] = x; m[13] = y; m[14] = z;
            MultMatrix(m);
        }

        public static void glRotatef(float angle, float x, float y, float z)
        {
            double length = Math.Sqrt(x * x + y * y + z * z);
            if (length == 0)
                return;
            double ux = x / length, uy = y / length, uz = z / length;
            double rad = angle * Math.PI / 180.0;
            double c = Math.Cos(rad), s = Math.Sin(rad), t = 1 - c;
            double[] m = Identity();
            m[0] = t * ux * ux + c; m[4] = t * ux * uy - s * uz; m[8] = t * ux * uz + s * uy;
            m[1] = t * ux * uy + s * uz; m[5] = t * uy * uy + c; m[9] = t * uy * uz - s * ux;
            m[2] = t * ux * uz - s * uy; m[6] = t * uy * uz + s * ux; m[10] = t * uz * uz + c;
            MultMatrix(m);
        }

        public static void glViewport(int x, int y, int width, int height)
        {
            viewport[0] = x; viewport[1] = y; viewport[2] = width; viewport[3] = height;
        }

        public static void glGetDoublev(int pname, double[] parameters)
        {
            // Any pname but GL_PROJECTION_MATRIX copies the modelview matrix, where OpenGL returns
            // the state that pname names.
            double[] source = pname == GL_PROJECTION_MATRIX ? stacks[GL_PROJECTION].Peek() : stacks[GL_MODELVIEW].Peek();
            Array.Copy(source, parameters, 16);
        }

        public static void glGetIntegerv(int pname, int[] parameters)
        {
            if (pname == GL_VIEWPORT)
                Array.Copy(viewport, parameters, 4);
        }

        // State and drawing calls: nothing is drawn.
        public static void glEnable(int cap) { }
        public static void glDisable(int cap) { }
        public static void glDepthMask(int flag) { }
        public static void glBlendFunc(int sfactor, int dfactor) { }
        public static void glClear(int mask) { }
        /// <summary>
        /// Nothing is saved, so glPopAttrib after a GL_VIEWPORT_BIT or GL_TRANSFORM_BIT push
        /// doesn't restore the viewport or the matrix mode, as OpenGL does.
        /// </summary>
        public static void glPushAttrib(int mask) { }
        public static void glPopAttrib() { }
        public static void glBegin(int mode) { }
        public static void glEnd() { }
        public static void glLineWidth(float width) { }
        public static void glColor3f(float red, float green, float blue) { }
        public static void glColor4f(float red, float green, float blue, float alpha) { }
        public static void glTexCoord2f(float s, float t) { }
        public static void glVertex3f(float x, float y, float z) { }
    }
}
