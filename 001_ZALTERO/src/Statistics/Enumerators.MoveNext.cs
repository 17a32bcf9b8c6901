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
                /// fastest: for sizes {2,3} it yields 0,0 0,1 0,2 1,0 ... 1,2. A size of zero gives
                /// nothing.</summary>
                public bool MoveNext() {
                    if (jobFinished)
                        return false;
                    if (notStarted) {
                        notStarted = false;
                        for (int i = 0; i < iArray.Length; ++i)
                            if (iArray[i] <= 0) jobFinished = true;
                        return !jobFinished;
                    }
                    jobFinished = !Step(cIndices, iArray);
                    return !jobFinished;
                }
            }
        }

        public partial class ChooseK {
            private partial class Enum {
                /// <summary>Declared in IEnumerator. Counts in base n over k digits, the last digit
                /// fastest, from all zeros to all n-1: n^k sequences.</summary>
                public bool MoveNext() {
                    if (jobFinished)
                        return false;
                    if (notStarted) {
                        notStarted = false;
                        jobFinished = n <= 0 && k > 0;
                        return !jobFinished;
                    }
                    int[] sizes = new int[k];
                    for (int i = 0; i < k; ++i)
                        sizes[i] = n;
                    jobFinished = !Step(array, sizes);
                    return !jobFinished;
                }
            }
        }

        /// <summary>Adds one to the last index, carrying to the left when an index reaches its size;
        /// returns false when the first index carries over.</summary>
        private static bool Step(int[] indices, int[] sizes) {
            for (int i = indices.Length - 1; i >= 0; --i) {
                if (++indices[i] < sizes[i])
                    return true;
                indices[i] = 0;
            }
            return false;
        }
    }
}
