/*
 * Holds a grayscale image as intensities in an [x, y] array, built from arrays, bitmaps or other
 * images and turned back into bitmaps or flat arrays. Constructors given a size copy only the
 * overlapping area and leave the rest at zero. Region cuts a wrap-around sub-image, Inverse flips
 * values in place, and GetContourBounds flood-fills from a point to bound the connected pixels
 * near a value.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace Utils {
	public class GrayscaleImage {
		public Double[,] Data;

		public Int32 Width => Data.GetLength(0);

		public Int32 Height => Data.GetLength(1);

		public GrayscaleImage(Double[,] data, Int32 width, Int32 height) {
			// A fresh array is always allocated, so the image never shares the source array.
			Data = new Double[width, height];

			// Copying covers the smaller size in each dimension, so a 4x4 source into 2x6 copies
			// 2x4 and leaves y 4 and 5 at zero.
			var w = Math.Min(data.GetLength(0), width);
			var h = Math.Min(data.GetLength(1), height);
			for(var x = 0; x < w; x++) {
				for(var y = 0; y < h; y++)
					Data[x, y] = data[x, y];
			}
		}

		public GrayscaleImage(Double[,] data) : this(data, data.GetLength(0), data.GetLength(1)) { }

		public GrayscaleImage(Bitmap bitmap, Int32 width, Int32 height) {
			Data = new Double[width, height];

			var w = Math.Min(bitmap.Width, width);
			var h = Math.Min(bitmap.Height, height);
			for(var x = 0; x < w; x++) {
				for(var y = 0; y < h; y++)
					Data[x, y] = bitmap.GetPixel(x, y).ToIntensity();
			}
		}

		public GrayscaleImage(Bitmap bitmap) : this(bitmap, bitmap.Width, bitmap.Height) { }

		public GrayscaleImage(GrayscaleImage image, Int32 width, Int32 height) : this(image.Data, width, height) { }

		public GrayscaleImage(GrayscaleImage image) : this(image.Data) { }

		public Bitmap ToBitmap() {
			var bitmap = new Bitmap(Width, Height);

			for(var x = 0; x < Width; x++) {
				for(var y = 0; y < Height; y++)
					bitmap.SetPixel(x, y, Data[x, y].ToColor());
			}

			return bitmap;
		}

		public Double[] Flatten() =>
			Data.Flatten();

		public GrayscaleImage Region(Rectangle rect) {
			var data = new Double[rect.Width, rect.Height];

			for(var x = 0; x < rect.Width; x++) {
				for(var y = 0; y < rect.Height; y++)
					data[x, y] = Data[(x + rect.X) % Width, (y + rect.Y) % Height];
			}

			return new GrayscaleImage(data);
		}

		public void Inverse() {
			for(int x = 0; x < Width; x++) {
				for(int y = 0; y < Height; y++)
					Data[x, y] = 1 - Data[x, y];
			}
		}

		/// <summary>
		/// Runs a breadth-first fill from start over 8-connected neighbours whose value lies
		/// strictly within threshold of value, and returns the inclusive bounding box of the pixels
		/// reached; start is always inside the box, even if it does not match.
		/// </summary>
		public Rectangle GetContourBounds(Point start, Double value, Double threshold) {
			var minX = start.X;
			var maxX = start.X;
			var minY = start.Y;
			var maxY = start.Y;

			var visited = new Boolean[Width, Height];

			var queue = new Queue<Point>();
			queue.Enqueue(start);

			while(queue.Count > 0) {
				var point = queue.Dequeue();

				// A point can be queued more than once before it is processed, so repeats are
				// skipped here.
				if(visited[point.X, point.Y])
					continue;

				visited[point.X, point.Y] = true;

				// Only matching pixels widen the bounds and spread the fill; others are marked
				// visited and dropped.
				if(Math.Abs(Data[point.X, point.Y] - value) < threshold) {
					minX = Math.Min(minX, point.X);
					maxX = Math.Max(maxX, point.X);
					minY = Math.Min(minY, point.Y);
					maxY = Math.Max(maxY, point.Y);

					if(point.X > 0 && !visited[point.X - 1, point.Y])
						queue.Enqueue(new Point(point.X - 1, point.Y));

					if(point.X < Width - 1 && !visited[point.X + 1, point.Y])
						queue.Enqueue(new Point(point.X + 1, point.Y));

					if(point.Y > 0 && !visited[point.X, point.Y - 1])
						queue.Enqueue(new Point(point.X, point.Y - 1));

					if(point.Y < Height - 1 && !visited[point.X, point.Y + 1])
						queue.Enqueue(new Point(point.X, point.Y + 1));

					if(point.X > 0 && point.Y > 0 && !visited[point.X - 1, point.Y - 1])
						queue.Enqueue(new Point(point.X - 1, point.Y - 1));

					if(point.X < Width - 1 && point.Y > 0 && !visited[point.X + 1, point.Y - 1])
						queue.Enqueue(new Point(point.X + 1, point.Y - 1));

					if(point.X > 0 && point.Y < Height - 1 && !visited[point.X - 1, point.Y + 1])
						queue.Enqueue(new Point(point.X - 1, point.Y + 1));

					if(point.X < Width - 1 && point.Y < Height - 1 && !visited[point.X + 1, point.Y + 1])
						queue.Enqueue(new Point(point.X + 1, point.Y + 1));
				}
			}

			// One is added because bounds are inclusive: minX 3 and maxX 5 give width 3.
			return new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
		}
	}
}
