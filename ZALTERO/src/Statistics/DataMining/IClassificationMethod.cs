using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataMining
{        
    /// <summary>
    /// Basic Interface for classification method
    /// </summary>
    public interface IClassification 
    {
        /// <summary>
        /// Returns the IClassifier with Input and Response Variables
        /// </summary>
        IClassifier GetClassifier(IPredictor trainingX, Factor trainingY);
    }
    /// <summary>
    /// Predicts the test input based on the training methods.
    /// </summary>
    public interface IClassifier
    {
        /// <summary>
        /// Predicts the classification of the test input based on the training methods.
        /// </summary>
        /// <param name="pred"></param>
        /// <returns></returns>
        Factor Predict(IPredictor pred);
    }
}
