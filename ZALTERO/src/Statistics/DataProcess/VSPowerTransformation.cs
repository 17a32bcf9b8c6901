/*
 * Specializes VSTransformation so that GetFO returns a new FO.BoxCox for the given alpha, and the
 * rest of the behavior is inherited.
 */
namespace ZALTERO.Statistics.DataProcess {
  public class VSPowerTransformation: VSTransformation {
    public VSPowerTransformation(MatrixData md, ISampleVariance sv): base(md, sv) { }
    protected override FO.DoubleUnary GetFO(double alpha)=> new FO.BoxCox(alpha);
  }
}
