/*
 * Paints one frame of an animated stripe effect onto a Graphics object each time NeonStunt is
 * called, reading the given point as the width and height of the area to fill. The longer side
 * decides the layout: when the width is at least the height, strip patterns run across the width,
 * otherwise down the height. Patterns 0 and 1 keep a travel counter and a direction flag in the
 * instance, so successive calls slide a group of yellow-glowing stripes in and then out, and the
 * return value reports when a sweep ends. Pattern 3 uses its own vertical offset field to scroll
 * stacked coloured chevrons downward.
 */
namespace StuntDll
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Holds per-instance animation state, so each effect that animates on its own needs its own
    /// instance; only the palette is static and shared by all instances.
    /// </summary>
    public class Neon
    {
        /// <summary>
        /// Palette indexed by chevron number in pattern 3; NeonStunt overwrites all ten entries on
        /// every call, so changes made from outside last only until the next call.
        /// </summary>
        public static Color[] colorArray = new Color[10];
        /// <summary>
        /// Distance in pixels the stripe group has moved in the current sweep of patterns 0 and 1;
        /// it grows by one strip or band size per call and returns to 0 when a phase ends. Both
        /// patterns share it, so switching pattern mid-sweep continues from the same distance.
        /// </summary>
        private int NeonStripwidth;
        /// <summary>
        /// Sweep direction for patterns 0 and 1: true while the stripes are entering the area,
        /// false while they leave it. Pattern 3 also flips it on every call.
        /// </summary>
        private bool NeonStripAdd;
        /// <summary>
        /// Vertical offset of the chevron stack in pattern 3; starts at 0, rises by a fifth of the
        /// height per call and jumps to minus twice the height once it passes the height.
        /// </summary>
        private int YLine;

        /// <summary>
        /// Starts in the entering phase with zero travel and YLine at 0.
        /// </summary>
        public Neon()
        {
            this.NeonStripAdd = true;
        }

        /// <summary>
        /// Draws one frame and returns a status code. itype selects the pattern: -1 static
        /// blue-edged stripes, 0 sweeping strips, 1 sweeping bands, 2 (only when taller than wide)
        /// static bands, 3 scrolling chevrons; any other value draws nothing. Returns -1 from
        /// pattern -1 and at the end of pattern 0's leaving phase, 2 from pattern 2 and at the end
        /// of pattern 1's leaving phase, 1 when landscape pattern 1 finishes entering, and 0
        /// otherwise. point is read as a size, not a position.
        /// </summary>
        public int NeonStunt(Graphics g, int itype, Point point, Color backcol)
        {
            int x = point.X;
            int y = point.Y;
            colorArray[0] = Color.LightSeaGreen;
            colorArray[1] = Color.LightGreen;
            colorArray[2] = Color.LightPink;
            colorArray[3] = Color.LightSalmon;
            colorArray[4] = Color.LightSkyBlue;
            colorArray[5] = Color.BlueViolet;
            colorArray[6] = Color.GreenYellow;
            colorArray[7] = Color.YellowGreen;
            colorArray[8] = Color.OrangeRed;
            colorArray[9] = Color.Orange;
            // Clears any transform left on g, so pattern 3's translations start from the origin
            // and earlier transforms do not shift the strips.
            g.ResetTransform();
            int width = 16;
            int bandSize = 10;
            // Landscape or square areas: 16 strips divide the width and 10 bands divide the
            // height.
            if (x >= y)
            {
                // Strip width in pixels, with the division remainder folded into stripOffset. For
                // example, x = 200 gives width 12 and remainder 8, so stripOffset = 8 - 12 = -4.
                width = x / width;
                int stripOffset = (x % 16) - width;
                // An exact division needs no correction, so the offset is forced to 0 rather than
                // minus a full strip.
                if ((x % 16) == 0)
                {
                    stripOffset = 0;
                }
                // Band height and its correction, computed like the strips: y = 105 gives bandSize
                // 10 and bandOffset 5 - 10 = -5, while y = 100 gives bandOffset 0.
                bandSize = y / 10;
                int bandOffset = (y % 10) - bandSize;
                if ((y % 10) == 0)
                {
                    bandOffset = 0;
                }
                switch (itype)
                {
                    // Static pattern: 17 strips side by side, each blue at its edges and yellow in
                    // its middle; the instance state is left unchanged.
                    case -1:
                    {
                        for (int i = 0; i <= 16; i++)
                        {
                            Rectangle rect = new Rectangle(i * width, 0, width, y);
                            // The Red and Yellow constructor colours are replaced by the
                            // InterpolationColors blend assigned below.
                            LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Horizontal);
                            Color[] colors = new Color[] { Color.Blue, Color.Yellow, Color.Yellow, Color.Blue };
                            // Positions are fractions of the strip width: blue at 0 and 1, solid
                            // yellow from 0.2 to 0.8.
                            float[] positions = new float[] { 0f, 0.2f, 0.8f, 1f };
                            ColorBlend blend = new ColorBlend();
                            blend.Colors = colors;
                            blend.Positions = positions;
                            brush.InterpolationColors = blend;
                            g.FillRectangle(brush, rect);
                            brush.Dispose();
                        }
                        // Returns before the final ResetTransform, which is not needed here
                        // because this path applies no transform.
                        return -1;
                    }
                    case 0:
                    {
                        // Entering phase: the group of 17 strips starts one full width left of the
                        // area and moves right by one strip per call.
                        if (this.NeonStripAdd)
                        {
                            for (int i = 0; i <= 16; i++)
                            {
                                // Left edge = -x + stripOffset + i*width + travel. With x = 200,
                                // width 12, stripOffset -4 and travel 204, strip i starts at 12*i,
                                // so the last entering frame covers 0 to 204.
                                Rectangle rect = new Rectangle(((-x + stripOffset) + (i * width)) + this.NeonStripwidth, 0, width, y);
                                LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Horizontal);
                                Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                                // Each strip ramps from transparent to yellow over its first
                                // tenth, then fades back to transparent across the remaining nine
                                // tenths, giving a sharp leading glow and a long tail.
                                float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                                ColorBlend blend = new ColorBlend();
                                blend.Colors = colors;
                                blend.Positions = positions;
                                brush.InterpolationColors = blend;
                                g.FillRectangle(brush, rect);
                                brush.Dispose();
                            }
                            // Strict comparison: with x = 200, travel runs 0, 12, ..., 204, and
                            // the call that draws at 204 flips to the leaving phase, so entering
                            // takes 18 calls and each of them returns 0.
                            if (this.NeonStripwidth < x)
                            {
                                this.NeonStripwidth += width;
                            }
                            else
                            {
                                this.NeonStripAdd = !this.NeonStripAdd;
                                this.NeonStripwidth = 0;
                            }
                        }
                        else
                        {
                            // Leaving phase: the strips start at the left edge and move right out
                            // of the area.
                            for (int i = 0; i <= 16; i++)
                            {
                                Rectangle rect = new Rectangle((i * width) + this.NeonStripwidth, 0, width, y);
                                LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Horizontal);
                                Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                                float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                                ColorBlend blend = new ColorBlend();
                                blend.Colors = colors;
                                blend.Positions = positions;
                                brush.InterpolationColors = blend;
                                g.FillRectangle(brush, rect);
                                brush.Dispose();
                            }
                            // Uses <= where the entering test uses <; once travel exceeds x the
                            // sweep ends.
                            if (this.NeonStripwidth <= x)
                            {
                                this.NeonStripwidth += width;
                            }
                            else
                            {
                                // Flips back to the entering phase with travel reset, so the next
                                // call restarts the whole sweep; -1 tells the caller the pattern
                                // finished.
                                this.NeonStripAdd = !this.NeonStripAdd;
                                this.NeonStripwidth = 0;
                                g.ResetTransform();
                                return -1;
                            }
                        }
                        break;
                    }
                    case 1:
                    {
                        // Landscape pattern 1 moves 11 full-width bands upward from below the
                        // bottom edge.
                        if (this.NeonStripAdd)
                        {
                            for (int i = 0; i <= 10; i++)
                            {
                                // Top edge = 2y - bandOffset - i*bandSize - travel. With y = 100
                                // and bandSize 10, travel 0 places the bands from 200 down to 100,
                                // all below the area; at travel 100 they sit from 100 down to 0.
                                Rectangle rect = new Rectangle(0, (((2 * y) - bandOffset) - (i * bandSize)) - this.NeonStripwidth, x, bandSize);
                                LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Vertical);
                                Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                                float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                                ColorBlend blend = new ColorBlend();
                                blend.Colors = colors;
                                blend.Positions = positions;
                                brush.InterpolationColors = blend;
                                g.FillRectangle(brush, rect);
                                brush.Dispose();
                            }
                            // When travel reaches y the bands fill the area; the phase flips and 1
                            // is returned instead of the usual 0.
                            if (this.NeonStripwidth < y)
                            {
                                this.NeonStripwidth += bandSize;
                            }
                            else
                            {
                                this.NeonStripAdd = !this.NeonStripAdd;
                                this.NeonStripwidth = 0;
                                return 1;
                            }
                        }
                        else
                        {
                            for (int i = 0; i <= 10; i++)
                            {
                                // Leaving phase: bands start stacked upward from y and rise off
                                // the top by one band per call.
                                Rectangle rect = new Rectangle(0, y - ((i * bandSize) + this.NeonStripwidth), x, bandSize);
                                LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Vertical);
                                Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                                float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                                ColorBlend blend = new ColorBlend();
                                blend.Colors = colors;
                                blend.Positions = positions;
                                brush.InterpolationColors = blend;
                                g.FillRectangle(brush, rect);
                                brush.Dispose();
                            }
                            // Ends once travel passes y, then resets the state and returns 2.
                            if (this.NeonStripwidth <= y)
                            {
                                this.NeonStripwidth += bandSize;
                            }
                            else
                            {
                                this.NeonStripAdd = !this.NeonStripAdd;
                                this.NeonStripwidth = 0;
                                g.ResetTransform();
                                return 2;
                            }
                        }
                        break;
                    }
                    case 3:
                    {
                        // Initial brush, disposed and replaced before each chevron is filled; the
                        // last replacement is disposed after the branch.
                        SolidBrush brush = new SolidBrush(Color.Red);
                        // Toggles the shared direction flag on every call, so running pattern 3
                        // changes which phase a later pattern 0 or 1 call draws.
                        this.NeonStripAdd = !this.NeonStripAdd;
                        // While the offset is at most the height, the stack moves down a fifth of
                        // the height each call; once it has passed, it is set to -2y and the frame
                        // draws nothing.
                        if (this.YLine <= point.Y)
                        {
                            // For example, y = 100: YLine goes 20, 40, ..., 120; the next call
                            // resets it to -200, and it then climbs again from -180.
                            this.YLine += point.Y / 5;
                            // The stack's starting offset; translations accumulate on g, so each
                            // later TranslateTransform shifts relative to this one.
                            g.TranslateTransform(0f, this.YLine);
                            // Draws y/5 chevrons, each one fifth of the height below the previous
                            // one because the translation inside the loop accumulates.
                            for (int i = 0; i < (y / 5); i++)
                            {
                                g.TranslateTransform(0f, point.Y / 5);
                                GraphicsPath path = new GraphicsPath();
                                // Eight-point downward-pointing chevron as wide as the area: its
                                // top edge is at 0, its outer arms run from a fifth of the height
                                // at the sides to the full height between 2/5 and 3/5 of the
                                // width, and the inner notch sits at 4/5 of the height.
                                path.AddPolygon(new Point[] { new Point(0, 0), new Point(0, point.Y / 5), new Point((point.X * 2) / 5, point.Y), new Point((point.X * 3) / 5, point.Y), new Point(point.X, point.Y / 5), new Point(point.X, 0), new Point((point.X * 3) / 5, (point.Y * 4) / 5), new Point((point.X * 2) / 5, (point.Y * 4) / 5) });
                                brush.Dispose();
                                // Colours cycle through the ten palette entries by chevron index.
                                brush = new SolidBrush(colorArray[i % colorArray.Length]);
                                g.FillPath(brush, path);
                                path.Dispose();
                            }
                        }
                        else
                        {
                            // Resets without drawing; the next call restarts the climb from -2y.
                            this.YLine = -2 * point.Y;
                        }
                        brush.Dispose();
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
            }
            else
            {
                // Portrait areas swap roles: 16 strips divide the height and 10 bands divide the
                // width, with the same remainder corrections as above.
                width = y / 16;
                int stripOffset = (y % 16) - width;
                if ((y % 16) == 0)
                {
                    stripOffset = 0;
                }
                bandSize = x / 10;
                int bandOffset = (x % 10) - bandSize;
                if ((x % 10) == 0)
                {
                    bandOffset = 0;
                }
                switch (itype)
                {
                    // Same static pattern as in landscape, but with the stripes stacked vertically
                    // and a vertical gradient.
                    case -1:
                    {
                        for (int i = 0; i <= 16; i++)
                        {
                            Rectangle rect = new Rectangle(0, i * width, x, width);
                            LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Vertical);
                            Color[] colors = new Color[] { Color.Blue, Color.Yellow, Color.Yellow, Color.Blue };
                            float[] positions = new float[] { 0f, 0.2f, 0.8f, 1f };
                            ColorBlend blend = new ColorBlend();
                            blend.Colors = colors;
                            blend.Positions = positions;
                            brush.InterpolationColors = blend;
                            g.FillRectangle(brush, rect);
                            brush.Dispose();
                        }
                        return -1;
                    }
                    case 0:
                    {
                        // Entering phase of portrait pattern 0: strips descend from above the top
                        // edge by one strip height per call. Unlike the landscape version, the end
                        // of this phase breaks, so it returns 0.
                        if (this.NeonStripAdd)
                        {
                            for (int i = 0; i <= 16; i++)
                            {
                                Rectangle rect = new Rectangle(0, ((-y + stripOffset) + (i * width)) + this.NeonStripwidth, x, width);
                                LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Vertical);
                                Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                                float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                                ColorBlend blend = new ColorBlend();
                                blend.Colors = colors;
                                blend.Positions = positions;
                                brush.InterpolationColors = blend;
                                g.FillRectangle(brush, rect);
                                brush.Dispose();
                            }
                            if (this.NeonStripwidth < y)
                            {
                                this.NeonStripwidth += width;
                                break;
                            }
                            this.NeonStripAdd = !this.NeonStripAdd;
                            this.NeonStripwidth = 0;
                            break;
                        }
                        // Leaving phase, reached only when the flag is false, because the entering
                        // branch always breaks.
                        for (int i = 0; i <= 16; i++)
                        {
                            Rectangle rect = new Rectangle(0, (i * width) + this.NeonStripwidth, x, width);
                            LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Vertical);
                            Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                            float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                            ColorBlend blend = new ColorBlend();
                            blend.Colors = colors;
                            blend.Positions = positions;
                            brush.InterpolationColors = blend;
                            g.FillRectangle(brush, rect);
                            brush.Dispose();
                        }
                        // Once travel exceeds y the sweep ends and -1 is returned, as in the
                        // landscape version.
                        if (this.NeonStripwidth <= y)
                        {
                            this.NeonStripwidth += width;
                            break;
                        }
                        this.NeonStripAdd = !this.NeonStripAdd;
                        this.NeonStripwidth = 0;
                        g.ResetTransform();
                        return -1;
                    }
                    // Static pattern present only in the portrait layout: 13 vertical bands of
                    // bandSize with the fading yellow gradient. A landscape call with 2 falls to
                    // default and draws nothing.
                    case 2:
                    {
                        for (int i = 0; i <= 12; i++)
                        {
                            Rectangle rect = new Rectangle(i * bandSize, 0, bandSize, y);
                            LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Horizontal);
                            Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                            float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                            ColorBlend blend = new ColorBlend();
                            blend.Colors = colors;
                            blend.Positions = positions;
                            brush.InterpolationColors = blend;
                            g.FillRectangle(brush, rect);
                            brush.Dispose();
                        }
                        return 2;
                    }
                    case 1:
                    {
                        // Portrait pattern 1 moves 11 full-height bands leftward from beyond the
                        // right edge; the end of entering breaks and returns 0, not 1 as in
                        // landscape.
                        if (this.NeonStripAdd)
                        {
                            for (int i = 0; i <= 10; i++)
                            {
                                // Left edge = 2x - bandOffset - i*bandSize - travel, the
                                // horizontal counterpart of the landscape formula.
                                Rectangle rect = new Rectangle((((2 * x) - bandOffset) - (i * bandSize)) - this.NeonStripwidth, 0, bandSize, y);
                                LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Horizontal);
                                Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                                float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                                ColorBlend blend = new ColorBlend();
                                blend.Colors = colors;
                                blend.Positions = positions;
                                brush.InterpolationColors = blend;
                                g.FillRectangle(brush, rect);
                                brush.Dispose();
                            }
                            if (this.NeonStripwidth < x)
                            {
                                this.NeonStripwidth += bandSize;
                                break;
                            }
                            this.NeonStripAdd = !this.NeonStripAdd;
                            this.NeonStripwidth = 0;
                            break;
                        }
                        for (int i = 0; i <= 10; i++)
                        {
                            // Leaving phase: bands start stacked leftward from x and move off the
                            // left edge.
                            Rectangle rect = new Rectangle(x - ((i * bandSize) + this.NeonStripwidth), 0, bandSize, y);
                            LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Red, Color.Yellow, LinearGradientMode.Horizontal);
                            Color[] colors = new Color[] { Color.Transparent, Color.Yellow, Color.Yellow, Color.Transparent };
                            float[] positions = new float[] { 0f, 0.1f, 0.1f, 1f };
                            ColorBlend blend = new ColorBlend();
                            blend.Colors = colors;
                            blend.Positions = positions;
                            brush.InterpolationColors = blend;
                            g.FillRectangle(brush, rect);
                            brush.Dispose();
                        }
                        if (this.NeonStripwidth <= x)
                        {
                            this.NeonStripwidth += bandSize;
                            break;
                        }
                        this.NeonStripAdd = !this.NeonStripAdd;
                        this.NeonStripwidth = 0;
                        g.ResetTransform();
                        // Returns 2 when the portrait leaving phase ends.
                        return 2;
                    }
                    case 3:
                    {
                        // Same stepping as landscape pattern 3, except each branch disposes its
                        // own final brush before breaking.
                        SolidBrush brush = new SolidBrush(Color.Red);
                        this.NeonStripAdd = !this.NeonStripAdd;
                        if (this.YLine <= point.Y)
                        {
                            this.YLine += point.Y / 5;
                            g.TranslateTransform(0f, this.YLine);
                            for (int i = 0; i < (y / 5); i++)
                            {
                                g.TranslateTransform(0f, point.Y / 5);
                                GraphicsPath path = new GraphicsPath();
                                path.AddPolygon(new Point[] { new Point(0, 0), new Point(0, point.Y / 5), new Point((point.X * 2) / 5, point.Y), new Point((point.X * 3) / 5, point.Y), new Point(point.X, point.Y / 5), new Point(point.X, 0), new Point((point.X * 3) / 5, (point.Y * 4) / 5), new Point((point.X * 2) / 5, (point.Y * 4) / 5) });
                                brush.Dispose();
                                brush = new SolidBrush(colorArray[i % colorArray.Length]);
                                g.FillPath(brush, path);
                                path.Dispose();
                            }
                            brush.Dispose();
                            break;
                        }
                        this.YLine = -2 * point.Y;
                        brush.Dispose();
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
            }
            // Clears the translations from pattern 3 so later drawing on g is not offset.
            g.ResetTransform();
            return 0;
        }
    }
}
