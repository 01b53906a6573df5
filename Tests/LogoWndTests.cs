/*
 * Tests the LogoWnd preview as the host drives it. Preview creates and sizes it in the same order
 * as the example program, and Shown captures what it paints. Picture writes a two-colour 4x4 PNG
 * under a unique temp name, and Data finds fixtures beside the test assembly. The tests cover
 * sizing, the LED grid, colour and gray types, TIFF output and animation playback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using LedSignActiveX;
using Xunit;

namespace LedSign.Tests
{
	/// <summary>The LED preview control, sized and driven by the host through its COM interface.</summary>
	public class LogoWndTests
	{
		static LogoWnd.LogoWnd Preview(int width, int height, int zoom)
		{
			LogoWnd.LogoWnd wnd = new LogoWnd.LogoWnd();
			ICSSExplorerInterface host = wnd;
			host.setAdapterDllPtr(IntPtr.Zero);
			host.setLedSignPixelSize(width, height);
			host.setZoom(zoom);
			return wnd;
		}

		/// <summary>What the control paints.</summary>
		static Bitmap Shown(LogoWnd.LogoWnd wnd)
		{
			Bitmap bmp = new Bitmap(wnd.Width, wnd.Height);
			wnd.DrawToBitmap(bmp, new Rectangle(0, 0, wnd.Width, wnd.Height));
			return bmp;
		}

		/// <summary>A 4x4 picture file, left half one colour, right half another.</summary>
		static string Picture(Color left, Color right)
		{
			Bitmap bmp = new Bitmap(4, 4);
			for (int y = 0; y < 4; y++)
				for (int x = 0; x < 4; x++)
					bmp.SetPixel(x, y, x < 2 ? left : right);
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
			bmp.Save(path, ImageFormat.Png);
			return path;
		}

		static string Data(string name)
		{
			return Path.Combine(Path.GetDirectoryName(typeof(LogoWndTests).Assembly.Location), "Data", name);
		}

		[Fact]
		public void HostSizesThePreviewThroughTheInterface()
		{
			LogoWnd.LogoWnd wnd = Preview(8, 4, 3);
			// At zoom 3 each LED takes three pixels, plus one closing grid line: 8*3+1 = 25 and
			// 4*3+1 = 13. At zoom 1 the size equals the LED count.
			Assert.Equal(new Size(25, 13), wnd.Size);

			ICSSExplorerInterface host = wnd;
			host.setLedSignPixelSize(10, 5);
			Assert.Equal(new Size(31, 16), wnd.Size);
			host.setZoom(1);
			Assert.Equal(new Size(10, 5), wnd.Size);
		}

		[Fact]
		public void PictureShowsAsLedCellsOnAGridAndMissingFileAsGray()
		{
			LogoWnd.LogoWnd wnd = Preview(4, 4, 3);
			wnd.RenderLogoImage(Picture(Color.Red, Color.Blue));
			Bitmap shown = Shown(wnd);

			// LED k spans x 3k+1..3k+2, between grid lines at multiples of 3.
			Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(1, 1).ToArgb());
			// Pixel (2,5) is in LED column 0, row 1, in the red left half; x 11 is in LED column
			// 3, in the blue half.
			Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(2, 5).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), shown.GetPixel(11, 4).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), shown.GetPixel(3, 1).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), shown.GetPixel(1, 3).ToArgb());

			wnd.RenderLogoImage(Path.Combine(Path.GetTempPath(), "no such picture.png"));
			// A path that does not exist leaves the LEDs gray instead of throwing.
			Assert.Equal(Color.Gray.ToArgb(), Shown(wnd).GetPixel(1, 1).ToArgb());

			// Above zoom 4 each LED gets black corners.
			LogoWnd.LogoWnd big = Preview(4, 4, 5);
			big.RenderLogoImage(Picture(Color.Red, Color.Blue));
			shown = Shown(big);
			// (1,1) is now a black corner, while (2,2) inside the same LED shows its colour.
			Assert.Equal(Color.Black.ToArgb(), shown.GetPixel(1, 1).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(2, 2).ToArgb());
		}

		[Theory]
		[InlineData(1, 0, 0)]
		[InlineData(3, 1, 1)]
		public void ColourAndGrayTypesChangeTheNextRender(int zoom, int x, int y)
		{
			string picture = Picture(Color.FromArgb(200, 100, 50), Color.FromArgb(200, 100, 50));
			LogoWnd.LogoWnd wnd = Preview(4, 4, zoom);
			List<Color> shown = new List<Color>();
			// Each pair is a colour type and a gray type, set before the render they affect. At
			// zoom 1 pixel (0,0) and at zoom 3 pixel (1,1) both fall inside the first LED.
			foreach (int[] types in new[] { new[] { 0, 0 }, new[] { 1, 0 }, new[] { 2, 0 }, new[] { 0, 1 } })
			{
				wnd.ChangeColorType(types[0]);
				wnd.ChangeGrayType(types[1]);
				wnd.RenderLogoImage(picture);
				shown.Add(Shown(wnd).GetPixel(x, y));
			}

			Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), shown[0].ToArgb());
			// Double colour drops blue, single keeps red, no gray snaps each channel at 128.
			Assert.Equal(Color.FromArgb(200, 100, 0).ToArgb(), shown[1].ToArgb());
			Assert.Equal(Color.FromArgb(200, 0, 0).ToArgb(), shown[2].ToArgb());
			// With the gray type on, 200 becomes 255, and both 100 and 50 become 0.
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), shown[3].ToArgb());
		}

		[Fact]
		public void CompilerWritesTheSignSizedPictureAsTiff()
		{
			LogoWnd.LogoWnd wnd = Preview(4, 4, 3);
			string tiff = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tiff");
			wnd.ComplierLogoWnd(tiff);
			// Nothing is written before any picture has been rendered.
			Assert.False(File.Exists(tiff));

			// Colour type 2 keeps only red in the preview, yet the file written afterwards still
			// has the blue right half.
			wnd.ChangeColorType(2);
			wnd.RenderLogoImage(Picture(Color.Red, Color.Blue));
			wnd.ComplierLogoWnd(tiff);

			using (Image written = Image.FromFile(tiff))
			{
				Assert.Equal(ImageFormat.Tiff, written.RawFormat);
				Assert.Equal(new Size(4, 4), written.Size);
				// Without the colour limit shown in the preview.
				Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)written).GetPixel(3, 1).ToArgb());
			}
		}

		[Theory]
		[InlineData("three.gif", ".gif")]
		[InlineData("three.tiff", ".tiff")]
		[InlineData("three.tiff", ".tif")]
		public void AnimationPlaysEveryFrameUntilStopped(string file, string extension)
		{
			LogoWnd.LogoWnd wnd = Preview(4, 4, 1);
			HashSet<int> seen = new HashSet<int>();
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
			// The fixture is copied under the extension being tested, so the .tif case plays TIFF
			// data under the other extension.
			File.Copy(Data(file), path);
			wnd.PlayAnimate(path);
			// Polls one pixel every 5 ms for up to 5 seconds, stopping early once all three frame
			// colours have been seen.
			DateTime end = DateTime.Now.AddSeconds(5);
			while (!(seen.Contains(Color.Red.ToArgb()) && seen.Contains(Color.Lime.ToArgb()) && seen.Contains(Color.Blue.ToArgb())) && DateTime.Now < end)
			{
				seen.Add(Shown(wnd).GetPixel(2, 2).ToArgb());
				Thread.Sleep(5);
			}
			wnd.StopAnimate();

			Assert.Contains(Color.Red.ToArgb(), seen);
			Assert.Contains(Color.Lime.ToArgb(), seen);
			Assert.Contains(Color.Blue.ToArgb(), seen);

			// After a 300 ms settle the pixel must stay unchanged for another 500 ms, so no frame
			// follows StopAnimate.
			Thread.Sleep(300);
			int stopped = Shown(wnd).GetPixel(2, 2).ToArgb();
			Thread.Sleep(500);
			Assert.Equal(stopped, Shown(wnd).GetPixel(2, 2).ToArgb());
			wnd.Dispose();
		}
	}
}
