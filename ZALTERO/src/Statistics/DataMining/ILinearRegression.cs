using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataMining
{    
    public enum LARType
    {
        /// <summary>
        /// Lar is least angle regression; Lasso is the variant of it that produces the lasso path.
        /// </summary>
        Lar,
        Lasso
    }

    /// <summary>
    /// Basic Linear Model Interface for Linear Regression
    /// </summary>
    public interface IRegression        
    {
        /// <summary>
        /// Returns the IModel with Input and Response Variables
        /// </summary>
        IModel GetModel(IPredictor trainingX, VectorData trainingY);
    }

    /// <summary>
    /// Linear Model which can predict new variables. 
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// Name of this model
        /// </summary>
        string Name{get;}
        /// <summary>
        /// Predicts test set based on this model
        /// </summary>
        /// <param name="testX"></param>
        /// <returns></returns>
        VectorData Predict(IPredictor testX);
    }
}
