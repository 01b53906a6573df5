/*
 * One theory per text effect, mostly rendering Hi on a wide 96x32 and a tall 32x96 sign through
 * Frames.Render. The tests pin frame counts, the final flag and where white ink lies in chosen
 * frames, and InkCentre follows the text's movement. StaticBlindsStunt and TurnStunt are driven
 * directly so that their bmp field can be read afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using StuntDll;
using Xunit;

namespace LedSign.Tests
{
	/// <summary>One test a text effect: a caption on a small sign, horizontal (wide) and standing (tall).</summary>
	public class StuntTests
	{
		/// <summary>
		/// High red and green with low blue, which neither the white ink nor the black background
		/// matches.
		/// </summary>
		static bool Yellowish(Color c)
		{
			return c.R > 150 && c.G > 150 && c.B < 100;
		}

		[Theory]
		[InlineData(96, 32)]
		[InlineData(32, 96)]
		public void DisAHideFadesTheTextInAndOutThroughItsColours(int width, int height)
		{
			// Background type 0; the count is 76 on both sign shapes.
			Frames f = Frames.Render("DisAHide", "Hi", width, height, 0);

			Assert.Equal(76, f.Count);
			Assert.True(f.OnlyLastFinal);
			// Alpha 0 on the first frame, full white at frame 17, then the next colour, yellow.
			Assert.Empty(Frames.Where(f.Images[0], c => !Frames.IsBack(c)));
			Assert.NotEmpty(Frames.Where(f.Images[17], Frames.IsInk));
			Assert.NotEmpty(Frames.Where(f.Images[18], Yellowish));
			// Frame 18 holds no white at all: the change to yellow is complete in one frame.
			Assert.Empty(Frames.Where(f.Images[18], Frames.IsInk));
		}

		[Theory]
		[InlineData(96, 32)]
		[InlineData(32, 96)]
		public void FlashSlidesRainbowColoursOverStillTextOnAMovingGradient(int width, int height)
		{
			Frames gradient = Frames.Render("FlashStunt", "Hi", width, height, 0, fontColType: 0);
			Assert.Equal(154, gradient.Count);
			Assert.True(gradient.OnlyLastFinal);
			// Type 0 moves the background, so the corner pixel differs between frames 0 and 10.
			Assert.NotEqual(gradient.Images[0].GetPixel(0, 0), gradient.Images[10].GetPixel(0, 0));

			// With type 1, the set of non-black pixels is the same at frames 0 and 30, so the text
			// stands still, yet some of those pixels change colour.
			Frames rainbow = Frames.Render("FlashStunt", "Hi", width, height, 1, fontColType: 0);
			List<Point> text = Frames.Where(rainbow.Images[0], c => !Frames.IsBack(c));
			Assert.NotEmpty(text);
			Assert.Equal(text, Frames.Where(rainbow.Images[30], c => !Frames.IsBack(c)));
			Assert.Contains(text, p => rainbow.Images[0].GetPixel(p.X, p.Y) != rainbow.Images[30].GetPixel(p.X, p.Y));
		}

		/// <summary>
		/// Colour of the first non-background pixel in row order; it throws when the frame is all
		/// background.
		/// </summary>
		static Color TextColour(Bitmap bmp)
		{
			Point p = Frames.Where(bmp, c => !Frames.IsBack(c))[0];
			return bmp.GetPixel(p.X, p.Y);
		}

		[Theory]
		[InlineData(96, 32)]
		[InlineData(32, 96)]
		public void JumpRampsTheTextRedGreenBlueOverANeonSweep(int width, int height)
		{
			Frames f = Frames.Render("JumpStunt", "Hi", width, height, 1, fontColType: 0);
			Assert.Equal(48, f.Count);
			// Positions 252, 420 and 693: red, then green over red, then blue over green.
			Color red = TextColour(f.Images[12]);
			Color green = TextColour(f.Images[20]);
			Color blue = TextColour(f.Images[33]);
			Assert.True(red.R > 200 && red.G < 50 && red.B < 50, red.ToString());
			Assert.True(green.G > green.R && green.B < 50, green.ToString());
			Assert.True(blue.B > blue.G && blue.R < 50, blue.ToString());

			// Background type 0 shows yellowish pixels by frame 5.
			Frames neon = Frames.Render("JumpStunt", "Hi", width, height, 0);
			Assert.NotEmpty(Frames.Where(neon.Images[5], Yellowish));
		}

		[Theory]
		[InlineData(96, 32)]
		[InlineData(32, 96)]
		public void LftRgtScrollsTheTextAcrossTheSign(int width, int height)
		{
			Frames f = Frames.Render("LftRgtStunt", "Hi", width, height, 1);

			Assert.Equal(142, f.Count);
			Assert.True(f.OnlyLastFinal);
			// The first frame has no white, so the text starts outside the sign.
			Assert.Empty(Frames.Where(f.Images[0], Frames.IsInk));
			// The text comes in at the far edge and travels to the near one.
			PointF early = Frames.InkCentre(f.Images[30]);
			PointF late = Frames.InkCentre(f.Images[90]);
			// Wide signs scroll along x and tall ones along y, by more than 40 px between frames
			// 30 and 90.
			if (width > height)
				Assert.True(early.X > late.X + 40, early + " " + late);
			else
				Assert.True(early.Y > late.Y + 40, early + " " + late);
		}

		[Theory]
		[InlineData(96, 32)]
		[InlineData(32, 96)]
		public void MoveUpBringsTheTextToTheCentreHoldsItAndLetsItLeave(int width, int height)
		{
			Frames f = Frames.Render("MoveUpStunt", "Hi", width, height, 1);

			Assert.Equal(97, f.Count);
			Assert.True(f.OnlyLastFinal);
			Assert.Equal(0, f.Positions[0]);
			// Positions fall by one a frame, from 0 to -96 at the last of the 97.
			Assert.Equal(-96, f.Positions[96]);
			Assert.Empty(Frames.Where(f.Images[0], Frames.IsInk));
			Assert.Empty(Frames.Where(f.Last, Frames.IsInk));
			// Coming in at frame 16, held from 32 to 64, going out at 80.
			PointF coming = Frames.InkCentre(f.Images[16]);
			PointF held = Frames.InkCentre(f.Images[40]);
			PointF going = Frames.InkCentre(f.Images[80]);
			// Frames 40 and 60 have the same ink centre, so the held text does not move.
			Assert.Equal(held, Frames.InkCentre(f.Images[60]));
			if (width > height)
			{
				Assert.True(coming.Y > held.Y && held.Y > going.Y, coming + " " + held + " " + going);
				Assert.InRange(held.Y, height / 2 - 3, height / 2 + 3);
			}
			else
			{
				Assert.True(coming.X > held.X && held.X > going.X, coming + " " + held + " " + going);
				Assert.InRange(held.X, width / 2 - 3, width / 2 + 3);
			}
		}

		[Theory]
		[InlineData(96, 32)]
		[InlineData(32, 96)]
		public void RotateHoldsWideTextAndTurnsTallTextOverNeonChevrons(int width, int height)
		{
			Frames f = Frames.Render("RotateStunt", "Hi", width, height, 0);

			Assert.Equal(72, f.Count);
			Assert.True(f.OnlyLastFinal);
			// Some pixel that is neither ink nor background lies in the lower half: the chevrons.
			Assert.Contains(Frames.Where(f.Images[0], c => !Frames.IsBack(c) && !Frames.IsInk(c)), p => p.Y > height / 2);
			List<Point> first = Frames.Where(f.Images[0], Frames.IsInk);
			PointF centre = Frames.InkCentre(f.Images[0]);
			Assert.InRange(centre.X, width / 2 - 4, width / 2 + 4);
			Assert.InRange(centre.Y, height / 2 - 4, height / 2 + 4);
			// Frame 17 keeps the wide sign's ink in place but has moved the tall sign's.
			if (width >= height)
				Assert.Equal(first, Frames.Where(f.Images[17], Frames.IsInk));
			else
				Assert.NotEqual(first, Frames.Where(f.Images[17], Frames.IsInk));
		}

		[Theory]
		[InlineData(100, 40, 0)]
		[InlineData(100, 40, 1)]
		[InlineData(100, 40, 2)]
		[InlineData(100, 40, 3)]
		[InlineData(100, 40, 4)]
		[InlineData(100, 40, 5)]
		[InlineData(40, 100, 0)]
		[InlineData(40, 100, 1)]
		[InlineData(40, 100, 2)]
		[InlineData(40, 100, 3)]
		[InlineData(40, 100, 4)]
		[InlineData(40, 100, 5)]
		public void StaticBlindsRevealsTheText(int width, int height, int direction)
		{
			// Six directions on both shapes. It is subscribed by hand so that blinds.bmp can be
			// read after the render.
			StaticBlindsStunt blinds = new StaticBlindsStunt();
			Frames f = new Frames();
			blinds.SendImage += f.Add;
			blinds.renderTxtAnimation("Hi", 0, width, height, 1, Frames.Back, null, Frames.Caption, 1, Frames.Ink, 0, direction);

			Assert.False(f.Finals[0]);
			Assert.True(f.Finals[f.Count - 1]);
			// The last frame is the whole text picture, one on the way is not.
			List<Point> text = Frames.Where(blinds.bmp, Frames.IsInk);
			Assert.NotEmpty(text);
			Assert.Equal(text, Frames.Where(f.Last, Frames.IsInk));
			Assert.Contains(f.Images, frame => !Frames.Where(frame, Frames.IsInk).SequenceEqual(text));
		}

		[Fact]
		public void TurnDrawsTheTextUpsideDownIntoBmp()
		{
			TurnStunt turn = new TurnStunt();
			turn.renderTxtAnimationToTiffFileStuntTurn("T", 0, 96, 32, 1, Frames.Back, null, Frames.Caption, 1, Frames.Ink, 0);

			Assert.Equal(new Size(96, 32), turn.bmp.Size);
			List<Point> red = Frames.Where(turn.bmp, c => c.R > 200 && c.G < 80);
			Assert.NotEmpty(red);
			// The bar of the T, the fullest row, is now at the bottom of the glyph.
			int top = red.Min(p => p.Y);
			int bottom = red.Max(p => p.Y);
			// Finds the row with the most red pixels; the strict > keeps the upper row on ties.
			int fullest = 0, most = 0;
			for (int y = top; y <= bottom; y++)
			{
				int n = red.FindAll(p => p.Y == y).Count;
				if (n > most)
				{
					most = n;
					fullest = y;
				}
			}
			// The fullest row lies below the glyph's middle, so the bar is at the bottom. That
			// middle falls in rows 12 to 20 of 32.
			Assert.True(fullest > (top + bottom) / 2, top + " " + fullest + " " + bottom);
			Assert.InRange((top + bottom) / 2, 12, 20);
		}

		[Fact]
		public void TurnKeepsTheStandingResultInBmp()
		{
			TurnStunt turn = new TurnStunt();
			// No SendImage subscriber here; the result is read from bmp, which is sized like the
			// panel.
			turn.renderTxtAnimationToTiffFileStuntTurn("T", 0, 32, 96, 1, Frames.Back, null, Frames.Caption, 1, Frames.Ink, 0);

			Assert.NotNull(turn.bmp);
			Assert.Equal(new Size(32, 96), turn.bmp.Size);
			// The last pass copies the picture, as wide as the panel, into its middle third.
			Assert.Contains(Frames.Where(turn.bmp, c => c.R > 200 && c.G < 80), p => p.Y >= 32 && p.Y < 64);
		}

		[Theory]
		[InlineData(96, 32)]
		[InlineData(32, 96)]
		public void UpDownSlidesTheTextInHoldsItAndSlidesItOutUnderSnow(int width, int height)
		{
			Frames f = Frames.Render("UpDownStunt", "Hi", width, height, 1);

			// Same 97 frames as MoveUpStunt, starting at position 0, with no ink on the first or
			// last frame.
			Assert.Equal(97, f.Count);
			Assert.True(f.OnlyLastFinal);
			Assert.Equal(0, f.Positions[0]);
			Assert.Empty(Frames.Where(f.Images[0], Frames.IsInk));
			Assert.Empty(Frames.Where(f.Last, Frames.IsInk));
			PointF coming = Frames.InkCentre(f.Images[16]);
			PointF held = Frames.InkCentre(f.Images[48]);
			PointF going = Frames.InkCentre(f.Images[80]);
			// Opposite to MoveUpStunt: from frame 16 through 48 to 80 the centre moves down on
			// wide signs and right on tall ones.
			if (width > height)
				Assert.True(coming.Y < held.Y && held.Y < going.Y, coming + " " + held + " " + going);
			else
				Assert.True(coming.X < held.X && held.X < going.X, coming + " " + held + " " + going);

			// Background type 0: snowflakes, coloured from a soft palette, fall over the picture.
			Frames snow = Frames.Render("UpDownStunt", "Hi", width, height, 0);
			// Flakes start at random places and times, so any frame from the thirtieth on may show them.
			Assert.Contains(snow.Images.Skip(30), frame => Frames.Where(frame, c => !Frames.IsBack(c) && !Frames.IsInk(c)).Count > 0);
		}
	}
}
