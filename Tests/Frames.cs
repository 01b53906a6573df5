using System;
using System.Collections.Generic;
using System.Drawing;
using StuntDll;

namespace LedSign.Tests
{
	/// <summary>
	/// Renders a caption with one StuntDll class, subscribed the way the editor subscribes, and
	/// keeps a copy of every frame sent through SendImage (the stunts redraw one bitmap).
	/// </summary>
	public class Frames
	{
		public static readonly Font Caption = new Font("DejaVu Sans", 16);
		public static readonly Color Back = Color.Black;
		public static readonly Color Ink = Color.White;

		public readonly List<Bitmap> Images = new List<Bitmap>();
		public readonly List<int> Positions = new List<int>();
		public readonly List<bool> Finals = new List<bool>();
		public readonly List<int> Intervals = new List<int>();

		public void Add(Bitmap bmp, int position, bool final, int interval)
		{
			Images.Add(new Bitmap(bmp));
			Positions.Add(position);
			Finals.Add(final);
			Intervals.Add(interval);
		}

		public int Count { get { return Images.Count; } }
		public Bitmap Last { get { return Images[Images.Count - 1]; } }

		/// <summary>Only the last frame carries the final flag.</summary>
		public bool OnlyLastFinal
		{
			get { return Count > 0 && Finals.IndexOf(true) == Count - 1; }
		}

		/// <summary>
		/// option is the background direction (JumpStunt, LftRgtStunt, MoveUpStunt) or the blinds
		/// direction (StaticBlindsStunt); white text on black unless fontColType is not 1. renders
		/// is how many times the same instance renders, one after the other.
		/// </summary>
		public static Frames Render(string stunt, string text, int width, int height, int backgroundType = 1,
			Image picture = null, int speed = 0, int option = 0, int fontColType = 1, int renders = 1)
		{
			Frames f = new Frames();
			switch (stunt)
			{
				case "DisAHide":
					DisAHide dis = new DisAHide();
					dis.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						dis.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed);
					break;
				case "FlashStunt":
					FlashStunt flash = new FlashStunt();
					flash.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						flash.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed);
					break;
				case "JumpStunt":
					JumpStunt jump = new JumpStunt();
					jump.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						jump.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed, option);
					break;
				case "LftRgtStunt":
					LftRgtStunt lftRgt = new LftRgtStunt();
					lftRgt.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						lftRgt.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed, option);
					break;
				case "MoveUpStunt":
					MoveUpStunt moveUp = new MoveUpStunt();
					moveUp.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						moveUp.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed, option);
					break;
				case "RotateStunt":
					RotateStunt rotate = new RotateStunt();
					rotate.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						rotate.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed);
					break;
				case "StaticBlindsStunt":
					StaticBlindsStunt blinds = new StaticBlindsStunt();
					blinds.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						blinds.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed, option);
					break;
				case "UpDownStunt":
					UpDownStunt upDown = new UpDownStunt();
					upDown.SendImage += f.Add;
					for (int i = 0; i < renders; i++)
						upDown.renderTxtAnimation(text, 0, width, height, backgroundType, Back, picture, Caption, fontColType, Ink, speed);
					break;
				default:
					throw new ArgumentException(stunt);
			}
			return f;
		}

		/// <summary>The pixels of bmp for which test holds.</summary>
		public static List<Point> Where(Bitmap bmp, Func<Color, bool> test)
		{
			List<Point> points = new List<Point>();
			for (int y = 0; y < bmp.Height; y++)
				for (int x = 0; x < bmp.Width; x++)
					if (test(bmp.GetPixel(x, y)))
						points.Add(new Point(x, y));
			return points;
		}

		public static bool IsInk(Color c)
		{
			return c.R > 200 && c.G > 200 && c.B > 200;
		}

		public static bool IsBack(Color c)
		{
			return c.R < 30 && c.G < 30 && c.B < 30;
		}

		/// <summary>Mean x and y of the white text pixels; NaN when there are none.</summary>
		public static PointF InkCentre(Bitmap bmp)
		{
			List<Point> ink = Where(bmp, IsInk);
			float x = 0, y = 0;
			foreach (Point p in ink)
			{
				x += p.X;
				y += p.Y;
			}
			return new PointF(x / ink.Count, y / ink.Count);
		}
	}
}
