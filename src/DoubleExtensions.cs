/*
 * Averages a colour's red, green and blue into an intensity, so white gives 765/768, just below 1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Utils {
	public static class DoubleExtensions {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Double ToIntensity(this Color color) =>
			(color.R + color.G + color.B) / 768d;
	}
}
