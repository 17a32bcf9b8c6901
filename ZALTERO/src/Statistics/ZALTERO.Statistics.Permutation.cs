/*
 * Holds one int array that Next passes to NStat.Shuffle and returns, and that Reset refills with
 * 0, 1, ... size-1 while clearing the Permuted flag that Next sets.
 */
using System;


namespace ZALTERO.Statistics {
    public class Permutation {
        private int[] array;
        public bool Permuted { get { return permuted; } set { permuted = value; } }
        private bool permuted = false;

        public Permutation(int size) {
            array = Functions.Index(size);
        }
        public int[] Next() {
            NStat.Shuffle(array);
            permuted = true;
            // Every call returns the same array instance, so a caller that keeps it sees later
            // shuffles and resets.
            return array;
        }

        public int[] Current { get { return array; } }

        public void Reset() {
            for (int i = 0; i < array.Length; ++i)
                array[i] = i;
            permuted = false;
        }

    }

}
