/*
 * Animates falling snow on a GDI+ surface, one frame per call to DrawAllSnow. Each call may spawn
 * a flake just above the top edge, then moves every stored flake by its velocities with a random
 * sideways drift. It then drops flakes that have fallen past twice the given height and draws the
 * rest. Flakes persist in the instance list between calls, so motion appears only when the method
 * is called repeatedly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace StuntDll
{
    public class Snow
    {
        private static readonly Random Random = new Random();
        private readonly List<SnowFlake> SnowFlakes = new List<SnowFlake>();

        private int m_iWidth;
        private int m_iHeight;
        private int Tick;

        /// <summary>
        /// Draws one flake around the origin as four crossing strokes and a centre dot; the
        /// transform already set on the Graphics places, scales and turns it.
        /// </summary>
        private static void DrawSnow(Graphics g, Brush b, Pen p)
        {
            g.DrawLine(p, -6, -6, 6, 6);
            g.DrawLine(p, -6, 6, 6, -6);
            g.DrawLine(p, -8, 0, 8, 0);
            g.DrawLine(p, 0, -8, 0, 8);
            g.FillEllipse(b, -2, -2, 4, 4);
        }

        public void DrawAllSnow(Graphics g, int iWidth, int iHeight)
        {
            m_iWidth = iWidth;
            m_iHeight = iHeight;

            // Spawning is tried only on even ticks and then with chance 0.7, so about 0.35 new
            // flakes per frame on average.
            Tick += 1;

            // On even ticks, create a snowflake by chance, with color and motion values.
            if (Tick % 2 == 0 && Random.NextDouble() < 0.7)
            {
                var snowflake = new SnowFlake();
                snowflake.X = Random.Next(0, m_iWidth);
                // Y starts between -6 and -1, so a flake slides into view from above.
                snowflake.Y = Random.Next(-6, 0);
                snowflake.XVelocity = (float)(Random.NextDouble() - 0.5) * 2.0f;
                snowflake.YVelocity = (float)(Random.NextDouble() * 3.0) + 1.0f;
                snowflake.Rotation = Random.Next(0, 359);
                // Next(-3, 3) yields -3 to 2, giving -6, -4, -2, 0, 2 or 4; zero becomes 3 so
                // every flake turns.
                snowflake.RotVelocity = Random.Next(-3, 3) * 2;
                if (snowflake.RotVelocity == 0)
                    snowflake.RotVelocity = 3;
                // Scale runs from 0.75 up to just under 1.25.
                snowflake.Scale = (float)(Random.NextDouble() / 2.0) + 0.75f;
                snowflake.cr = GetRandomColor();
                SnowFlakes.Add(snowflake);
            }

            // Update snowflake motion values. Mark for deletion if out of bounds.
            var remove = new List<SnowFlake>();
            foreach (var snowflake in SnowFlakes)
            {
                snowflake.X += snowflake.XVelocity;
                snowflake.Y += snowflake.YVelocity;
                snowflake.Rotation += snowflake.RotVelocity;

                // Each frame adds up to ±0.35 of drift, then the next two lines clamp the result
                // to [-2, 2].
                snowflake.XVelocity += ((float)Random.NextDouble() - 0.5f) * 0.7f;
                snowflake.XVelocity = Math.Max(snowflake.XVelocity, -2);
                snowflake.XVelocity = Math.Min(snowflake.XVelocity, 2);

                // For a 480-pixel-high surface, a flake is removed once Y passes 960.
                if (snowflake.Y > m_iHeight * 2)
                    remove.Add(snowflake);
            }

            // Remove objects out of bounds.
            foreach (var snowflake in remove)
            {
                // Removal happens in a separate loop because the list cannot be changed while the
                // loop above enumerates it.
                SnowFlakes.Remove(snowflake);
            }

            // Rotate and draw all snowflakes.
            foreach (var snowflake in SnowFlakes)
            {
                // The reset keeps transforms from piling up across flakes. The appended steps then
                // run in order: shift by -16, scale, rotate about the origin, and move to the
                // flake's position.
                g.ResetTransform();
                g.TranslateTransform(-16.0f, -16.0f, MatrixOrder.Append);
                g.ScaleTransform(snowflake.Scale, snowflake.Scale, MatrixOrder.Append);
                g.RotateTransform(snowflake.Rotation, MatrixOrder.Append);
                g.TranslateTransform(snowflake.X, snowflake.Y, MatrixOrder.Append);
                using (SolidBrush brush = new SolidBrush(snowflake.cr))
                using (Pen pen = new Pen(snowflake.cr, 2.0f))
                    DrawSnow(g, brush, pen);
            }
        }

        // Randomize a color from a soft palette.
        public Color GetRandomColor()
        {
            var random = new Random((int)DateTime.Now.Ticks);
            var random2 = new Random(random.Next(50));

            // Red or green below 100 becomes 255. Blue makes up a total of 400, is capped at 255,
            // and also becomes 255 if below 100. For example, red 180 and green 200 give blue 20,
            // which becomes 255.
            var red = random.Next(255);
            red = red < 100 ? 255 : red;

            var green = random2.Next(255);
            green = green < 100 ? 255 : green;

            var blue = (red + green) > 400 ? 0 : 400 - red - green;
            blue = blue > 255 ? 255 : blue;
            blue = blue < 100 ? 255 : blue;
            return Color.FromArgb(red, green, blue);
        }

        public class SnowFlake : Snow
        {
            public float Rotation;
            public float RotVelocity;
            public float Scale;
            public float X;
            public float XVelocity;
            public float Y;
            public float YVelocity;
            public Color cr;
        }
    }
}
