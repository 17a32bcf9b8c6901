/*
 * Mutable, ordered pair of allele codes: equality compares slot by slot, so 1:2 and 2:1 differ,
 * and text form is "first:second".
 */
namespace LorriLio
{
	/// <summary>
	/// Summary description for AllelePair.
	/// </summary>
	public struct AllelePair {
		public int First, Second;

		public AllelePair(int first, int second) {
			First = first;
			Second = second;
		}

		public bool IsHomozygous {
			get { 
				return (First == Second);
			}
		}

		public override string ToString() {
			return First + ":" + Second;
		}

		public override bool Equals(object obj) {
			AllelePair p = (AllelePair)obj;
			return (First == p.First && Second == p.Second);
		}

		public override int GetHashCode() {
			return First << (8 + Second);
		}

	}
}
