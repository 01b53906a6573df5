using System.Drawing;
using System.Drawing.Drawing2D;

namespace StuntDll
{
	/// <summary>
	/// Moving gradient background. Each DrawBkAnimate call fills the whole area with a
	/// multi-colour gradient one step further along its direction than the call before, so one
	/// instance per render animates the background frame by frame.
	/// </summary>
	public class GradientBkStunt
	{
		int iBkPosition = 0;

		/// <summary>
		/// type picks the direction as LinearGradientMode numbers it: 0 horizontal, 1 vertical,
		/// 2 forward diagonal.
		/// </summary>
		public void DrawBkAnimate(Graphics g, int type, int width, int height)
		{
			int dx = (type == 1) ? 0 : iBkPosition;
			int dy = (type == 0) ? 0 : iBkPosition;
			// The brush tiles outside its rectangle, and the blend ends where it starts, so the
			// shifted rectangle still covers the area without a seam.
			Rectangle rec = new Rectangle(dx, dy, width, height);
			LinearGradientBrush brush = new LinearGradientBrush(rec, Color.Red, Color.Red, (LinearGradientMode)type);
			Color[] colors = { Color.Red, Color.Yellow, Color.Green, Color.Cyan, Color.Blue, Color.Magenta, Color.Red };
			float[] positions = { 0, 0.17f, 0.33f, 0.5f, 0.67f, 0.83f, 1.0f };
			ColorBlend colorBlend = new ColorBlend();
			colorBlend.Colors = colors;
			colorBlend.Positions = positions;
			brush.InterpolationColors = colorBlend;
			brush.WrapMode = WrapMode.Tile;
			g.FillRectangle(brush, 0, 0, width, height);
			brush.Dispose();

			// Two pixels a frame, wrapping once the gradient has moved a whole period along x
			// (along y for the vertical type), so the wrap does not show.
			iBkPosition = (iBkPosition + 2) % ((type == 1) ? height : width);
		}
	}
}
