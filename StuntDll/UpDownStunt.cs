/*
 * Renders a text string into a reusable bitmap as a series of animation frames and hands each
 * frame out through the SendImage event. renderTxtAnimation first records the target size. It then
 * picks the horizontal-text routine when the width is at least the height, and the vertical-text
 * routine otherwise. Both routines measure the text with GetTextBounds, size bmp and run a
 * position counter that slides the text in, holds it centred and slides it out. On each pass they
 * repaint the background, fill the glyph outline through DrawTextBounds, add snow for one
 * background type and raise the event. The counter lives in the TextSignPosition field so
 * GetColorFromPosition can read it, and iTiffWidth/iTiffHeight must be set by renderTxtAnimation
 * before either routine runs.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace StuntDll
{
    /// <summary>
    /// One instance owns one bmp that every frame is drawn into, so a subscriber that keeps frames
    /// has to copy them before the next pass redraws the same bitmap.
    /// </summary>
    public class UpDownStunt
    {
        /// <summary>
        /// Loop counter of the current render, kept as a field so GetColorFromPosition can read it;
        /// it runs from minus the travel length up to twice that length.
        /// </summary>
        private System.Int32 TextSignPosition;
        /// <summary>
        /// Cleared before each frame loop and passed to subscribers with every frame.
        /// </summary>
        private System.Boolean ProFinalFlag;
        /// <summary>
        /// Target frame size, written only by renderTxtAnimation; calling a render routine directly
        /// leaves these at their prior values, which are zero on a new instance.
        /// </summary>
        private System.Int32 iTiffWidth;
        private System.Int32 iTiffHeight;
        /// <summary>
        /// Frame buffer: disposed and replaced at the start of each render, then redrawn in place
        /// for every frame.
        /// </summary>
        public System.Drawing.Bitmap bmp;
        private System.Int32 imovSpeed;

        /// <summary>
        /// Receives the shared frame bitmap, the counter shifted so it starts at 0, the flag, and a
        /// value from 67 down to 16 for speeds 0–17 or 1 for speeds 18 and 19.
        /// </summary>
        public delegate void SendImageDelegate(System.Drawing.Bitmap Bitbmp,
                                               System.Int32 TextSignPosition,
                                               System.Boolean ProFinalFlag,
                                               System.Int32 iFramesPrecent);

        /// <summary>
        /// Raised once per frame without a null check, so a handler must be attached before
        /// rendering.
        /// </summary>
        public event SendImageDelegate SendImage;

        /// <summary>
        /// Stores speed and size, then dispatches on orientation: a 128x32 target uses the
        /// horizontal routine and a 32x128 target the vertical one. iGrayType values 0 to 5 all
        /// lead to the same call; any other value renders nothing and raises no event.
        /// </summary>
        public void renderTxtAnimation(System.String iText,
                                       System.Int32 iGrayType,
                                       System.Int32 itiffWidth,
                                       System.Int32 itiffHeight,
                                       System.Int32 iBackgroundType,
                                       System.Drawing.Color crBackground,
                                       System.Drawing.Image imgBackground,
                                       System.Drawing.Font ft,
                                       System.Int32 iFontColType,
                                       System.Drawing.Color cFontCol,
                                       System.Int32 iMovSpeed)
        {
            imovSpeed = iMovSpeed;
            iTiffWidth = itiffWidth;
            iTiffHeight = itiffHeight;
            if (iTiffWidth >= iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 1:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 2:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 3:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 4:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 5:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    default:

                        break;
                }
            }
            else if (iTiffWidth < iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 1:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 2:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 3:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 4:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    case 5:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;

                    default:

                        break;
                }
            }
        }

        /// <summary>
        /// Measures the outline of the text laid out from the origin with centred alignment and the
        /// given flags. The 192x32 bitmap serves only to obtain a Graphics. The result is the
        /// GraphicsPath bounds, whose X and Y give the glyph offset from the layout point, which
        /// DrawTextBounds later subtracts.
        /// </summary>
        private Rectangle GetTextBounds(Font font, string text, StringFormatFlags stringFmtFlag)
        {
            Bitmap bitmap = new Bitmap(192, 32);

            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.Azure);   // 清楚画布并填充
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;   //字体灰度

            PointF point = new PointF(0, 0);
            CharacterRange[] r = new CharacterRange[] { new CharacterRange(0, text.Length) };

            //StringFormat
            StringFormat stringformat = new StringFormat();
            stringformat.Alignment = StringAlignment.Center;
            stringformat.LineAlignment = StringAlignment.Center;
            stringformat.FormatFlags = stringFmtFlag;

            // The measured ranges are not kept; the returned size comes from the path bounds
            // below.
            stringformat.SetMeasurableCharacterRanges(r);
            graphics.MeasureCharacterRanges(text, font, new RectangleF(0, 0, 5000, 5000), stringformat);  //boundes:5000,5000

            //获取图形路径，添加指定字体
            //图形兰染，画路径，定义长宽
            GraphicsPath path = new GraphicsPath();
            // Built with the same alignment and flags as in DrawTextBounds, so the bounds returned
            // here match the outline filled there.
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(point), stringformat);
            RectangleF rectF = path.GetBounds();

            // This rectangle goes only onto the scratch bitmap, which is disposed next, so it does
            // not change the result.
            graphics.DrawRectangle(Pens.DarkBlue, rectF.X, rectF.Y, rectF.Width, rectF.Height);
            path.Dispose();
            stringformat.Dispose();
            graphics.Dispose();
            bitmap.Dispose();

            // The casts truncate toward zero, e.g. X 3.8 and width 40.6 become 3 and 40.
            Rectangle rect = new Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height);
            return rect;
        }

        /// <summary>
        /// Fills the text outline in crText so that its measured top-left lands at about (iXoffset1
        /// + 1, iYoffset1), by subtracting the bounds offset (iXoffset, iYoffset) from the targets.
        /// Example: bounds X −20, Y 2 with targets 10 and 8 give a layout point of (31, 6). The
        /// caller owns g and disposes it.
        /// </summary>
        private void DrawTextBounds(Graphics g,
                                    Font font,
                                    string text,
                                    Color crText,
                                    int iXoffset,
                                    int iYoffset,
                                    int iXoffset1,
                                    int iYoffset1,
                                    StringFormatFlags stringFmtFlag)
        {
            //start point
            PointF point = new PointF(iXoffset1 - iXoffset + 1, iYoffset1 - iYoffset);
            CharacterRange[] r = new CharacterRange[] { new CharacterRange(0, text.Length) };
            //stringformat
            StringFormat stringformat = new StringFormat();
            stringformat.Alignment = StringAlignment.Center;
            stringformat.FormatFlags = stringFmtFlag;
            stringformat.LineAlignment = StringAlignment.Center;
            stringformat.SetMeasurableCharacterRanges(r);

            //measue
            g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, 5000, 5000), stringformat);

            //Get path
            // 图形兰染，画路径，定义长宽
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(point), stringformat);
            using (SolidBrush brush = new SolidBrush(crText))
                g.FillPath(brush, path);
            path.Dispose();
            stringformat.Dispose();
        }

        /// <summary>
        /// The colour depends on the TextSignPosition field, which the render loops set before
        /// calling. |position| mod 8 in 0–3 gives Red and in 4–7 gives GreenYellow, so the colour
        /// switches every four steps: −5 gives 5, GreenYellow, and 9 gives 1, Red.
        /// </summary>
        private Color GetColorFromPosition(System.Int32 ipos)
        {
            System.Int32 iReMainCol = Math.Abs(TextSignPosition) % 8;
            if (iReMainCol < 4)
                return Color.Red;
            else
                return Color.GreenYellow;
        }

        /// <summary>
        /// Animates horizontally laid-out text along Y. It enters from above, holds at the vertical
        /// centre, then slides down and out, with one SendImage call per step.
        /// </summary>
        public void FullColorGrayHorl(string text,
                                      Font font,
                                      System.Int32 iBackgroundType,
                                      System.Drawing.Color crBackground,
                                      System.Drawing.Image imgBackground,
                                      System.Int32 iFontColType,
                                      System.Drawing.Color cFontCol,
                                      System.Int32 iMovSpeed)
        {
            //速度设置
            System.Int32 FramesPrecent = 67;
            System.Int32 iStep = 1;
            // Speeds 0–17 move one pixel per frame and map to 67 − 3·speed (speed 5 gives 52,
            // speed 17 gives 16). Speeds 18 and 19 move 2 and 3 pixels with the value 1. Any other
            // speed returns before bmp is touched, so no frame is sent.
            if (iMovSpeed >= 0 && iMovSpeed < 18)
            {
                iStep = 1;
                FramesPrecent = 67 - (iMovSpeed) * 3;
            }
            else if (iMovSpeed == 18 || iMovSpeed == 19)
            {
                iStep = iMovSpeed - 16;
                FramesPrecent = 1;
            }
            else if (iMovSpeed < 0 || iMovSpeed > 19)
            {
                return;
            }

            // FitBlackBox matches the flag used when drawing, so the offset subtracted there fits
            // this measurement.
            Rectangle tbounds = GetTextBounds(font, text, StringFormatFlags.FitBlackBox);

            //setup bitmap  文字大小大于图片，修改图片大小适应图片
            if (bmp != null)
            {
                // Disposing here invalidates any reference a subscriber kept from the previous
                // render.
                bmp.Dispose();
            }
            // Only the text width is checked: if it fits, the frame takes the target size,
            // otherwise it takes the text bounds, whose height can be below the target's.
            if (tbounds.Width <= iTiffWidth)
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            else
                bmp = new Bitmap(tbounds.Width, tbounds.Height);

            // Created once per render and reused for every frame.
            Snow fallSnow = new Snow();

            using (Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;   //字体灰度

                // Travel length is the text height when the frame was resized to the text, else
                // the target height. The loop then runs 3·iFinalWidth/iStep + 1 frames, e.g. 97
                // for height 32 at step 1 or 49 at step 2.
                System.Int32 iFinalWidth = tbounds.Height;
                System.Int32 offsetcenterx = 0;
                System.Int32 offsetcentery = 0;

                if (tbounds.Width <= iTiffWidth)
                {
                    // Example: a 128x32 target with 80x16 text gives centre offsets 24 and 8; a
                    // resized frame keeps both at 0.
                    offsetcenterx = (iTiffWidth - tbounds.Width) / 2;
                    offsetcentery = (iTiffHeight - tbounds.Height) / 2;
                    iFinalWidth = iTiffHeight;
                }

                //Text Y offset position

                ProFinalFlag = false;
                // The last pass is the largest value reachable in steps of iStep that does not
                // exceed 2·iFinalWidth.
                for (TextSignPosition = -iFinalWidth; TextSignPosition <= 2 * iFinalWidth; TextSignPosition = TextSignPosition + iStep)
                {
                    //set BackgroundType
                    if (iBackgroundType == 0)
                    {
                        // Types 0 and 2 stretch the image over the whole frame, falling back to
                        // the plain colour when there is none. Type 1 always clears to the colour.
                        // Any other type leaves the previous frame's pixels under the new text.
                        if (imgBackground != null)
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        else
                            g.Clear(crBackground);
                    }
                    else if (iBackgroundType == 1)
                    {
                        g.Clear(crBackground);
                    }
                    else if (iBackgroundType == 2)
                    {
                        if (imgBackground != null)
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        else
                            g.Clear(crBackground);
                    }

                    //Get FontColor
                    Color crTemp;
                    // Type 1 uses the fixed colour; every other type alternates red and
                    // green-yellow by position.
                    if (iFontColType == 1)
                        crTemp = cFontCol;
                    else
                        crTemp = GetColorFromPosition(TextSignPosition);

                    // Three phases: −iFinalWidth..0 is used as is (text above, sliding down into
                    // place), 1..iFinalWidth holds at 0, and iFinalWidth+1..2·iFinalWidth is
                    // reduced by iFinalWidth (sliding down past the centre). With iFinalWidth 32:
                    // −32 gives −32, 20 gives 0, 40 gives 8.
                    System.Int32 iTempTextSignPosition = TextSignPosition;
                    if (iTempTextSignPosition > 0 && iTempTextSignPosition <= iFinalWidth)
                        iTempTextSignPosition = 0;
                    else if (iTempTextSignPosition > iFinalWidth && iTempTextSignPosition <= 2 * iFinalWidth)
                    {
                        iTempTextSignPosition = TextSignPosition - iFinalWidth;
                    }

                    // Only Y follows the counter; X stays at the horizontal centre offset.
                    DrawTextBounds(g, font, text, crTemp, tbounds.X, tbounds.Y, offsetcenterx, iTempTextSignPosition + offsetcentery, StringFormatFlags.FitBlackBox);
                    if (TextSignPosition + iStep > 2 * iFinalWidth)
                    {
                        // ProFinalFlag is cleared before the loop and set on its last pass only.
                        ProFinalFlag = true;
                    }

                    // Snow goes on after the text so it lies on top; the transform is reset on
                    // both sides of the call.
                    if (iBackgroundType == 0)
                    {
                        //snow
                        g.ResetTransform();
                        fallSnow.DrawAllSnow(g, bmp.Width, bmp.Height);
                        g.ResetTransform();
                    }

                    // The same bmp goes out every frame. The position sent is shifted by
                    // iFinalWidth so it runs from 0 to 3·iFinalWidth.
                    SendImage(bmp, TextSignPosition + iFinalWidth, ProFinalFlag, FramesPrecent);
                }
            }
        }

        /// <summary>
        /// Runs the same frame loop as FullColorGrayHorl for text laid out with DirectionVertical,
        /// moving it along X. It enters from the left, holds at the horizontal centre and leaves to
        /// the right.
        /// </summary>
        public void FullColorGrayStand(string text,
                                       Font font,
                                       System.Int32 iBackgroundType,
                                       System.Drawing.Color crBackground,
                                       System.Drawing.Image imgBackground,
                                       System.Int32 iFontColType,
                                       System.Drawing.Color cFontCol,
                                       System.Int32 iMovSpeed)
        {
            //速度设置
            System.Int32 FramesPrecent = 67;
            System.Int32 iStep = 1;
            // Same speed mapping as the horizontal routine: one pixel per frame for 0–17, two or
            // three for 18 and 19, and an early return otherwise.
            if (iMovSpeed >= 0 && iMovSpeed < 18)
            {
                iStep = 1;
                FramesPrecent = 67 - (iMovSpeed) * 3;
            }
            else if (iMovSpeed == 18 || iMovSpeed == 19)
            {
                iStep = iMovSpeed - 16;
                FramesPrecent = 1;
            }
            else if (iMovSpeed < 0 || iMovSpeed > 19)
            {
                return;
            }

            // DirectionVertical is passed again when drawing, so the measured offset matches the
            // drawn outline.
            Rectangle tbounds = GetTextBounds(font, text, StringFormatFlags.DirectionVertical);

            //setup bitmap  文字大小大于图片，修改图片大小适应图片
            if (bmp != null)
            {
                bmp.Dispose();
            }
            // Only the height is checked here; text taller than the target resizes the frame to
            // the text bounds.
            if (tbounds.Height <= iTiffHeight)
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            else
                bmp = new Bitmap(tbounds.Width, tbounds.Height);


            Snow fallSnow = new Snow();

            using (Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;   //字体灰度

                // Travel length is the frame width: the target width when the text fits, or the
                // text width when the frame was resized.
                System.Int32 iFinalWidth = bmp.Width;
                System.Int32 offsetcenterx = 0;
                System.Int32 offsetcentery = 0;

                // Centre offsets apply only when the text fits; otherwise the text is placed from
                // the frame's top-left.
                if (tbounds.Height <= iTiffHeight)
                {
                    offsetcenterx = (iTiffWidth - tbounds.Width) / 2;
                    offsetcentery = (iTiffHeight - tbounds.Height) / 2;
                }

                //Text X offset position

                ProFinalFlag = false;
                for (TextSignPosition = -iFinalWidth; TextSignPosition <= 2 * iFinalWidth; TextSignPosition = TextSignPosition + iStep)
                {
                    //set BackgroundType
                    if (iBackgroundType == 0)
                    {
                        if (imgBackground != null)
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        else
                            g.Clear(crBackground);
                    }
                    else if (iBackgroundType == 1)
                    {
                        g.Clear(crBackground);
                    }
                    else if (iBackgroundType == 2)
                    {
                        if (imgBackground != null)
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        else
                            g.Clear(crBackground);
                    }

                    //Get FontColor
                    Color crTemp;
                    if (iFontColType == 1)
                        crTemp = cFontCol;
                    else
                        crTemp = GetColorFromPosition(TextSignPosition);

                    // The same three-phase mapping as the horizontal routine, here applied to X.
                    System.Int32 iTempTextSignPosition = TextSignPosition;
                    if (iTempTextSignPosition > 0 && iTempTextSignPosition <= iFinalWidth)
                        iTempTextSignPosition = 0;
                    else if (iTempTextSignPosition > iFinalWidth && iTempTextSignPosition <= 2 * iFinalWidth)
                    {
                        iTempTextSignPosition = TextSignPosition - iFinalWidth;
                    }

                    // Only X follows the counter; Y stays at the vertical centre offset.
                    DrawTextBounds(g, font, text, crTemp, tbounds.X, tbounds.Y, iTempTextSignPosition + offsetcenterx, offsetcentery, StringFormatFlags.DirectionVertical);
                    if (TextSignPosition + iStep > 2 * iFinalWidth)
                    {
                        ProFinalFlag = true;
                    }

                    if (iBackgroundType == 0)
                    {
                        //snow
                        g.ResetTransform();
                        // Snow is drawn over the target size rather than bmp's size; the two
                        // differ only when the frame was resized to the text.
                        fallSnow.DrawAllSnow(g, iTiffWidth, iTiffHeight);
                        g.ResetTransform();
                    }

                    // Subscribers receive positions from 0 to 3·iFinalWidth, with the flag set
                    // only on the last pass.
                    SendImage(bmp, TextSignPosition + iFinalWidth, ProFinalFlag, FramesPrecent);
                }
            }
        }
    }
}
