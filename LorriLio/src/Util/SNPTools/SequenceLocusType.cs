/*
 * Three sequence locus kinds: a base, a simple indel or a complex indel.
 */
using ZALTERO.Collections;

namespace LorriLio.Util.SNPTools
{
	public enum SequenceLocusType
	{
		Base,
		SimpleIndel,
		ComplexIndel
	}
}
