/*
 * Tests the NMath DoubleVector type's arithmetic, strided and reversed views, reductions and
 * binary serialization, each against values worked out by hand. Views share storage with their
 * parent, so several tests write through a view and then check the parent vector.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CenterSpace.NMath.Core;
using Xunit;

namespace PowerMarker.Tests.NMath
{
	/// <summary>
	/// DoubleVector's operators, views and serialization, down into the kernel loops; expected values worked out by hand.
	/// </summary>
	public class DoubleVectorTests
	{
		/// <summary>
		/// Compares element by element through ToArray, so a strided or reversed view is checked in
		/// logical order, not storage order.
		/// </summary>
		static void Same(double[] expected, DoubleVector v)
		{
			Assert.Equal(expected, v.ToArray());
		}

		[Fact]
		public void ArithmeticKeepsTheOperandOrderAndLeavesOperandsAlone()
		{
			DoubleVector v = new DoubleVector(1.0, 2, 4);
			DoubleVector w = new DoubleVector(4.0, 6, 8);
			Same(new[] { 5.0, 8, 12 }, v + w);
			Same(new[] { 3.0, 4, 4 }, w - v);
			Same(new[] { 4.0, 12, 32 }, v * w);
			// A non-commutative case: w / v gives 4/1, 6/2, 8/4. Swapped operands would give 0.25,
			// 0.333, 0.5 instead.
			Same(new[] { 4.0, 3, 2 }, w / v);
			Same(new[] { 3.0, 4, 6 }, v + 2);
			Same(new[] { 3.0, 4, 6 }, 2 + v);
			Same(new[] { -1.0, 0, 2 }, v - 2);
			Same(new[] { 1.0, 0, -2 }, 2 - v);
			Same(new[] { 2.0, 4, 8 }, 2 * v);
			Same(new[] { 0.5, 1, 2 }, v / 2);
			Same(new[] { 4.0, 2, 1 }, 4 / v);
			Same(new[] { -1.0, -2, -4 }, -v);
			Same(new[] { 1.0, 2, 4 }, v);
			Same(new[] { 4.0, 6, 8 }, w);
			Assert.Throws<MismatchedSizeException>(() => v + new DoubleVector(2));
		}

		[Fact]
		public void StridedSliceIsAWriteThroughView()
		{
			DoubleVector v = new DoubleVector(0.0, 1, 2, 3, 4, 5, 6);
			// Start 1, three elements, stride 2: this picks parent indices 1, 3 and 5.
			DoubleVector odd = v[new Slice(1, 3, 2)];
			Same(new[] { 1.0, 3, 5 }, odd);
			// A slice of the slice starts at parent offset + start*stride and multiplies the strides.
			Same(new[] { 3.0 }, odd[new Slice(1, 1, 2)]);
			Same(new[] { 1.0, 5 }, odd[new Slice(0, 2, 2)]);
			// Asks for indices 1 to 3 of a three-element view, and index 3 is past its end.
			Assert.Throws<System.IndexOutOfRangeException>(() => odd[new Slice(1, 3)]);
			odd++;
			odd[1] = 30;
			// odd++ raised indices 1, 3 and 5 to 2, 4 and 6 in v, then odd[1] overwrote index 3
			// with 30.
			Same(new[] { 0.0, 2, 2, 30, 4, 6, 6 }, v);
			// Writes odd plus 1, that is 3, 31 and 7, into indices 0, 2 and 4 of v.
			DoubleVector.Add(odd, 1.0, v[new Slice(0, 3, 2)]);
			Same(new[] { 3.0, 2, 31, 30, 7, 6, 6 }, v);
		}

		[Fact]
		public void SliceSetFromAPositionRunsToItsEndIndex()
		{
			DoubleVector v = new DoubleVector(1.0, 2, 3, 4, 5, 6);
			Slice s = new Slice(0, 1);
			// Runs from the last element back to index 3 with stride -1, covering indices 5, 4 and
			// 3.
			s.Set(Position.End, 3, -1);
			Same(new[] { 6.0, 5, 4 }, v[s]);
			s.Set(Position.Start, 2, 1);
			Same(new[] { 1.0, 2, 3 }, v[s]);
		}

		[Fact]
		public void ScalarAddMayWriteIntoItsOperand()
		{
			DoubleVector v = new DoubleVector(1.0, 2, 4);
			DoubleVector.Add(v, 1.0, v);
			Same(new[] { 2.0, 3, 5 }, v);
		}

		[Fact]
		public void ReverseIsANegativeStrideView()
		{
			DoubleVector v = new DoubleVector(1.0, 2, 3, 4, 5, 6);
			DoubleVector r = v.Reverse();
			Assert.Equal(-1, r.Stride);
			Same(new[] { 6.0, 5, 4, 3, 2, 1 }, r);
			Same(new[] { 6.0, 5, 4, 3, 2, 1 }, (DoubleVector)r.Clone());
			Same(new[] { 5.0, 3, 1, -1, -3, -5 }, r - v);
			Same(new[] { 5.0, 3, 1 }, v[new Slice(0, 3, 2)].Reverse());
			Same(new[] { 6.0, 4, 2 }, r[new Slice(0, 3, 2)]);
			// 10 minus 1, 2, 3 gives 9, 8, 7, written through r's first three slots, which are v's
			// indices 5, 4 and 3.
			DoubleVector.Subtract(10.0, v[new Slice(0, 3)], r[new Slice(0, 3)]);
			Same(new[] { 1.0, 2, 3, 7, 8, 9 }, v);
			r[5] = 10;
			Assert.Equal(10, v[0]);
		}

		[Fact]
		public void DotAndSumsReadViewsElementByElement()
		{
			DoubleVector v = new DoubleVector(1.0, 2, 3, 4, 5, 6);
			DoubleVector odd = v[new Slice(0, 3, 2)];
			DoubleVector even = v[new Slice(1, 3, 2)].Reverse();
			// odd is 1, 3, 5 and even is 2, 4, 6 reversed to 6, 4, 2, so the dot product is 28.
			Assert.Equal(1 * 6 + 3 * 4 + 5 * 2, NMathFunctions.Dot(odd, even));
			Assert.Equal(9, NMathFunctions.Sum(odd));
			Assert.Equal(35, NMathFunctions.SumOfSquares(odd));
			Assert.Equal(4, NMathFunctions.Mean(even));
			Same(new[] { 6.0, 10, 12 }, NMathFunctions.CumulativeSum(even));
			Assert.Throws<MismatchedSizeException>(() => NMathFunctions.Dot(odd, v));
		}

		[Fact]
		public void SavedViewComesBackPacked()
		{
			DoubleVector r = new DoubleVector(1.0, 2, 3).Reverse();
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, r);
			stream.Position = 0;
			DoubleVector back = (DoubleVector)new BinaryFormatter().Deserialize(stream);
			Same(new[] { 3.0, 2, 1 }, back);
			// The copy comes back packed with stride 1, even though the saved vector had stride
			// -1.
			Assert.Equal(1, back.Stride);
		}
	}
}
