namespace ZALTERO.Statistics {
    public partial class Enumerators {
        public partial class NPermutation {
            private partial class PermutationEnumerator {
                /// <summary>Declared in IEnumerator. The first call yields the identity order; each
                /// later call swaps two neighbours (Steinhaus-Johnson-Trotter): the largest value that
                /// faces a smaller neighbour moves one place, and every larger value turns round.
                /// d holds the direction of each value, 0 left and 1 right.</summary>
                public bool MoveNext() {
                    if (justFinished)
                        return false;
                    if (justStarted) {
                        justStarted = false;
                        return true;
                    }
                    int n = myPerm.n, pos = 0, largest = 0;
                    for (int i = 1; i <= n; ++i) {
                        int v = permIndex[i];
                        int j = d[v - 1] == 0 ? i - 1 : i + 1;
                        if (j >= 1 && j <= n && permIndex[j] < v && v > largest) {
                            largest = v;
                            pos = i;
                        }
                    }
                    if (largest == 0) {
                        justFinished = true;
                        return false;
                    }
                    Swap(pos, d[largest - 1] == 0 ? pos - 1 : pos + 1);
                    isEvenPermutation = !isEvenPermutation;
                    for (int v = largest + 1; v <= n; ++v)
                        d[v - 1] = 1 - d[v - 1];
                    return true;
                }
            }
        }

        public partial class Combination {
            private partial class Enum {
                /// <summary>Declared in IEnumerator. Counts like an odometer, the last index
                /// fastest: for sizes {2,3} it yields 0,0 0,1 0,2 1,0 ... 1,2.</summary>
                public bool MoveNext() { return Odometer(ref notStarted, ref jobFinished, cIndices, iArray); }
            }
        }

        public partial class ChooseK {
            private partial class Enum {
                /// <summary>Declared in IEnumerator. Counts in base n over k digits, the last digit
                /// fastest, from all zeros to all n-1: n^k sequences.</summary>
                public bool MoveNext() {
                    int[] sizes = new int[k];
                    for (int i = 0; i < k; ++i)
                        sizes[i] = n;
                    return Odometer(ref notStarted, ref jobFinished, array, sizes);
                }
            }
        }

        /// <summary>The first call yields the all-zero indices, or nothing when a size is zero;
        /// each later call adds one to the last index, carrying to the left when an index reaches
        /// its size, and the enumeration ends when the first index carries over.</summary>
        private static bool Odometer(ref bool notStarted, ref bool jobFinished, int[] indices, int[] sizes) {
            if (jobFinished)
                return false;
            if (notStarted) {
                notStarted = false;
                foreach (int size in sizes)
                    if (size <= 0) jobFinished = true;
                return !jobFinished;
            }
            for (int i = indices.Length - 1; i >= 0; --i) {
                if (++indices[i] < sizes[i])
                    return true;
                indices[i] = 0;
            }
            jobFinished = true;
            return false;
        }
    }
}
