/*
 * Theories over every text effect but TurnStunt, each rendered through Frames.Render. TextWidth
 * measures a caption in the font the effects get, so expected sizes and scroll lengths follow from
 * the real text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using StuntDll;
using Xunit;

namespace LedSign.Tests
{
	/// <summary>The rules the text effects share: speed table, text wider than the sign, background types.</summary>
	public class RuleTests
	{
		/// <summary>
		/// TurnStunt is absent because Frames.Render has no case for it and would throw.
		/// </summary>
		public static readonly TheoryData<string> Stunts = new TheoryData<string>
		{
			"DisAHide", "FlashStunt", "JumpStunt", "LftRgtStunt", "MoveUpStunt", "RotateStunt", "StaticBlindsStunt", "UpDownStunt"
		};

		const string Long = "Hello LED world";

		static int TextWidth(string text)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddString(text, Frames.Caption.FontFamily, (int)Frames.Caption.Style, Frames.Caption.Size, new Point(0, 0), StringFormat.GenericDefault);
				// The bounds width is truncated to whole pixels.
				return (int)path.GetBounds().Width;
			}
		}

		[Theory]
		[MemberData(nameof(Stunts))]
		public void SpeedPicksTheIntervalAndTheStep(string stunt)
		{
			Frames slow = Frames.Render(stunt, "Hi", 96, 32, speed: 0);
			Frames fast = Frames.Render(stunt, "Hi", 96, 32, speed: 17);
			Frames skip2 = Frames.Render(stunt, "Hi", 96, 32, speed: 18);
			Frames skip3 = Frames.Render(stunt, "Hi", 96, 32, speed: 19);

			// Speed 0 sends every frame at 67 ms and speed 17 at 16 ms, with the same frames.
			// Speeds 18 and 19 send at 1 ms but skip positions, each with fewer frames than the
			// one before.
			Assert.All(slow.Intervals, i => Assert.Equal(67, i));
			Assert.All(fast.Intervals, i => Assert.Equal(16, i));
			Assert.Equal(slow.Count, fast.Count);
			Assert.All(skip2.Intervals.Concat(skip3.Intervals), i => Assert.Equal(1, i));
			Assert.True(slow.Count > skip2.Count && skip2.Count > skip3.Count && skip3.Count > 0);
			// A speed outside 0-19 sends no frame.
			Assert.Equal(0, Frames.Render(stunt, "Hi", 96, 32, speed: -1).Count);
			Assert.Equal(0, Frames.Render(stunt, "Hi", 96, 32, speed: 20).Count);
		}

		[Theory]
		[MemberData(nameof(Stunts))]
		public void TextWiderThanTheSignIsNotCut(string stunt)
		{
			int width = TextWidth(Long);
			Assert.True(width > 96);
			Frames f = Frames.Render(stunt, Long, 96, 32);

			Assert.True(f.Count > 0);
			if (stunt == "LftRgtStunt")
			{
				// The scroll, not the picture, carries the extra length.
				Assert.Equal(96, f.Last.Width);
				// Within one of the text width plus 46, so a 150 px caption takes about 196
				// frames.
				Assert.Equal(width + 46, f.Count, 1.0);
			}
			else
			{
				// The picture takes the size of the text.
				Assert.InRange(f.Last.Width, width - 1, width + 1);
				// Some frame must show ink within 6 px of the text's right end, so the tail is
				// drawn.
				Assert.Contains(f.Images, frame => Frames.Where(frame, Frames.IsInk).Select(p => p.X).DefaultIfEmpty(0).Max() > width - 6);
			}
		}

		[Theory]
		[MemberData(nameof(Stunts))]
		public void BackgroundIsAColourOrAPicture(string stunt)
		{
			Bitmap picture = new Bitmap(8, 8);
			using (Graphics g = Graphics.FromImage(picture))
				g.Clear(Color.Red);

			// Type 1 fills with the colour, type 2 with the picture, and type 2 without a picture
			// falls back to black.
			Frames colour = Frames.Render(stunt, "Hi", 96, 32, 1);
			Frames image = Frames.Render(stunt, "Hi", 96, 32, 2, picture);
			Frames none = Frames.Render(stunt, "Hi", 96, 32, 2);

			Assert.Equal(Color.Black.ToArgb(), colour.Last.GetPixel(10, 10).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), image.Last.GetPixel(10, 10).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), none.Last.GetPixel(10, 10).ToArgb());
		}

		[Theory]
		[InlineData(96, 32, 12, 1)]
		[InlineData(160, 96, 6, 2)]
		[InlineData(192, 96, 3, 3)]
		public void LftRgtTellsTheHostWhenTheTextIsTooLong(int width, int height, int widths, int step)
		{
			// The allowed length, in sign widths, shrinks as the sign grows; the step grows.
			string text = Long;
			// Repeats the caption while it still fits in widths sign widths, e.g. 12 * 96 = 1152
			// px; one more repeat makes it too long.
			while (TextWidth(text + " " + Long) <= widths * width)
				text += " " + Long;
			string tooLong = text + " " + Long;

			Frames fits = Frames.Render("LftRgtStunt", text, width, height);
			// Positions advance by exactly step, and the last one passes the text width plus 45,
			// less one step.
			Assert.Equal(step, fits.Positions[1] - fits.Positions[0]);
			Assert.True(fits.Positions.Last() > TextWidth(text) + 45 - step);
			// No window titled LedSign is open: nothing is sent and nothing throws.
			Assert.Equal(0, Frames.Render("LftRgtStunt", tooLong, width, height).Count);
		}

		[Theory]
		[MemberData(nameof(Stunts))]
		public void EveryRenderMarksOnlyItsLastPositionFinal(string stunt)
		{
			// Two renders on one instance, at every step size, wide and tall.
			foreach (int speed in new[] { 0, 18, 19 })
				foreach (Size size in new[] { new Size(96, 32), new Size(32, 96) })
				{
					Frames f = Frames.Render(stunt, "Hi", size.Width, size.Height, speed: speed, renders: 2);
					Assert.True(f.Count > 0);
					// A final flag must be true exactly where the position equals the last one. So
					// both renders end at the same position, and each marks its own end.
					Assert.Equal(f.Positions.Select(p => p == f.Positions.Last()), f.Finals);
				}
		}
	}
}
