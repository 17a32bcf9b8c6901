using System;

namespace ZALTERO.Statistics.Multivariate
{    
    /// <summary>
    /// Generalization of observation
    /// </summary>
    public interface IObservation
    {
        /// <summary>
        /// Gets the dimension of this observation
        /// </summary>
        int Dimension{get;}

        /// <summary>
        /// Gets or sets the index of this observation
        /// <remarks>This is indicate ordering.</remarks>
        /// </summary>
        int Index{get;set;}

        /// <summary>
        /// Gets or sets the value of this observation at index
        /// </summary>
        object this[int index]{get;set;}

        /// <summary>
        /// Gets distance from this obs to another observation obs
        /// </summary>
        /// <param name="obs">IObservation to compare</param>
        double GetDistance(IObservation obs);
    }

}
