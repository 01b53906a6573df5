/*
 * Animates one firework on a supplied Graphics surface, advancing one frame per call. The
 * constructor and DrawAllFireWorks run the same step. While top is below the burst height point.Y,
 * the rocket dot is erased, moved up 10 pixels and redrawn. After that, each call advances the
 * burst by one frame instead. Erasing repaints dots in black, so it only hides them on a black
 * surface.
 */
using System;
using System.Drawing;
namespace StuntDll
{
    public class Fire
    {
        /// <summary>
        /// Sixteen rays by six slots; each slot keeps a spark's last drawn position so it can be
        /// painted over later. Slots start at (0,0).
        /// </summary>
        Point[,] ps = new Point[16, 6];
        Color[] cs = { Color.Blue, Color.Yellow, Color.Red, Color.Pink, Color.Green };
        const float fFireSize = 2;
        Color cBackColor = Color.Black;//设置背景色
        private Point point; private int top;
        private Graphics g; private int blastCount; private Color color;
        private Random r = new Random();
        public Fire(int _x, int _y, int _top, Color c, Graphics _g)
        {
            point = new Point(_x, _y);
            top = _top;
            g = _g;
            color = c;

            if (top > point.Y)
            {
                eraser();
                top -= 10;
                draw();
            }
            else
            {
                eraser();
                blast();
            }
        }
        public void DrawAllFireWorks()
        {
            if (top > point.Y)
            {
                eraser();
                top -= 10;
                draw();
            }
            else
            {
                eraser();
                blast();
            }
        }
        private void draw()
        {
            float x = point.X;
            float y = top;
            using (SolidBrush brush = new SolidBrush(color))
                g.FillEllipse(brush, x, y, fFireSize, fFireSize);
        }
        private void eraser()
        {
            float x = point.X;
            float y = top;
            using (SolidBrush brush = new SolidBrush(cBackColor))
                g.FillEllipse(brush, x, y, fFireSize, fFireSize);
        }
        private void blast()
        {
            blastCount++;
            for (int i = 0; i < 16; i++)
            {
                double _x = Math.Abs(Math.Sin(i * Math.PI / 8));
                double _y = Math.Abs(Math.Cos(i * Math.PI / 8));
                // Quadrant signs, for example: i=0 gives sin 0, cos 1, _i=1, _j=-1, so the spark
                // moves right; i=4 gives sin 1, cos 0, so it moves up.
                int _i = (i <= 4 || i >= 12) ? 1 : -1;
                int _j = (i <= 8) ? -1 : 1;
                // Cycling through six slots erases the spark drawn six frames earlier, leaving a
                // trail of up to six dots per ray.
                int ndx = blastCount % 6;

                drawPoint(ps[i, ndx], cBackColor);
                ps[i, ndx].X = Convert.ToInt32(point.X + 3 + _i * blastCount * 2 * _y);
                // Integer division adds a slow downward drift; for example, blastCount 9 adds 3
                // pixels.
                ps[i, ndx].Y = Convert.ToInt32(point.Y + 3 + _j * blastCount * 2 * _x + (blastCount / 3));
                Color c = cs[r.Next(0, 5)];

                drawPoint(ps[i, ndx], c);

            }
            // From frame 200 on, every stored spark is erased right after drawing, so the burst
            // disappears.
            if (blastCount >= 200)
            {
                for (int m = 0; m < 16; m++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        drawPoint(ps[m, j], cBackColor);
                    }
                }
            }
        }
        private void drawPoint(Point p, Color c)
        {
            float x, y;
            x = p.X;
            y = p.Y;
            using (SolidBrush brush = new SolidBrush(c))
                g.FillEllipse(brush, x, y, fFireSize, fFireSize);
        }

    }
}
