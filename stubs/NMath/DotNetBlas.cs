// Stand-in for the numeric library's managed kernel (no registry serves the library): the
// element-wise loops that DoubleVector calls, written from its callers. No native code.
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
    /// <summary>
    /// Element-wise operations on n elements of data blocks. Element i of an operand (x, incx) is
    /// <c>x[i*incx]</c>, that is <c>x.Data[x.Offset + i*incx]</c>, for negative increments too.
    /// </summary>
    public static class DotNetBlas
    {
        /// <summary>y := x</summary>
        public static void copy(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy)
        {
            for (int i = 0; i < n; i++)
                y[i*incy] = x[i*incx];
        }

        /// <summary>z := x + y</summary>
        public static void Add(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy,
            DoubleDataBlock z, int incz)
        {
            for (int i = 0; i < n; i++)
                z[i*incz] = x[i*incx] + y[i*incy];
        }

        /// <summary>y := y + x (the second operand receives the sum)</summary>
        public static void Add(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy)
        {
            Add(n, x, incx, y, incy, y, incy);
        }

        /// <summary>z := x - y</summary>
        public static void Subtract(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy,
            DoubleDataBlock z, int incz)
        {
            for (int i = 0; i < n; i++)
                z[i*incz] = x[i*incx] - y[i*incy];
        }

        /// <summary>x := x - y (the first operand receives the difference)</summary>
        public static void Subtract(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy)
        {
            Subtract(n, x, incx, y, incy, x, incx);
        }

        /// <summary>z := x * y, element by element</summary>
        public static void Multiply(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy,
            DoubleDataBlock z, int incz)
        {
            for (int i = 0; i < n; i++)
                z[i*incz] = x[i*incx] * y[i*incy];
        }

        /// <summary>y := a * x</summary>
        public static void Multiply(int n, double a, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy)
        {
            for (int i = 0; i < n; i++)
                y[i*incy] = a * x[i*incx];
        }

        /// <summary>z := x / y, element by element</summary>
        public static void Divide(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy,
            DoubleDataBlock z, int incz)
        {
            for (int i = 0; i < n; i++)
                z[i*incz] = x[i*incx] / y[i*incy];
        }

        /// <summary>x := x / y (the first operand receives the quotient)</summary>
        public static void Divide(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy)
        {
            Divide(n, x, incx, y, incy, x, incx);
        }

        /// <summary>y := -x</summary>
        public static void Negate(int n, DoubleDataBlock x, int incx, DoubleDataBlock y, int incy)
        {
            Multiply(n, -1.0, x, incx, y, incy);
        }

        /// <summary>x := x + 1</summary>
        public static void Increment(int n, DoubleDataBlock x, int incx)
        {
            for (int i = 0; i < n; i++)
                x[i*incx] += 1;
        }

        /// <summary>x := x - 1</summary>
        public static void Decrement(int n, DoubleDataBlock x, int incx)
        {
            for (int i = 0; i < n; i++)
                x[i*incx] -= 1;
        }
    }

    /// <summary>
    /// Stand-in for the native kernel's loader: the kernel is managed, so there is nothing to load.
    /// </summary>
    public static class ManagedWrapper
    {
        /// <summary>Does nothing; DoubleVector's static constructor calls it.</summary>
        public static void minitialize() { }
    }
}
