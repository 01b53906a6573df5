/*
 * Renders a text string into a bitmap over a series of frames and passes each finished frame to
 * subscribers through the SendImage event. renderTxtAnimation stores the speed, background
 * direction and target size in fields, then calls the horizontal renderer when width is at least
 * height and the vertical renderer otherwise. Each renderer measures the text, replaces the shared
 * public bmp, then steps the TextSignPosition field from 0 toward 1000, redrawing background, neon
 * effect and text on that same bitmap each step. The position is kept in a field because
 * GetColorFromPosition reads it from there, and at least one handler must be attached to SendImage
 * or the first frame throws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace StuntDll
{
    public class JumpStunt
    {
        /// <summary>
        /// Handlers receive the class's shared bmp itself, which is cleared and redrawn on the next
        /// step, so a handler that needs a frame later must copy it before returning.
        /// </summary>
        public delegate void SendImageDelegate(Bitmap Bitbmp, int TextSignPosition, bool ProFinalFlag, int iFramesPrecent);
        #region SendImage
        // Declare an event.
        public event SendImageDelegate SendImage;
        #endregion

        /// <summary>
        /// Only iGrayType values 0 to 5 render anything, and all six values take the same path, so
        /// the value only gates rendering; any other value returns without raising SendImage. The
        /// fields must be set before dispatch because both renderers read them instead of taking
        /// parameters.
        /// </summary>
        public void renderTxtAnimation( string iText, int iGrayType, int itiffWidth, int itiffHeight, int iBackgroundType, Color crBackground, Image imgBackground, Font ft, int iFontColType, Color cFontCol, int iMovSpeed, int iBkDirec)
        {
            this.iBkDirection = iBkDirec;
            this.imovSpeed = iMovSpeed;

            this.iTiffWidth = itiffWidth;
            this.iTiffHeight = itiffHeight;

            // A square target (width equal to height) counts as horizontal.
            if (iTiffWidth >= iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 1:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 2:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 3:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 4:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 5:
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                }
            }
            else if (iTiffWidth < iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 1:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 2:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 3:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 4:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 5:
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                }
            }
        }
                


        #region "Method"
        /// <summary>
        /// Returns the bounding box of the text's outline path, laid out with centered alignment
        /// around the origin, so X and Y can be negative. DrawTextBounds later subtracts X and Y so
        /// that the glyphs start at the wanted offset.
        /// </summary>
        Rectangle GetTextBounds(Font font, string text, StringFormatFlags stringFmtFlag)
        {
            Bitmap img = new Bitmap(192, 32);

            Graphics g = Graphics.FromImage(img);

            g.Clear(Color.Azure);

            g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;  //單色



            PointF sFpoint = new PointF(0, 0);

            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            format.FormatFlags = stringFmtFlag;

            format.SetMeasurableCharacterRanges(ranges);

            //Measure the ranges.
            g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, 5000, 5000), format);

            GraphicsPath gPath = new GraphicsPath();
            gPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(sFpoint), format);

            RectangleF recBounds = gPath.GetBounds();

            g.DrawRectangle(Pens.DarkBlue, recBounds.X, recBounds.Y, recBounds.Width, recBounds.Height);

            gPath.Dispose();
            format.Dispose();
            g.Dispose();
            img.Dispose();

            // The casts truncate toward zero; for example, bounds of -40.7, -10.2, 81.6, 20.9
            // become -40, -10, 81, 20.
            Rectangle fRectangle=new Rectangle((int)recBounds.X,(int)recBounds.Y,(int)recBounds.Width, (int)recBounds.Height);

            return fRectangle;
        }

        int TextSignPosition;
        /// <summary>
        /// Builds the same centered outline path as GetTextBounds, moved so that its measured
        /// bounds begin at the requested offset. Callers must pass the same flags they used for
        /// measuring, or the shift no longer matches the shape.
        /// </summary>
        void DrawTextBounds(Graphics g, Font font, string text, Color crText, int iXoffset, int iYoffset, int iXoffset1, int iYoffset1, StringFormatFlags stringFmtFlag)
        {

            // With rec.X = -40 and iXoffset1 = 20, the origin x is 20 + 40 + 1 = 61, so the left
            // edge measured at -40 lands at 21.
            PointF sFpoint = new PointF(iXoffset1 - iXoffset + 1, iYoffset1 - iYoffset);

            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.FormatFlags = stringFmtFlag;
            format.LineAlignment = StringAlignment.Center;
            format.SetMeasurableCharacterRanges(ranges);


            g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, 5000, 5000), format);

            GraphicsPath gPath = new GraphicsPath();
            gPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(sFpoint), format);


            // The text is filled as a path, so the callers' TextRenderingHint does not apply to
            // it; edge quality follows their SmoothingMode setting of None instead.
            using (SolidBrush brush = new SolidBrush(crText))
                g.FillPath(brush, gPath);
            gPath.Dispose();
            format.Dispose();

        }

        /// <summary>
        /// Passed to NeonStunt as the effect type when iBkDirection is 0.
        /// </summary>
        int iNeonType;
        /// <summary>
        /// The ipos argument is not used; the color comes from the TextSignPosition field.
        /// Positions 0–254 give red fading in through alpha, 255–509 blend red to green, and
        /// 510–764 blend green to blue. For example, 300 falls in band 1 with a remainder of 45,
        /// giving R 210, G 45, B 0 at full alpha. Positions 765 and above match no case and give
        /// opaque black.
        /// </summary>
        Color GetColorFromPosition(int ipos)
        {
            int iPara = TextSignPosition / 255;

            int iRed = 0;
            int iGreen = 0;
            int iBlue = 0;
            int iAlpha = 255;


            switch (iPara)
            {
                case 0:
                    iRed = 255;
                    iGreen = 0;
                    iBlue = 0;
                    iAlpha = TextSignPosition % 255;
                    break;
                case 1:
                    iRed = 255 - TextSignPosition % 255;
                    iGreen = TextSignPosition % 255;
                    iBlue = 0;
                    iAlpha = 255;
                    break;
                case 2:
                    iRed = 0;
                    iGreen = 255 - TextSignPosition % 255;
                    iBlue = TextSignPosition % 255;
                    iAlpha = 255;
                    break;
            }
            Color crRet = Color.FromArgb(iAlpha, Color.FromArgb(iRed, iGreen, iBlue));

            return crRet;
        }

        bool ProFinalFlag;

        int iTiffWidth;
        int iTiffHeight;

        /// <summary>
        /// Created anew by each render call after the previous bitmap is disposed, and handed to
        /// every SendImage handler.
        /// </summary>
        public Bitmap bmp;


        /// <summary>
        /// Valid range is 0 to 19; the renderers return without drawing for any other value.
        /// </summary>
        int imovSpeed;
        int iBkDirection;
    

        
        /// <summary>
        /// Renders horizontal text, sizing the canvas by the measured width.
        /// </summary>
        public void FullColorGrayHorl(string text, Font font, int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
        {

            int iFrames = 67;

            int n = 1;

            // Speeds 0–17 step the position by 21, and iFrames = 67 − 3 × speed (speed 5 gives
            // 52). Speed 18 steps by 22 and speed 19 by 23, both with iFrames 1. iFrames is only
            // passed along to handlers; the step alone decides how many frames are sent: 48 for
            // step 21 (0 to 987), 46 for 22 and 44 for 23.
            if (imovSpeed >= 0 && imovSpeed < 18)
            {
                n = 1;
                iFrames = 67 - imovSpeed * 3;
            }
            else if (imovSpeed == 18 || imovSpeed == 19)
            {
                n = imovSpeed - 16;
                iFrames = 1;
            }
            else if (imovSpeed < 0 || imovSpeed > 19)
            {
                return;
            }


            // The bounds are measured at the origin and used for the fit test, the canvas size and
            // the placement offsets.
            Rectangle rec = GetTextBounds(font, text, StringFormatFlags.FitBlackBox);



            if (bmp != null)
            {
                bmp.Dispose();
            }

            // When the text fits the width, the canvas is the target size and the text is
            // centered. Otherwise the canvas takes the text's size, which can differ from the
            // target height, and the offsets stay zero.
            if (rec.Width <= iTiffWidth)
            {
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            }
            else
            {
                bmp = new Bitmap(rec.Width, rec.Height);
            }


            Neon neon = new Neon();

            int iNeonRet = 0;



            using (Graphics g = Graphics.FromImage(bmp))
            {

                g.SmoothingMode = SmoothingMode.None;   //不使用光滑      
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;      //高質量插值法
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit; //單色

                int iXoffset1 = 0;
                int iYoffset1 = 0;
                if (rec.Width <= iTiffWidth)
                {
                    // With a 192×32 target and a 120×20 text box, the offsets are 36 and 6.
                    iXoffset1 = (iTiffWidth - rec.Width) / 2;
                    iYoffset1 = (iTiffHeight - rec.Height) / 2;
                }

                // Step the field, not a local variable, so that GetColorFromPosition sees the
                // current position.
                for (this.TextSignPosition = 0; TextSignPosition < 1000; TextSignPosition += (20 + n))
                {
                    g.ResetTransform();

                    // Type 0 draws the image (or the color if there is no image) plus the neon
                    // effect, type 1 only clears to the color, and type 2 draws the image or the
                    // color. Any other value leaves the previous frame's pixels in place under the
                    // new text.
                    if (iBackgroundType == 0)
                    {
                        if (iBkDirection == 0)
                        {
                            if (imgBackground != null)
                            {
                                g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                            }
                            else
                            {
                                g.Clear(crBackground);
                            }
                            // NeonStunt is called on every step until it returns -1; after that,
                            // frames get no neon layer.
                            if (iNeonRet != -1)
                            {
                                iNeonRet = neon.NeonStunt(g, iNeonType, new Point(bmp.Width, bmp.Height), Color.Black);
                            }
                        }
                        else if (iBkDirection == 1)
                        {
                            if (imgBackground != null)
                            {
                                g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                            }
                            else
                            {
                                g.Clear(crBackground);
                            }
                            // Here the stop value is 2 and effect type 1 is fixed, regardless of
                            // iNeonType.
                            if (iNeonRet != 2)
                            {
                                iNeonRet = neon.NeonStunt(g, 1, new Point(bmp.Width, bmp.Height), Color.Black);
                            }
                        }
                    }
                    else if (iBackgroundType == 1)
                    {
                        g.Clear(crBackground);
                    }
                    else if (iBackgroundType == 2)
                    {
                        if (imgBackground != null)
                        {
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        }
                        else
                        {
                            g.Clear(crBackground);
                        }
                    }

                    Color cText;
                    // Only 1 uses the fixed color; every other value takes the position-based
                    // gradient.
                    if (iFontColType == 1)
                    {
                        cText = cFontCol;
                    }
                    else
                    {
                        cText = GetColorFromPosition(TextSignPosition);
                    }



                    g.ResetTransform();

                    DrawTextBounds(g, font, text, cText, rec.X, rec.Y, iXoffset1, iYoffset1, StringFormatFlags.FitBlackBox);

                    // Only the last frame sent, whose next step would reach 1000, is final.
                    this.ProFinalFlag = TextSignPosition + 20 + n >= 1000;
                    // The event is invoked without a null check, so it throws a
                    // NullReferenceException when no handler is attached.
                    SendImage(bmp, TextSignPosition, ProFinalFlag, iFrames);
                }
            }


        }



        /// <summary>
        /// Renders vertical text, which mirrors the horizontal renderer except that it measures and
        /// draws with DirectionVertical and tests the fit against height instead of width.
        /// </summary>
        public void FullColorGrayStand(string text, Font font, int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
        {

            int iFrames = 67;

            int n = 1;

            if (imovSpeed >= 0 && imovSpeed < 18)
            {
                n = 1;
                iFrames = 67 - imovSpeed * 3;
            }
            else if (imovSpeed == 18 || imovSpeed == 19)
            {
                n = imovSpeed - 16;
                iFrames = 1;
            }
            else if (imovSpeed < 0 || imovSpeed > 19)
            {
                return;
            }


            // Measuring with the vertical flag gives the rotated text's bounds, so rec.Height is
            // the length of the string.
            Rectangle rec = GetTextBounds(font, text, StringFormatFlags.DirectionVertical);


            if (bmp != null)
            {
                bmp.Dispose();
            }

            // When the vertical text is taller than the target, the canvas takes the text's own
            // size and the text is not centered.
            if (rec.Height <= iTiffHeight)
            {
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            }
            else
            {
                bmp = new Bitmap(rec.Width, rec.Height);
            }


            Neon neon = new Neon();

            int iNeonRet = 0;

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.None;   //不使用光滑
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;      //高質量插值法
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit; //單色


                int iXoffset1 = 0;
                int iYoffset1 = 0;
                // This repeats the height test from the canvas choice, so centering happens only
                // on a target-sized canvas.
                if (rec.Height <= iTiffHeight)
                {
                    iXoffset1 = (iTiffWidth - rec.Width) / 2;
                    iYoffset1 = (iTiffHeight - rec.Height) / 2;
                }

                // This uses the same stepping as the horizontal renderer: 48, 46 or 44 frames for
                // steps 21, 22 or 23.
                for (this.TextSignPosition = 0; this.TextSignPosition < 1000; this.TextSignPosition += (20 + n))
                {
                    g.ResetTransform();

                    if (iBackgroundType == 0)
                    {
                        if (iBkDirection == 0)
                        {
                            if (imgBackground != null)
                            {
                                g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                            }
                            else
                            {
                                g.Clear(crBackground);
                            }

                            if (iNeonRet != -1)
                            {
                                iNeonRet = neon.NeonStunt(g, iNeonType, new Point(bmp.Width, bmp.Height), Color.Black);
                            }
                        }
                        else if (iBkDirection == 1)
                        {
                            if (imgBackground != null)
                            {
                                g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                            }
                            else
                            {
                                g.Clear(crBackground);
                            }
                            // As in the horizontal case, the neon effect stops after NeonStunt
                            // returns 2.
                            if (iNeonRet != 2)
                            {
                                iNeonRet = neon.NeonStunt(g, 1, new Point(bmp.Width, bmp.Height), Color.Black);
                            }

                        }
                    }
                    else if (iBackgroundType == 1)
                    {
                        g.Clear(crBackground);
                    }
                    else if (iBackgroundType == 2)
                    {
                        if (imgBackground != null)
                        {
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        }
                        else
                        {
                            g.Clear(crBackground);
                        }
                    }
                    g.ResetTransform();

                    Color cText;
                    if (iFontColType == 1)
                    {
                        cText = cFontCol;
                    }
                    else
                    {
                        // As in the horizontal case, the gradient depends on the position field,
                        // so the text changes color across the frames.
                        cText = GetColorFromPosition(TextSignPosition);
                    }

                    DrawTextBounds(g, font, text, cText, rec.X, rec.Y, iXoffset1, iYoffset1, StringFormatFlags.DirectionVertical);

                    // With step 21, position 966 gives 987 < 1000 (not final), while 987 gives
                    // 1008 (final), so exactly the last frame is flagged.
                    this.ProFinalFlag = this.TextSignPosition + 20 + n >= 1000;
                    // Handlers get the same bitmap object each time, already holding this frame's
                    // pixels.
                    SendImage(bmp, TextSignPosition, ProFinalFlag, iFrames);
                }
            }
        }
        #endregion

    }
}
