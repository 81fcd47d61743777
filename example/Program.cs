using System;
using System.Drawing;
using System.Drawing.Imaging;
using Utils;

namespace Example {
	/// <summary>
	/// Usage: Example.exe input.png output.png x y
	/// Finds the shape around (x, y), prints its bounds and saves that region inverted.
	/// </summary>
	public static class Program {
		public static Int32 Main(String[] args) {
			if(args.Length != 4) {
				Console.Error.WriteLine("usage: Example.exe input output x y");
				return 1;
			}

			GrayscaleImage image;
			using(var bitmap = new Bitmap(args[0]))
				image = new GrayscaleImage(bitmap);

			var start = new Point(Int32.Parse(args[2]), Int32.Parse(args[3]));
			var value = image.Data[start.X, start.Y];
			var bounds = image.GetContourBounds(start, value, 0.1);
			Console.WriteLine($"value at {start.X},{start.Y}: {value:F3}");
			Console.WriteLine($"contour bounds: x={bounds.X} y={bounds.Y} width={bounds.Width} height={bounds.Height}");

			var region = image.Region(bounds);
			region.Inverse();
			using(var output = region.ToBitmap())
				output.Save(args[1], ImageFormat.Png);

			return 0;
		}
	}
}
