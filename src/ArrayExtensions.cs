using System;

namespace Utils {
	public static class ArrayExtensions {
		/// <summary>
		/// In-place Fisher–Yates shuffle. Arrays of length 0 or 1 are left unchanged.
		/// </summary>
		public static void Shuffle<T>(this T[] array, Random random) {
			var n = array.Length;

			while(n > 1) {
				// get a random index below n and decrement the array length
				int k = random.Next(n--);

				// swap the last element with the randomly selected one
				T temp = array[n];
				array[n] = array[k];
				array[k] = temp;
			}
		}
	}
}
