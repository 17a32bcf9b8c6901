using System;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// The <c>IDifferentiator</c> interface represents objects that can differentiate
    /// a one variable function.
    /// </summary>
    public interface IDifferentiator : ICloneable {

        /// <summary>
        /// The sole member of <c>IDifferentiator</c> differentiates a one variable function 
        /// at a given point.
        /// </summary>
        /// <param name="function">The function to be differentiated.</param>
        /// <param name="x">The point to differentiate.</param>
        /// <returns>The differentiated number.</returns>
        double Differentiate(OneVariableFunction function, double x);
    } // IDifferentiator Interface
}
