using System;

namespace CenterSpace.NMath.Core {
    /// <summary>
    /// The <c>IIntegrator</c> interface represents objects that can integrate
    /// a one variable function over an interval.
    /// </summary>
    public interface IIntegrator : ICloneable {
        /// <summary>
        /// The sole member of <c>IIntegrator</c> integrates a one variable function
        /// over a given interval.
        /// </summary>
        /// <param name="function">The function to integrate; object of type 
        /// <see cref="OneVariableFunction"/>.</param>
        /// <param name="a">The lower bound of integration.</param>
        /// <param name="b">The upper bound of integration.</param>
        /// <returns></returns>
        double Integrate(OneVariableFunction function, double a, double b);
    } // IIntegrator Interface
}
