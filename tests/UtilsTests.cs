/*
 * Tests for GrayscaleImage and the array and bitmap extension methods, each checked against small
 * hand-worked inputs. Image data is indexed [x, y], and Flatten walks it with the last index
 * fastest, so expected sequences list each column top to bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Utils;
using Xunit;

namespace Utils.Tests {
	public class GrayscaleImageTests {
		[Fact]
		public void LoadsBitmapAsIntensityCroppedOrPaddedToSize() {
			var bitmap = new Bitmap(2, 1);
			bitmap.SetPixel(0, 0, Color.FromArgb(10, 20, 30));
			bitmap.SetPixel(1, 0, Color.White);

			var image = new GrayscaleImage(bitmap);
			// The expected values are the channel sum over 768: 10+20+30 = 60 gives 60/768, and
			// white gives 765/768.
			Assert.Equal(new[] { 60 / 768d, 765 / 768d }, image.Flatten());

			// Sizes larger than the bitmap fill the extra cells with zero; smaller ones keep the
			// top-left cells.
			var padded = new GrayscaleImage(bitmap, 3, 2);
			Assert.Equal(new[] { 60 / 768d, 0, 765 / 768d, 0, 0, 0 }, padded.Flatten());

			var cropped = new GrayscaleImage(bitmap, 1, 1);
			Assert.Equal(new[] { 60 / 768d }, cropped.Flatten());
		}

		[Fact]
		public void CopiesArrayOrImageIndependentlyAtAnySize() {
			var data = new Double[,] { { 0.1, 0.2 }, { 0.3, 0.4 } };
			var image = new GrayscaleImage(data);
			// Changing the source array afterwards must not reach the image, so the constructor
			// has to copy.
			data[0, 0] = 0.9;
			Assert.Equal(0.1, image.Data[0, 0]);

			var copy = new GrayscaleImage(image);
			image.Data[0, 1] = 0.9;
			Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.4 }, copy.Flatten());

			Assert.Equal(new[] { 0.1, 0.2, 0, 0.3, 0.4, 0, 0, 0, 0 }, new GrayscaleImage(copy, 3, 3).Flatten());
			// data[0, 0] was set to 0.9 above, so the 1x1 crop reads 0.9.
			Assert.Equal(new[] { 0.9 }, new GrayscaleImage(data, 1, 1).Flatten());
		}

		[Fact]
		public void RendersGrayPixelsAndRejectsValuesOutsideRange() {
			var bitmap = new GrayscaleImage(new Double[,] { { 0.5 }, { 1 } }).ToBitmap();
			// 0.5 gives 127, not 128, so 0.5 × 255 = 127.5 is truncated.
			Assert.Equal(Color.FromArgb(127, 127, 127).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(1, 0).ToArgb());

			// A value above 1 is rejected when rendering, not when the image is built.
			Assert.Throws<ArgumentException>(() => new GrayscaleImage(new Double[,] { { 1.5 } }).ToBitmap());
		}

		[Fact]
		public void FlattensWithLastIndexFastest() {
			var data = new Double[,] { { 1, 2, 3 }, { 4, 5, 6 } };
			Assert.Equal(new Double[] { 1, 2, 3, 4, 5, 6 }, new GrayscaleImage(data).Flatten());
			Assert.Equal(new[] { "a", "b", "c", "d" }, new[,] { { "a", "b" }, { "c", "d" } }.Flatten());
		}

		[Fact]
		public void RegionWrapsPastRightAndBottomEdges() {
			var image = new GrayscaleImage(new Double[,] { { 1, 2, 3 }, { 4, 5, 6 } });
			// Indices wrap modulo the size: x 1,2 becomes 1,0 and y 2,3 becomes 2,0, giving cells
			// [1,2]=6, [1,0]=4, [0,2]=3, [0,0]=1.
			var region = image.Region(new Rectangle(1, 2, 2, 2));
			Assert.Equal(new Double[] { 6, 4, 3, 1 }, region.Flatten());
		}

		[Fact]
		public void InverseFlipsValuesInPlace() {
			var image = new GrayscaleImage(new Double[,] { { 0, 0.25 }, { 1, 0.5 } });
			image.Inverse();
			Assert.Equal(new[] { 1, 0.75, 0, 0.5 }, image.Flatten());
		}

		[Fact]
		public void ContourBoundsJoinDiagonalsAndKeepTheStart() {
			var data = new Double[5, 5];
			data[1, 1] = 1;
			data[2, 2] = 1;
			data[3, 2] = 0.75;
			data[4, 4] = 1;
			data[1, 3] = 0.5;
			var image = new GrayscaleImage(data);

			// Diagonal neighbours join, so (1,1) and (3,2)=0.75 are included. (1,3)=0.5 differs by
			// exactly the 0.5 tolerance and is left out, which keeps the height at 2.
			Assert.Equal(new Rectangle(1, 1, 3, 2), image.GetContourBounds(new Point(2, 2), 1, 0.5));
			// The start cell stays in the bounds even when its own value does not match.
			Assert.Equal(new Rectangle(0, 0, 1, 1), image.GetContourBounds(new Point(0, 0), 1, 0.5));
		}
	}

	public class ExtensionTests {
		[Fact]
		public void ToArray2DPassesBlueGreenRedFor24bpp() {
			var bitmap = new Bitmap(2, 1, PixelFormat.Format24bppRgb);
			bitmap.SetPixel(1, 0, Color.FromArgb(10, 20, 30));

			var array = bitmap.ToArray2D((b, g, r) => $"{b}/{g}/{r}");
			// The callback receives blue, green, red, so the pixel set as R=10, G=20, B=30 reads
			// "30/20/10".
			Assert.Equal(new[] { "0/0/0", "30/20/10" }, array.Flatten());
		}

		[Fact]
		public void ToArray2DPassesTheSameColourFor32bppArgb() {
			var rgb = new Bitmap(1, 1, PixelFormat.Format24bppRgb);
			var argb = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
			rgb.SetPixel(0, 0, Color.FromArgb(255, 10, 20, 30));
			argb.SetPixel(0, 0, Color.FromArgb(255, 10, 20, 30));

			Func<Byte, Byte, Byte, String> convert = (b, g, r) => $"{b}/{g}/{r}";
			Assert.Equal(rgb.ToArray2D(convert), argb.ToArray2D(convert));
		}

		[Fact]
		public void ToArray2DRejectsOtherFormatsAndUnlocks() {
			var bitmap = new Bitmap(2, 2, PixelFormat.Format32bppRgb);
			Assert.Throws<NotImplementedException>(() => bitmap.ToArray2D((b, g, r) => b));

			var rect = new Rectangle(0, 0, 2, 2);
			// This LockBits call succeeds only if the failed ToArray2D call released its lock.
			bitmap.UnlockBits(bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat));
		}

		[Fact]
		public void ClampReadsNearestEdgeCell() {
			var array = new[,] { { 1, 2 }, { 3, 4 } };
			// Each index is clamped on its own: (-1,-5) reads [0,0], (2,9) reads [1,1], (7,-1)
			// reads [1,0].
			Assert.Equal(1, array.Clamp(-1, -5));
			Assert.Equal(4, array.Clamp(2, 9));
			Assert.Equal(3, array.Clamp(7, -1));
			Assert.Equal(2, array.Clamp(0, 1));
		}

		[Fact]
		public void ShuffleKeepsTheSameItems() {
			var random = new Random(1);
			var array = Enumerable.Range(0, 20).ToArray();
			array.Shuffle(random);
			// Seed 1 makes the order repeatable, and this check relies on that seed moving at
			// least one item.
			Assert.NotEqual(Enumerable.Range(0, 20), array);
			Assert.Equal(Enumerable.Range(0, 20), array.OrderBy(v => v));

			var one = new[] { 7 };
			one.Shuffle(random);
			Assert.Equal(new[] { 7 }, one);
			// An empty array must not throw.
			new Int32[0].Shuffle(random);
		}
	}
}
