/*
 * Represents one hinge basis on a single predictor column, either max(0, c − x) or max(0, x − c)
 * depending on the direction flag. Transform applies it to one row vector or to a whole predictor
 * column. GetName builds a readable label, and Equals, CompareTo and GetHashCode identify a basis
 * by column index, knot and direction.
 */
using CenterSpace.NMath.Core;
namespace ZALTERO.Statistics {
    [System.Serializable]
    public class PWLBasis : Basis {
        private int index;
        private double c;
        private bool cmx;
        public PWLBasis(int index, double knot, bool cminusx) {
            this.index = index;
            this.c = knot;
            this.cmx = cminusx;
        }
        public override bool Equals(object obj) {
            PWLBasis basis = obj as PWLBasis;
            if (basis == null)
                return false;
            else if (basis.index == this.index && basis.c == this.c && basis.cmx == this.cmx)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Orders by column index, then knot, then direction (false before true); any argument that
        /// is not a PWLBasis gives -1.
        /// </summary>
        public override int CompareTo(object obj) {
            PWLBasis basis = obj as PWLBasis;
            if (basis == null)
                return -1;
            int retval = index.CompareTo(basis.index);
            if (retval != 0)
                return retval;
            retval = c.CompareTo(basis.c);
            if (retval != 0)
                return retval;
            retval = cmx.CompareTo(basis.cmx);
            return retval;
        }
        /// <summary>
        /// Hashes on index only, which stays consistent with Equals but makes bases on the same
        /// column collide.
        /// </summary>
        public override int GetHashCode() { return index.GetHashCode(); }
        /// <summary>
        /// For knot 2 with the direction flag set, the label is "(2-" plus the column name plus
        /// ")+".
        /// </summary>
        public override string GetName(IPredictor pred) {
            if (cmx)
                return "(" + c + "-" + pred.GetColumnName(index) + ")" + "+";
            else
                return "(" + pred.GetColumnName(index) + "-" + c + ")" + "+";
        }
        /// <summary>
        /// Example with knot 2 and row value 5: with the flag set, 2 − 5 = −3 is clamped to 0;
        /// otherwise the result is 3.
        /// </summary>
        public override double Transform(DoubleVector dv) {
            if (cmx) {
                double tmp = c - dv[index];
                return System.Math.Max(0, tmp);
            }
            else {
                double tmp = dv[index] - c;
                return System.Math.Max(0, tmp);
            }
        }
        /// <summary>
        /// Applies the same hinge to every row by subtracting over the whole column, then clamping
        /// each element at zero.
        /// </summary>
        public override DoubleVector Transform(IPredictor pred) {
            if (cmx) {
                DoubleVector retval = c - (DoubleVector)pred.Col(index);
                for (int i = 0; i < retval.Length; i++)
                    retval[i] = System.Math.Max(retval[i], 0);
                return retval;
            }
            else {
                DoubleVector retval = (DoubleVector)pred.Col(index) - c;
                for (int i = 0; i < retval.Length; i++)
                    retval[i] = System.Math.Max(retval[i], 0);
                return retval;
            }
        }
    }
}
