using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using StuntDll;
using Xunit;

namespace LedSign.Tests
{
	/// <summary>The background effects, one frame a call on the caller's Graphics.</summary>
	public class EffectTests
	{
		static Bitmap Black(int width, int height)
		{
			Bitmap bmp = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bmp))
				g.Clear(Color.Black);
			return bmp;
		}

		static List<Point> Painted(Bitmap bmp)
		{
			return Frames.Where(bmp, c => !Frames.IsBack(c));
		}

		/// <summary>Calls NeonStunt on a freshly cleared surface until it returns stop (at most 100 calls).</summary>
		static List<int> Sweep(Neon neon, int type, int width, int height, int stop, List<List<Point>> frames)
		{
			List<int> codes = new List<int>();
			do
			{
				Bitmap bmp = Black(width, height);
				using (Graphics g = Graphics.FromImage(bmp))
					codes.Add(neon.NeonStunt(g, type, new Point(width, height), Color.Black));
				frames.Add(Painted(bmp));
			}
			while (codes[codes.Count - 1] != stop && codes.Count < 100);
			return codes;
		}

		[Fact]
		public void NeonSweepsStripsBandsAndChevrons()
		{
			// Strips: 17 calls slide them in, 18 carry them out, and the sweep ends with -1.
			List<List<Point>> strips = new List<List<Point>>();
			List<int> codes = Sweep(new Neon(), 0, 64, 32, -1, strips);
			Assert.Equal(35, codes.Count);
			Assert.All(codes.Take(34), code => Assert.Equal(0, code));
			Assert.NotEmpty(strips[5]);
			Assert.NotEqual(strips[5], strips[6]);

			// Bands: the end of the first phase returns 1, the end of the second 2.
			codes = Sweep(new Neon(), 1, 64, 32, 2, new List<List<Point>>());
			Assert.Equal(1, codes.Count(code => code == 1));
			Assert.True(codes.IndexOf(1) < codes.Count - 1);

			// Chevrons: every painted pixel is from the palette, and they move down.
			List<List<Point>> chevrons = new List<List<Point>>();
			Neon neon = new Neon();
			for (int i = 0; i < 2; i++)
			{
				Bitmap bmp = Black(64, 32);
				using (Graphics g = Graphics.FromImage(bmp))
					Assert.Equal(0, neon.NeonStunt(g, 3, new Point(64, 32), Color.Black));
				chevrons.Add(Painted(bmp));
				Assert.All(chevrons[i], p => Assert.Contains(bmp.GetPixel(p.X, p.Y).ToArgb(), Neon.colorArray.Select(c => c.ToArgb())));
			}
			Assert.NotEmpty(chevrons[0]);
			Assert.True(chevrons[1].Min(p => p.Y) > chevrons[0].Min(p => p.Y));

			// Type -1: all 17 strips at once, across the whole width.
			List<List<Point>> still = new List<List<Point>>();
			Assert.Equal(new List<int> { -1 }, Sweep(new Neon(), -1, 64, 32, -1, still));
			Assert.Contains(still[0], p => p.X > 60);
		}

		[Fact]
		public void NeonTurnsItsEffectsOnATallSurface()
		{
			// Strips run as horizontal bars down a tall surface; case 2 exists only there.
			List<List<Point>> strips = new List<List<Point>>();
			List<int> codes = Sweep(new Neon(), 0, 32, 64, -1, strips);
			Assert.Equal(35, codes.Count);
			Assert.Equal(32, strips[5].Count(p => p.Y == strips[5][0].Y));

			// Types -1 and 2 draw all their bars in one call, down and across the surface.
			List<List<Point>> bars = new List<List<Point>>();
			Assert.Equal(new List<int> { 2 }, Sweep(new Neon(), 2, 32, 64, 2, bars));
			Assert.Contains(bars[0], p => p.X > 28);
			List<List<Point>> still = new List<List<Point>>();
			Assert.Equal(new List<int> { -1 }, Sweep(new Neon(), -1, 32, 64, -1, still));
			Assert.Contains(still[0], p => p.Y > 60);
		}

		[Fact]
		public void SnowflakesFallInSoftColours()
		{
			Snow snow = new Snow();
			Bitmap bmp = Black(200, 400);
			List<float> depth = new List<float>();
			for (int i = 0; i < 100; i++)
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.Black);
					snow.DrawAllSnow(g, bmp.Width, bmp.Height);
				}
				List<Point> flakes = Painted(bmp);
				depth.Add(flakes.Count == 0 ? 0 : (float)flakes.Average(p => p.Y));
				// The palette keeps every channel at 100 or more.
				Assert.All(flakes, p => Assert.True(bmp.GetPixel(p.X, p.Y).R >= 100 && bmp.GetPixel(p.X, p.Y).G >= 100 && bmp.GetPixel(p.X, p.Y).B >= 100));
			}
			Assert.True(depth.Skip(90).Average() > depth.Skip(5).Take(10).Average() + 20, string.Join(" ", depth));
		}

		[Fact]
		public void FireworkSparkRisesThenBursts()
		{
			Bitmap bmp = Black(120, 120);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				// Peak at y 20, starting from 100: the constructor draws the first step.
				Fire fire = new Fire(60, 20, 100, Color.White, g);
				Assert.True(Frames.IsInk(bmp.GetPixel(60, 90)));
				fire.DrawAllFireWorks();
				fire.DrawAllFireWorks();
				Assert.True(Frames.IsInk(bmp.GetPixel(60, 70)));
				// Each step paints over the spark's last place.
				Assert.True(Frames.IsBack(bmp.GetPixel(60, 90)));
				Assert.Empty(Frames.Where(bmp, c => !Frames.IsBack(c) && !Frames.IsInk(c)));

				for (int i = 0; i < 15; i++)
					fire.DrawAllFireWorks();
			}
			// The burst throws coloured dots out around the peak, to both sides.
			List<Point> dots = Frames.Where(bmp, c => !Frames.IsBack(c) && !Frames.IsInk(c));
			Assert.Contains(dots, p => p.X < 50);
			Assert.Contains(dots, p => p.X > 70);
			Assert.All(dots, p => Assert.InRange(p.Y, 0, 60));
		}

		[Theory]
		[InlineData(0, 2, 0)]
		[InlineData(1, 0, 2)]
		[InlineData(2, 2, 2)]
		public void GradientBackgroundMovesAStepAlongItsDirection(int type, int dx, int dy)
		{
			GradientBkStunt gradient = new GradientBkStunt();
			Bitmap first = new Bitmap(48, 48), second = new Bitmap(48, 48);
			using (Graphics g = Graphics.FromImage(first))
				gradient.DrawBkAnimate(g, type, first.Width, first.Height);
			using (Graphics g = Graphics.FromImage(second))
				gradient.DrawBkAnimate(g, type, second.Width, second.Height);

			Assert.Empty(Frames.Where(first, c => c.A != 255));
			int moved = 0, still = 0;
			for (int y = 0; y < 40; y++)
				for (int x = 0; x < 40; x++)
				{
					if (first.GetPixel(x, y) != second.GetPixel(x, y))
						moved++;
					if (Near(first.GetPixel(x, y), second.GetPixel(x + dx, y + dy)))
						still++;
				}
			// Two calls differ, and the second is the first shifted along the direction.
			Assert.True(moved > 800, "moved " + moved);
			Assert.True(still > 1500, "shifted " + still);
			// The colours change along the direction and not across it.
			if (type == 0)
				Assert.True(Near(first.GetPixel(10, 0), first.GetPixel(10, 40)) && !Near(first.GetPixel(0, 10), first.GetPixel(20, 10)));
			if (type == 1)
				Assert.True(Near(first.GetPixel(0, 10), first.GetPixel(40, 10)) && !Near(first.GetPixel(10, 0), first.GetPixel(10, 20)));
		}

		static bool Near(Color a, Color b)
		{
			return System.Math.Abs(a.R - b.R) + System.Math.Abs(a.G - b.G) + System.Math.Abs(a.B - b.B) < 24;
		}
	}
}
