using System;
namespace ZALTERO.Statistics.Multivariate
{    
    /// <summary>
    /// Generalization of Distance measure between two IObservations
    /// </summary>
    public interface IDistanceMeasure
    {
        /// <summary>
        /// Distance type
        /// </summary>
        string Name{get;}
        /// <summary>
        /// Gets distance between two IObservations
        /// </summary>
        /// <param name="obs1">IObservation to compare</param>
        /// <param name="obs2">IObservation to compare</param>
        /// <returns></returns>
        double GetDistance(IObservation obs1, IObservation obs2);
    }
}
