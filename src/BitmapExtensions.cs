/*
 * Copies a bitmap's pixels into an array indexed [x, y], passing each pixel's three colour bytes
 * through a caller-supplied conversion. The bits are locked only while reading and are unlocked
 * even if the conversion throws.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Utils {
	public static class BitmapExtensions {
		public static unsafe T[,] ToArray2D<T>(this Bitmap bitmap, Func<Byte, Byte, Byte, T> pixelConversion) {
			var width = bitmap.Width;
			var height = bitmap.Height;

			var array = new T[width, height];

			var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
									   ImageLockMode.ReadOnly,
									   bitmap.PixelFormat);

			try {
				var pointer = (Byte*)(data.Scan0.ToPointer());

				switch(bitmap.PixelFormat) {
					case PixelFormat.Format24bppRgb:
						for(var y = 0; y < height; y++) {
							for(var x = 0; x < width; x++) {
								// Rows are found by Stride, the byte length of one row, which may
								// include padding beyond width times 3.
								var pixel = pointer + y * data.Stride + (x * 3);
								// Bytes arrive in memory order blue, green, red.
								array[x, y] = pixelConversion(pixel[0], pixel[1], pixel[2]);
							}
						}

						break;

					case PixelFormat.Format32bppArgb:
						for(var y = 0; y < height; y++) {
							for(var x = 0; x < width; x++) {
								var pixel = pointer + y * data.Stride + (x * 4);
								// Memory order is blue, green, red, alpha, so alpha at offset 3 is
								// skipped.
								array[x, y] = pixelConversion(pixel[0], pixel[1], pixel[2]);
							}
						}

						break;

					// Any other pixel format throws, after the finally block unlocks the bits.
					default:
						throw new NotImplementedException();
				}
			}
			finally {
				bitmap.UnlockBits(data);
			}

			return array;
		}
	}
}
