/*
 * Maps an intensity to an opaque gray, so 0.5 gives 127 on each channel.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Utils {
	public static class ColorExtensions {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Color ToColor(this Double value) {
			var c = (Int32)(255d * value);

			return Color.FromArgb(c, c, c);
		}
	}
}
