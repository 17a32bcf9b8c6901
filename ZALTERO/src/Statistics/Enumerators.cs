using System;
using System.Collections;

namespace ZALTERO.Statistics {
    public partial class Enumerators {
        public Enumerators() { }
        #region NPermutation
        /// <summary>A permutation of n distinct objects takes them in some defined order and
        /// rearranges them. Mathematicians regard this as a bijection from 
        /// {1, 2, ... n}to {1, 2, ... n}. </summary>
        public partial class NPermutation : IEnumerable {
            private int n;

            /// <summary>Constructor takes a positive integer n as Permutation( n ).</summary>
            public NPermutation(int n) { this.n = n; }

            /// <summary>Gets the total number of elements this Permutation enumerates through:
            /// n! (n factorial) = n * n-1 * n-2 * ... * 3 * 2 * 1.</summary>
            public long Count {
                get {
                    // Starts at 1, so n of zero or below gives a count of 1; the long result
                    // overflows past n = 20 (21! exceeds long.MaxValue).
                    long ret = 1;
                    for (int i = 1; i <= n; ++i)
                        ret *= i;
                    return ret;
                }
            }

            /// <summary>Declared in IEnumerable, returns new instance of PermutationEnumerator (defined below).</summary>
            public IEnumerator GetEnumerator() { return new PermutationEnumerator(this); }

            /// <summary>Class that enumerates the permutations. This class knows how to begin, continue, and when to end.
            /// Current produces the permutation index starting with zero.</summary>
            private partial class PermutationEnumerator : IEnumerator {
                /// <summary>
                /// One-based: slot 0 is unused and slots 1..n hold the values 1..n, so the array is
                /// n + 1 long.
                /// </summary>
                private int[] permIndex;
                private int[] d;
                private int[] indexStartWithZero;
                private bool isEvenPermutation;
                private bool justStarted;
                private bool justFinished;

                private NPermutation myPerm;

                /// <summary>Constructor takes a NPermutation class.</summary>
                public PermutationEnumerator(NPermutation np) {
                    myPerm = np;
                    isEvenPermutation = true;
                    justStarted = true;
                    justFinished = false;
                    permIndex = new int[myPerm.n + 1];
                    indexStartWithZero = new int[myPerm.n];
                    d = new int[myPerm.n];
                    // Starts from the identity order with every d entry zero, the state Reset also
                    // restores.
                    for (int i = 1; i < myPerm.n + 1; ++i) {
                        permIndex[i] = i;
                        d[i - 1] = 0;
                    }
                }

                /// <summary>Declared in IEnumerator, resets the enumerator.</summary>
                public void Reset() {
                    for (int i = 1; i <= myPerm.n; ++i) {
                        permIndex[i] = i;
                        d[i - 1] = 0;
                    }
                    justStarted = true;
                    justFinished = false;
                }

                /// <summary>Returns the array of numbers having both rows and columns start with zero.</summary>
                public object Current {
                    get {
                        // Shifts the one-based values down by one, so for n = 3 the stored order
                        // 2,3,1 comes out as 1,2,0.
                        for (int i = 0; i < myPerm.n; ++i)
                            indexStartWithZero[i] = permIndex[i + 1] - 1;
                        // Returns the same buffer on every read, so a caller that stores a
                        // permutation must copy it first.
                        return indexStartWithZero;
                    }
                }

                /// <summary>A private function that switch the elements i and j in perIndex.</summary>
                /// <param name="i">Index for one of the elements.</param>
                /// <param name="j">Index for one of the elements.</param>
                internal void Swap(int i, int j) {
                    int temp = permIndex[i];
                    permIndex[i] = permIndex[j];
                    permIndex[j] = temp;
                }
            }   //PermutationEnumerator
        }   //NPermutation
        #endregion

        #region NSubset
        /// <summary>A subset of a collection of n objects. The size of this subset may vary from zero,
        /// the empty subset, to n, the subset of all n objects</summary>
        public class NSubset : IEnumerable {
            private int n;

            /// <summary>Constructor takes a positive integer n as NSubset( n ).</summary>
            public NSubset(int n) { this.n = n; }

            /// <summary>Declared in IEnumerable, returns a new instance of Enum (defined below).</summary>
            public IEnumerator GetEnumerator() { return new Enum(this); }

            private class Enum : IEnumerator {
                private int[] grayCode;
                private NSubset myNSubSet;
                private int[] translatedIndex = null;
                private int k;
                private int sum;

                /// <summary>Constructor takes a NSubset class.</summary>
                public Enum(NSubset nss) {
                    myNSubSet = nss;
                    k = 0;
                    sum = 0;
                    // Index 0 stays 0 and bits 1..n mark members, so the array is n + 1 long.
                    grayCode = new int[myNSubSet.n + 1];
                    for (int i = 0; i < myNSubSet.n + 1; ++i)
                        grayCode[i] = 0;
                }

                /// <summary>Declared in IEnumerable, moves enumerator to the next position,
                /// and returns false if until there are no more values.</summary>
                public bool MoveNext() {
                    // Gray-code step: with k even, bit 1 flips; with k odd, the bit just above the
                    // lowest set bit flips, so each step adds or removes one item.
                    int i = 1;
                    if (k % 2 != 0) {
                        while (grayCode[i - 1] == 0) ++i;
                    }
                    // Only an odd k can push i past n: the scan stops at the first set bit, and
                    // when that bit is n no higher bit is left, which ends the walk.
                    if (i > myNSubSet.n)
                        return false;
                    else {
                        // A bit going from 0 to 1 gives temp 1, and sum goes up by one; a bit
                        // going from 1 to 0 lowers sum by one.
                        int temp = 1 - grayCode[i];
                        grayCode[i] = 1 - grayCode[i];
                        // k gains 1 when a bit turns on and loses 1 when it turns off, so k counts
                        // the set bits and its parity picks the next rule.
                        k += 2 * grayCode[i] - 1;
                        sum += temp == 0 ? -1 : 1;
                        return true;
                    }
                }

                /// <summary>Declared in IEnumerable, resets the enumerator to the beginning.</summary>
                public void Reset() {
                    for (int i = 0; i <= myNSubSet.n; ++i)
                        grayCode[i] = 0;
                    k = 0;
                    sum = 0;
                }

                /// <summary>Declared in IEnumerable, returns the current element of the enumeration.</summary>
                public object Current {
                    get {
                        // sum equals the number of set bits, so the new array has exactly one slot
                        // per member; the empty subset is never shown, since MoveNext flips a bit
                        // first.
                        translatedIndex = new int[sum];
                        int j = 0;
                        for (int i = 1; i <= myNSubSet.n; ++i) {
                            if (grayCode[i] == 0)
                                continue;
                            translatedIndex[j] = i - 1;
                            ++j;
                        }
                        return translatedIndex;
                    }
                }
            }
        }   //NSubset
        #endregion
        #region NKSubset
        /// <summary> An NKSubset is a subset of {1, 2, ... n} having k elements. Thus it is
        /// a set of k distinct integers between 1 and n, two subsets being equal if they
        /// have the same elements. The two sets must have the same n, but may have different k.</summary>
        public class NKSubset : IEnumerable {
            private int k, n;

            /// <summary>Constructor takes two positive integers n and k as NKSubset( n, k ).</summary>
            public NKSubset(int n, int k) {
                this.n = n;
                this.k = k;
            }

            /// <summary>Declared in IEnumerable, returns a new instance of Enum (defined below)</summary>
            public IEnumerator GetEnumerator() { return new Enum(this); }

            /// <summary>Gets the number of total elements this object enumerates through</summary>
            public int Count { get { return (int)Math.Round(Math.Exp(LogCount)); } }
            /// <summary>
            /// log n! - log k! - log (n-k)!, the log of n choose k; Count rounds its exponent, so
            /// for n = 5, k = 2 the result is 10.
            /// </summary>
            public double LogCount { get { return NStat.LogFactorial(n) - NStat.LogFactorial(k) - NStat.LogFactorial(n - k); } }

            private class Enum : IEnumerator {
                private int[] subset;
                private int[] subsetStartWithZero;
                private NKSubset myNKSubset;
                private int m;
                private int h;
                private bool justFinished;

                /// <summary>Constructor takes a NKSubset class</summary>
                public Enum(NKSubset nks) {
                    myNKSubset = nks;
                    m = 0;
                    // h is how many trailing places the next step rewrites, and m is the value
                    // they count up from; starting from 0 and k gives 1..k first.
                    h = myNKSubset.k;
                    justFinished = false;
                    subset = new int[myNKSubset.k + 1];
                    subsetStartWithZero = new int[myNKSubset.k];
                    for (int j = 1; j <= myNKSubset.k; ++j)
                        subset[j] = j;
                }

                /// <summary>Declared in IEnumerable, moves enumerator to the next position,
                /// and returns false if until there are no more values.</summary>
                public bool MoveNext() {
                    if (justFinished)
                        return false;
                    else {
                        // Places m+1..m+h in the last h slots, so the first call with m = 0, h = k
                        // yields 1,2,...,k.
                        for (int j = 1; j <= h; ++j)
                            subset[myNKSubset.k + j - h] = m + j;
                        // The last subset is the one starting at n-k+1, such as 3,4,5 for n = 5, k
                        // = 3; it is still returned, and the flag ends the next call.
                        if (subset[1] == myNKSubset.n - myNKSubset.k + 1) {
                            justFinished = true;
                            return true;
                        }
                        else {
                            // While m stays below n-h, only the last slot advances (h becomes 1);
                            // otherwise h grows by one to reach further left.
                            if (m < myNKSubset.n - h) h = 0;
                            ++h;
                            // m becomes the value in the leftmost slot that the next call
                            // rewrites.
                            m = subset[myNKSubset.k + 1 - h];
                            return true;
                        }
                    }
                }

                /// <summary>Declared in IEnumerable, resets the enumerator to the beginning.</summary>
                public void Reset() {
                    for (int j = 1; j <= myNKSubset.k; ++j)
                        subset[j] = j;
                    m = 0;
                    h = myNKSubset.k;
                    justFinished = false;
                }

                /// <summary>Declared in IEnumerable, returns the current element of the enumeration.</summary>
                public object Current {
                    get {
                        for (int j = 0; j < myNKSubset.k; ++j)
                            subsetStartWithZero[j] = subset[j + 1] - 1;
                        return subsetStartWithZero;
                    }
                }
            }   //Enum
        }   //NKSubset
        #endregion
        #region BinaryCombination
        /// <summary>A binary combination is a unique arragngement of zeros and ones.</summary>
        public class BinaryCombination {
            private int n;

            /// <summary>Constructor takes a positive integer n as BinaryCombination( n ).</summary>
            public BinaryCombination(int n) { this.n = n; }

            /// <summary>Returns a new instance of Enum (defined below)</summary>
            public IEnumerator GetEnumerator() { return new Enum(n); }

            private class Enum : IEnumerator {
                private int zeroNumber;
                private int[] iArray;
                private bool jobFinished;
                /// <summary>Constructor takes an integer, n</summary>
                /// <param name="n">Integer that defines the dimenion of the enumeration</param>
                public Enum(int n) { iArray = new int[n]; zeroNumber = n; }

                /// <summary>Deffined in IEnumurator declared by BinaryCombination(),sets the enumeration to the start.</summary>
                public void Reset() {
                    zeroNumber = iArray.Length;
                    for (int i = 0; i < iArray.Length; ++i)
                        iArray[i] = 0;
                    jobFinished = false;
                }

                /// <summary>Deffined in IEnumurator declared by BinaryCombination(),returns false if total number of needed combinations
                /// are reached, moves enumerator to the next position, returns false if current value is zero.</summary>
                public bool MoveNext() {
                    if (jobFinished)
                        return false;
                    else {
                        // All ones, the last pattern, is reached once zeroNumber hits 0; the step
                        // below then wraps to all zeros and returns true once more before false.
                        if (zeroNumber == 0)
                            jobFinished = true;
                        // Adds one in binary with the last element as the lowest bit: trailing
                        // ones become zeros until a zero turns to one.
                        for (int i = iArray.Length - 1; i >= 0; --i) {
                            if (iArray[i] == 0) {
                                iArray[i] = 1;
                                --zeroNumber;
                                break;
                            }
                            else {
                                iArray[i] = 0;
                                ++zeroNumber;
                            }
                        }
                        return true;
                    }
                }

                /// <summary>Declared in IEnumerable, returns the current element of the enumeration.</summary>
                public object Current {
                    get {
                        // Returns the live array, which the next MoveNext changes in place.
                        return iArray;
                    }
                }
            }   //BinaryCombination
        }   //BinaryCombination
        #endregion
        #region Combination
        /// <summary>A combination of n by m where n is the number of 0's and m is
        /// the number of 1's</summary>
        public partial class Combination : IEnumerable {
            private int[] iArray;
            /// <summary>Contructor that takes an array of integers that represent the dimensionality of each index.</summary>
            /// <param name="iArray"></param>
            public Combination(int[] iArray) {
                // Throws only when iArray is empty, but then the loop body never runs, so an empty
                // array gets through.
                for (int i = 0; i < iArray.Length; ++i)
                    if (iArray.Length == 0) throw new Exception("Can not have zero length for the constructor.");
                this.iArray = iArray;
            }

            public int Count {
                get {
                    // The product of the sizes, such as 2 * 3 * 4 = 24 index tuples for {2,3,4};
                    // int overflows silently for large sizes.
                    int prod = 1;
                    for (int i = 0; i < iArray.Length; ++i)
                        prod *= iArray[i];
                    return prod;
                }
            }

            /// <summary>Declared in IEnumerable, returns a new instance of Enum (defined below)</summary>
            public IEnumerator GetEnumerator() { return new Enum(iArray); }

            private partial class Enum : IEnumerator {
                private int[] cIndices;
                private int[] iArray;
                private bool jobFinished;
                private bool notStarted;

                /// <summary>Constructor takes an array that defines dimenions of the enumeration</summary>
                /// <param name="iArray">Array determines index for each column.</param>
                public Enum(int[] iArray) {
                    this.iArray = iArray;
                    // Each entry runs from 0 to the size of its dimension minus one.
                    cIndices = new int[iArray.Length];
                    notStarted = true;
                }

                /// <summary>Returns the number of combinations in enumeration</summary>
                public int TotalCount {
                    get {
                        int prod = 1;
                        for (int i = 0; i < iArray.Length; ++i)
                            prod *= iArray[i];
                        return prod;
                    }
                }

                /// <summary>Declared in IEnumerable, resets the enumerator to the beginning.</summary>
                public void Reset() {
                    cIndices = new int[iArray.Length];
                    jobFinished = false;
                    notStarted = true;
                }

                /// <summary>Declared in IEnumerable, returns the current element of the enumeration.</summary>
                public object Current {
                    get {
                        return cIndices;
                    }
                }
            }   //Combination
        }   //Combination
        #endregion
        #region ChooseK
        public partial class ChooseK : IEnumerable {
            private int n;
            private int k;

            public ChooseK(int n, int k) {
                this.n = n;
                this.k = k;
            }
            public int Count {
                get {
                    // n to the power k counts all length-k sequences over n values with repeats
                    // allowed, such as 3^2 = 9; the double result is cast back to int.
                    return (int)Math.Pow(n, k);
                }
            }
            public IEnumerator GetEnumerator() { return new Enum(n, k); }
            private partial class Enum : IEnumerator {
                private int n;
                private int k;
                private int[] array;
                private bool jobFinished;
                private bool notStarted;

                public Enum(int n, int k) {
                    this.n = n;
                    this.k = k;
                    jobFinished = false;
                    notStarted = true;
                    // k slots, all zero at the start; Reset makes a fresh array, so arrays taken
                    // from Current earlier keep their old values.
                    array = new int[k];
                }

                /// <summary>Declared in IEnumerable, resets the enumerator to the beginning.</summary>
                public void Reset() {
                    array = new int[k];
                    jobFinished = false;
                    notStarted = true;
                }

                /// <summary>Declared in IEnumerable, returns the current element of the enumeration.</summary>
                public object Current {
                    get {
                        return array;
                    }
                }
            }   //ChooseK
        }   //ChooseK
        #endregion
    }   //Enumerators
}   //ZALTERO.Statistics
