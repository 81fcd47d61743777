/*
 * Reads 2D arrays with out-of-range indices clamped to the nearest edge cell, and flattens them.
 */
using System;
using System.Linq;

namespace Utils {
	public static class Array2DExtensions {
		public static T Clamp<T>(this T[,] array, Int32 i, Int32 j) {
			var width = array.GetLength(0);
			var height = array.GetLength(1);

			if(i < 0) i = 0;
			if(j < 0) j = 0;
			if(i >= width) i = width - 1;
			if(j >= height) j = height - 1;

			return array[i, j];
		}

		/// <summary>
		/// Element order is row-major: the second index varies fastest.
		/// </summary>
		public static T[] Flatten<T>(this T[,] array) =>
			array.Cast<T>().ToArray();
	}
}
