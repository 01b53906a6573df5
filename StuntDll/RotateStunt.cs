/*
 * Renders a text string into a series of animation frames and hands each frame to SendImage
 * subscribers. renderTxtAnimation stores the speed and output size in fields, then picks the
 * horizontal or the vertical loop from the output's shape. Each loop measures the text with
 * GetTextBounds, replaces the shared bmp, and then, once per position step up to 72, repaints the
 * background, draws the text through DrawTextBounds and raises SendImage. The vertical loop also
 * rotates the text about the bitmap centre. All the state lives in instance fields that every
 * render overwrites, so one instance must not run two renders at once.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

namespace StuntDll
    {
    public class RotateStunt
        {
        /// <summary>
        /// Loop counter shared by both render loops and read by GetColorFromPosition. It runs from
        /// 0 and stays below 72.
        /// </summary>
        private int TextSignPosition;
        private readonly int iNeonType = 3;
        /// <summary>
        /// Set only on the frame whose next step would reach 72. It is passed to subscribers as the
        /// last-frame marker.
        /// </summary>
        private bool ProFinalFlag;
        private int iTiffWidth;
        private int iTiffHeight;
        /// <summary>
        /// The single frame buffer that is redrawn in place and passed on every SendImage call. A
        /// new render disposes it, so a subscriber that needs a frame later must copy it.
        /// </summary>
        public Bitmap bmp;
        /// <summary>
        /// Speed index that the render methods map to a position step and a frame-time percentage.
        /// Only 0 to 19 produce frames.
        /// </summary>
        private int imovSpeed;

        /// <summary>
        /// 产生图片事件的代理
        /// </summary>
        public event SendImageDelegate SendImage;

        //------文本


        public void renderTxtAnimation(string iText, int iGrayType, int itiffWidth, int itiffHeight, int iBackgroundType,
                                       Color crBackground, Image imgBackground, Font ft, int iFontColType, Color cFontCol,
                                       int iMovSpeed)
            {
            // These fields must be set before the render methods run, because those methods read
            // the size and speed from fields rather than from their parameters.
            imovSpeed = iMovSpeed;
            iTiffWidth = itiffWidth;
            iTiffHeight = itiffHeight;
            // A landscape or square output uses the horizontal layout. A portrait output uses the
            // vertical, rotating one. The two conditions are exclusive, so exactly one branch
            // runs.
            if (iTiffWidth >= iTiffHeight)
                {
                // Every gray type from 0 to 5 leads to the same call. Any other value renders
                // nothing and raises no SendImage.
                switch (iGrayType)
                    {
                        case 0:
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                              cFontCol);
                            break;
                        case 1:
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                              cFontCol);
                            break;
                        case 2:
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                              cFontCol);
                            break;
                        case 3:
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                              cFontCol);
                            break;
                        case 4:
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                              cFontCol);
                            break;
                        case 5:
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                              cFontCol);
                            break;
                    }
                }
            if (iTiffWidth < iTiffHeight)
                {
                switch (iGrayType)
                    {
                        case 0:
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                               cFontCol);
                            break;
                        case 1:
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                               cFontCol);
                            break;
                        case 2:
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                               cFontCol);
                            break;
                        case 3:
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                               cFontCol);
                            break;
                        case 4:
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                               cFontCol);
                            break;
                        case 5:
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType,
                                               cFontCol);
                            break;
                    }
                }
            }


        /// <summary>
        /// Returns the ink bounds of the text as a path built at the origin with centred alignment.
        /// X and Y are the ink's offset from that origin, and DrawTextBounds later subtracts them
        /// to place the glyphs.
        /// </summary>
        private Rectangle GetTextBounds(Font font, string text, StringFormatFlags stringFmtFlag)
            {
            // The scratch bitmap only provides a Graphics for measuring. The rectangle drawn on it
            // is thrown away when it is disposed.
            var bmpTmp = new Bitmap(192, 32);
            Graphics gTmp = Graphics.FromImage(bmpTmp);
            // Fill the background
            gTmp.Clear(Color.Azure);
            gTmp.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            // Starting element for drawing string
            PointF zero = new PointF(0.0f, 0.0f);
            var ranges = new CharacterRange[1];
            ranges[0] = new CharacterRange(0, text.Length);
            var stringFmt = new StringFormat();
            stringFmt.Alignment = StringAlignment.Center;
            stringFmt.LineAlignment = StringAlignment.Center;
            stringFmt.FormatFlags = stringFmtFlag;
            stringFmt.SetMeasurableCharacterRanges(ranges);
            // The returned regions are not used. Only the path bounds below decide the result.
            gTmp.MeasureCharacterRanges(text, font, new RectangleF(0f, 0f, 5000f, 5000f), stringFmt);
            var gp = new GraphicsPath();
            // The font size is passed in the font's own unit, so the bounds match what
            // DrawTextBounds fills with the same arguments.
            gp.AddString(text, font.FontFamily, (int) font.Style, font.Size, Point.Round(zero), stringFmt);
            RectangleF bounds = gp.GetBounds();
            //draw bound for easier debugging
            gTmp.DrawRectangle(Pens.DarkBlue, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            gp.Dispose();
            stringFmt.Dispose();
            gTmp.Dispose();
            bmpTmp.Dispose();
            // The casts truncate toward zero. For example, bounds of (-28.6, -9.4, 57.8, 19.1)
            // become (-28, -9, 57, 19).
            var rectTxt = new Rectangle((int) bounds.X, (int) bounds.Y, (int) bounds.Width, (int) bounds.Height);
            return rectTxt;
            }

        private void DrawTextBounds(Graphics g, Font font, string text, Color crText, int iXoffset,
                                    int iYoffset, int iXoffset1, int iYoffset1,
                                    StringFormatFlags stringFmtFlag)
            {
            // Subtracting the measured bounds origin moves the ink so that its left edge lands one
            // pixel right of iXoffset1 and its top at iYoffset1. For example, bounds X -28 with
            // offset 10 gives an origin x of 39, so the ink starts near 11.
            var zero = new PointF(iXoffset1 - iXoffset + 1, iYoffset1 - iYoffset);
            var ranges = new CharacterRange[1];
            ranges[0] = new CharacterRange(0, text.Length);
            var stringFmt = new StringFormat();
            stringFmt.Alignment = StringAlignment.Center;
            stringFmt.FormatFlags = stringFmtFlag;
            stringFmt.LineAlignment = StringAlignment.Center;
            stringFmt.SetMeasurableCharacterRanges(ranges);
            // The measurement result is discarded. The path below is what gets drawn.
            g.MeasureCharacterRanges(text, font, new RectangleF(0f, 0f, 5000f, 5000f), stringFmt);
            var gp = new GraphicsPath();
            gp.AddString(text, font.FontFamily, (int) font.Style, font.Size, Point.Round(zero), stringFmt);
            // The path is filled rather than drawn as a string, so the glyphs match the path that
            // GetTextBounds measured.
            using (var brush = new SolidBrush(crText))
                g.FillPath(brush, gp);
            gp.Dispose();
            stringFmt.Dispose();
            //恢复默认值
            g.SmoothingMode = SmoothingMode.Default;
            }

        /// <summary>
        /// The ipos argument is ignored. The colour comes from the TextSignPosition field, so this
        /// only gives meaningful results while a render loop is running.
        /// </summary>
        private Color GetColorFromPosition(int ipos)
            {
            // Positions alternate in blocks of four: 0 to 3 give red and 4 to 7 give green-yellow.
            // With step 2 this gives positions 0 and 2 red, then 4 and 6 green-yellow.
            int p = Math.Abs(TextSignPosition)%8;
            if (p < 4)
                {
                return Color.Red;
                }
            return Color.GreenYellow;
            }

        /// <summary>
        /// 生成图片 横排 跑
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="font">文字字体属性</param>
        /// <param name="iBackgroundType">背景类型 可分 Image，RGB，neon 3种</param>
        /// <param name="crBackground">RGB,neon 的背景颜色</param>
        /// <param name="imgBackground">背景图片</param>
        /// <param name="iFontColType">文字颜色类型 可分 RGB 和 32位可变化颜色</param>
        /// <param name="cFontCol">文字颜色</param>
        public void FullColorGrayHorl(string text, Font font, int iBackgroundType,
                                      Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
            {
            // The percentage is handed to subscribers with every frame. The speed mapping below
            // lowers it as the speed rises.
            int minFramePrecent = 67; //播出的帧时间比率(%)
            int itMovSpeed = 1;

            // Speeds 0 to 17 keep a step of 1, which gives 72 frames, and shorten the percentage
            // by 3 per level. Speed 10 gives 67 - 30 = 37, and speed 17 gives 16.
            if (imovSpeed >= 0 && imovSpeed < 18)
                {
                itMovSpeed = 1;
                minFramePrecent = 67 - imovSpeed*3;
                }
            else if (imovSpeed == 18 || imovSpeed == 19)
                {
                // Speed 18 gives step 2, which yields 36 frames, and speed 19 gives step 3, which
                // yields 24 frames. Both use a percentage of 1.
                itMovSpeed = (imovSpeed - 16);
                minFramePrecent = 1;
                }
            else if (imovSpeed < 0 || imovSpeed > 19)
                {
                // A speed out of range returns before bmp is touched, so the previous frame is
                // kept and no event is raised.
                return;
                }
            ProFinalFlag = false;

            // The FitBlackBox measurement must match the flag passed to DrawTextBounds, or the
            // centring offsets would not fit the drawn ink.
            Rectangle rectTxt = GetTextBounds(font, text, StringFormatFlags.FitBlackBox);
            if (bmp != null)
                {
                bmp.Dispose();
                }
            int ixoffset = 0;
            int iyoffset = 0;
            // Only the width is checked here. When the text is wider than the output, the bitmap
            // takes the text's size and the offsets stay 0.
            if (rectTxt.Width <= iTiffWidth)
                {
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
                ixoffset = (iTiffWidth - rectTxt.Width)/2;
                iyoffset = (iTiffHeight - rectTxt.Height)/2;
                }
            else
                {
                bmp = new Bitmap(rectTxt.Width, rectTxt.Height);
                }
            var neon = new Neon();
            using (Graphics g = Graphics.FromImage(bmp))
                {
                g.SmoothingMode = SmoothingMode.None;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                // With step 1 the positions run 0 to 71. With step 3 they run 0, 3, ... 69.
                for (TextSignPosition = 0; TextSignPosition < 72; TextSignPosition += itMovSpeed)
                    {
                    g.ResetTransform();
                    // Type 0 paints the image, or the colour if no image is given, and then
                    // applies the Neon overlay. Types 1 and 2 do not call Neon. Any other value
                    // leaves the previous frame's pixels under the new text.
                    if (iBackgroundType == 0) // 数码
                        {
                        if (imgBackground != null)
                            {
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                            }
                        else
                            {
                            g.Clear(crBackground);
                            }
                        // The bitmap size is passed as a Point together with the fixed type 3 and
                        // black.
                        neon.NeonStunt(g, iNeonType, new Point(bmp.Width, bmp.Height), Color.Black);
                        }
                    else if (iBackgroundType == 1) // RGB
                        {
                        g.Clear(crBackground);
                        }
                    else if (iBackgroundType == 2) // Image
                        {
                        if (imgBackground != null)
                            {
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                            }
                        else
                            {
                            g.Clear(crBackground); //图片没有，启用背景颜色
                            }
                        }
                    g.ResetTransform();
                    Color c;
                    if (iFontColType == 1)
                        {
                        c = cFontCol;
                        }
                    else
                        {
                        c = GetColorFromPosition(TextSignPosition);
                        }
                    // No translate is applied in this layout, so the centring offsets are given
                    // as they are.
                    DrawTextBounds(g, font, text, c, rectTxt.X, rectTxt.Y, ixoffset, iyoffset,
                                   StringFormatFlags.FitBlackBox);
                    // The flag becomes true at position 71 for step 1, at 70 for step 2 and at 69
                    // for step 3. In each case this is the last iteration.
                    if (TextSignPosition + itMovSpeed >= 72)
                        {
                        ProFinalFlag = true;
                        }
                    // The event is invoked directly, so a handler must be attached before
                    // rendering. Subscribers receive the same bitmap object on every frame.
                    SendImage(bmp, TextSignPosition, ProFinalFlag,
                              minFramePrecent);
                    }
                }
            }

        /// <summary>
        /// 生成图片 头部显示 自己转
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="font">文字字体属性</param>
        /// <param name="iBackgroundType">背景类型 可分 Image，RGB，neon 3种</param>
        /// <param name="crBackground">RGB,neon 的背景颜色</param>
        /// <param name="imgBackground">背景图片</param>
        /// <param name="iFontColType">文字颜色类型 可分 RGB 和 32位可变化颜色</param>
        /// <param name="cFontCol">文字颜色</param>
        public void FullColorGrayStand(string text, Font font, int iBackgroundType,
                                       Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
            {
            int minFramePrecent = 67; //播出的帧时间比率(%)
            int itMovSpeed = 1;

            if (imovSpeed >= 0 && imovSpeed < 18)
                {
                itMovSpeed = 1;
                minFramePrecent = 67 - imovSpeed*3;
                }
            else if (imovSpeed == 18 || imovSpeed == 19)
                {
                itMovSpeed = (imovSpeed - 16);
                minFramePrecent = 1;
                }
            else if (imovSpeed < 0 || imovSpeed > 19)
                {
                return;
                }
            ProFinalFlag = false;
            // The text is measured with vertical layout. The same flag is used when drawing, so
            // the bounds and the ink agree.
            Rectangle rectTxt = GetTextBounds(font, text, StringFormatFlags.DirectionVertical);
            int ixoffset = 0;
            int iyoffset = 0;
            if (bmp != null)
                {
                bmp.Dispose();
                }
            // Only the height is checked for the portrait output. When the text is taller than the
            // output, the bitmap takes the text's size and the offsets stay 0.
            if (rectTxt.Height <= iTiffHeight)
                {
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
                ixoffset = (iTiffWidth - rectTxt.Width)/2;
                iyoffset = (iTiffHeight - rectTxt.Height)/2;
                }
            else
                {
                bmp = new Bitmap(rectTxt.Width, rectTxt.Height);
                }

            // The angle advances once per frame, not per position, so its total depends on the
            // frame count.
            int iAngle = 0;
            var neon = new Neon();
            using (Graphics g = Graphics.FromImage(bmp))
                {
                g.SmoothingMode = SmoothingMode.None;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                for (TextSignPosition = 0; TextSignPosition < 72; TextSignPosition += itMovSpeed)
                    {
                    g.ResetTransform();
                    // Unlike the horizontal loop, type 0 here ignores any background image and
                    // starts from the colour before the Neon overlay is applied.
                    if (iBackgroundType == 0) // 数码
                        {
                        g.Clear(crBackground);
                        neon.NeonStunt(g, iNeonType, new Point(bmp.Width, bmp.Height), Color.Black);
                        }
                    else if (iBackgroundType == 1) // RGB
                        {
                        g.Clear(crBackground);
                        }
                    else if (iBackgroundType == 2) // Image
                        {
                        if (imgBackground != null)
                            {
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                            }
                        else
                            {
                            g.Clear(crBackground); //图片没有，启用背景颜色
                            }
                        }
                    g.ResetTransform();
                    // The wrap keeps the stored angle below 360 before the next increment. With
                    // step 1 it reaches 360 only on the final frame.
                    iAngle = iAngle%360;
                    // Translating first makes the rotation turn about the bitmap centre.
                    // Coordinates after this point are relative to that centre.
                    g.TranslateTransform(bmp.Width/2, bmp.Height/2);
                    // The compound assignment rotates by the already-increased value, so frame n
                    // (counting from 0) turns 5*(n+1) degrees. With 72 frames the angles run 5 to
                    // 360, a full turn. With 36 frames they run 5 to 180, and with 24 frames they
                    // run 5 to 120.
                    g.RotateTransform(iAngle += 5);
                    Color c;
                    if (iFontColType == 1)
                        {
                        c = cFontCol;
                        }
                    else
                        {
                        c = GetColorFromPosition(TextSignPosition);
                        }
                    // The centring offsets are shifted by half the bitmap because the origin now
                    // sits at the centre. For a 32x64 output with text bounds of 20x50, the
                    // offsets 6 and 7 become -10 and -25.
                    DrawTextBounds(g, font, text, c, rectTxt.X, rectTxt.Y, ixoffset - bmp.Width/2, iyoffset - bmp.Height/2,
                                   StringFormatFlags.DirectionVertical);
                    // 最后一帧标志
                    if (TextSignPosition + itMovSpeed >= 72)
                        {
                        ProFinalFlag = true;
                        }
                    // The frame is sent with the rotation still set on g. The next iteration
                    // resets it before painting the background.
                    SendImage(bmp, TextSignPosition, ProFinalFlag,
                              minFramePrecent);
                    }
                }
            }

        //------文本---end
        // 代理声明

        #region Nested type: SendImageDelegate

        /// <summary>
        /// 产生图片事件的代理
        /// </summary>
        public delegate void SendImageDelegate(Bitmap Bitbmp,
                                               int TextSignPosition, bool ProFinalFlag, int iFramesPrecent);

        #endregion
        }
    }
    // namespace
