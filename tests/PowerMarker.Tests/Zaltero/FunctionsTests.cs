using System;
using System.IO;
using System.Threading;
using ZALTERO;
using Xunit;

namespace PowerMarker.Tests.Zaltero
{
	public class FunctionsTests
	{
		[Fact]
		public void RankGivesTiedValuesTheirMeanRankAndSumsTheTies()
		{
			double ties;
			// The three 3s share ranks 4 to 6, so each gets 5. The two 1s share ranks 1 and 2, so
			// each gets 1.5.
			double[] rank = Functions.Rank(new double[] { 3, 1, 3, 2, 3, 1 }, out ties);
			Assert.Equal(new double[] { 5, 1.5, 5, 3, 5, 1.5 }, rank);
			// Each tie group of size t adds t³−t: 27−3 for the 3s and 8−2 for the 1s.
			Assert.Equal((27 - 3) + (8 - 2), ties);
		}

		[Fact]
		public void KthFindsTheKthSmallestAndPutsTheSmallerOnesFirst()
		{
			double[] a = { 9, 4, 7, 1, 8, 2, 6 };
			// k counts from 1: sorted, the values are 1, 2, 4, 6, and so on. Kth also rearranges a
			// so the three smaller values come first.
			Assert.Equal(6, Functions.Kth(a, 4));
			Assert.Equal(new double[] { 1, 2, 4 }, Functions.Unique(Functions.SubArray(a, new ZALTERO.Collections.Subset(3))));
		}

		[Fact]
		public void UniqueSortsTheDistinctValues()
		{
			Assert.Equal(new[] { "a", "b", "c" }, Functions.Unique(new[] { "c", "a", "b", "a" }));
			Assert.False(Functions.IsUnique(new[] { 2, 1, 2 }));
		}

		[Fact]
		public void OrderKeepsTiesInPlaceAndSortReturnsTheOrder()
		{
			// Order is stable: the 1s keep positions 1 and 3, then the 2s keep 0 and 2.
			Assert.Equal(new[] { 1, 3, 0, 2 }, Functions.Order(new double[] { 2, 1, 2, 1 }));
			double[] a = { 0.5, -1, 3 };
			// Sort reorders a in place and returns the original indices.
			Assert.Equal(new[] { 1, 0, 2 }, Functions.Sort(a));
			Assert.Equal(new double[] { -1, 0.5, 3 }, a);
		}

		[Fact]
		public void OpenHandsTheLinkToTheDesktopsOpener()
		{
			// A stand-in xdg-open on the PATH writes down what it is given.
			string dir = ProjectTests.TempDir(), got = Path.Combine(dir, "got");
			// The script writes to a .tmp file and renames it, so the polling loop never reads a
			// half-written file.
			File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + got + ".tmp && mv " + got + ".tmp " + got + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// The folder is placed first so that its xdg-open is found before any other. PATH is
			// process-wide, so the finally block puts it back.
			Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
			try
			{
				Functions.Open("http://localhost/doc page.html");
				// The opener runs in another process, so the test waits up to 100×100 ms for it.
				for (int i = 0; i < 100 && !File.Exists(got); i++)
					Thread.Sleep(100);
				// The space must not split the link into two arguments.
				Assert.Equal("http://localhost/doc page.html", File.ReadAllText(got).TrimEnd());
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
		}

		[Fact]
		public void IndicesOfFindsEachFirstPositionOrMinusOne()
		{
			// "x" gives its first index even though it repeats. "w" is absent, so it gives -1.
			Assert.Equal(new[] { 2, 0, -1 }, Functions.IndicesOf(new[] { "x", "y", "z", "x" }, new[] { "z", "x", "w" }));
		}
	}
}
