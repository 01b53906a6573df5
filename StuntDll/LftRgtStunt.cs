/*
 * Renders a text string as a series of scrolling frames for a sign of a given pixel size and hands
 * each frame to SendImage subscribers. renderTxtAnimation stores the sign size and background
 * direction in fields. It then calls FullColorGrayHorl when the sign is at least as wide as it is
 * tall, so text enters from the right, and FullColorGrayStand otherwise, so vertical text rises
 * from the bottom. Each renderer measures the text's ink box with GetTextBounds, sizes the shared
 * bmp field, then redraws background and text onto that same bitmap at each scroll step with
 * DrawTextBounds and raises SendImage. Text too long for the sign area gets a window message
 * through ProcessCallBackMessage and no frames.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace StuntDll
{
    public class LftRgtStunt
    {
        /// <summary>
        /// Current scroll offset in pixels, used directly as the frame loop counter and passed to
        /// subscribers with each frame.
        /// </summary>
        int TextSignPosition;
        /// <summary>
        /// Becomes true only on the last frame of a run, so subscribers can tell when the animation
        /// is complete.
        /// </summary>
        bool ProFinalFlag;
        int iTiffWidth;
        int iTiffHeight;
        /// <summary>
        /// Frame buffer reused for every frame of a run. Subscribers receive this same object each
        /// time, and the next render call disposes it and replaces it.
        /// </summary>
        public Bitmap bmp;
        /// <summary>
        /// Selects the gradient mode when the background type is 0: 0 passes mode 0 and 1 passes
        /// mode 2 to DrawBkAnimate.
        /// </summary>
        public int iBkDirection; 

        /// <summary>
        /// Receives the frame bitmap, the scroll offset, the final-frame flag and the timing value
        /// derived from the move speed.
        /// </summary>
        public delegate void SendImageDelegate(Bitmap Bitbmp, int TextSignPosition, bool ProFinalFlag, int iFramesPrecent);

        public event SendImageDelegate SendImage;
        
        /// <summary>
        /// Sign area in pixels (width times height), compared against 9216 and 15360 to choose the
        /// step size and the length limit for long text.
        /// </summary>
        float fLedSignSize;
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        static extern int SendMessage(int hWnd, int Msg, int wParam, IntPtr lParam);
        [DllImport("User32.DLL")]
        static extern int FindWindow(String strClassName, String strWindowName);

        /// <summary>
        /// Looks up a top-level window by the title "LedSign" and posts message 0x1F40 with iType
        /// as wParam. If no such window exists, FindWindow returns 0 and nothing is sent.
        /// </summary>
        public static void ProcessCallBackMessage(int iType)
        {
            int hWnd = FindWindow(null, "LedSign");
            if (hWnd != 0)
            {
                SendMessage(hWnd, 0x1F40, iType, (IntPtr)1);
            }

        }
      


        /// <summary>
        /// Entry point: records the sign geometry, then dispatches on orientation. Gray types 0 to
        /// 5 all reach the same renderer, and any other value renders nothing.
        /// </summary>
        public void renderTxtAnimation(string iText, int iGrayType, int itiffWidth, int itiffHeight, int iBackgroundType, Color crBackground,
            Image imgBackground, Font ft, int  iFontColType, Color cFontCol, int iMovSpeed,int iBkDirec)
        {
            iBkDirection = iBkDirec;
            iTiffWidth = itiffWidth;
            iTiffHeight = itiffHeight;
            // Stored as a float so the area thresholds in the renderers compare without integer
            // overflow concerns for normal sign sizes. A 128x64 sign gives 8192.
            fLedSignSize = iTiffWidth * iTiffHeight;
            // A square sign counts as horizontal. The two conditions are exclusive, so only one
            // renderer runs.
            if (iTiffWidth >= iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0:
                        FullColorGrayHorl(iText, ft, iBackgroundType,crBackground,imgBackground, iFontColType, cFontCol, iMovSpeed);
                        break;
                    case 1:
                        FullColorGrayHorl(iText, ft, iBackgroundType,crBackground,imgBackground, iFontColType, cFontCol, iMovSpeed);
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
                }

            }
            if (iTiffWidth < iTiffHeight)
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
                }

            }
        }

     
        /// <summary>
        /// Returns the ink bounds of the text as laid out with the given flags, centred on the
        /// origin. The 192x32 bitmap only supplies a Graphics context. DrawTextBounds relies on X
        /// and Y here being offsets from that same origin with the same format.
        /// </summary>
        private Rectangle GetTextBounds(Font font, string text, StringFormatFlags stringFmtFlag)
        {

            Bitmap tempbmp = new Bitmap(192, 32);
            Graphics g1 = Graphics.FromImage(tempbmp);
            g1.Clear(Color.Azure);
            g1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            PointF f = new PointF(0f, 0f);
            CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };
            StringFormat fmt = new StringFormat();
            fmt.Alignment = StringAlignment.Center;
            fmt.LineAlignment = StringAlignment.Center;
            fmt.FormatFlags = stringFmtFlag;
            fmt.SetMeasurableCharacterRanges(characterRanges);
            g1.MeasureCharacterRanges(text, font, new RectangleF(0f, 0f, 5000f, 5000f), fmt);
            GraphicsPath path = new GraphicsPath();
            // font.Size is passed as the em size, so the bounds are in the font's own size units.
            // The Point.Round origin is (0,0).
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(f), fmt);
            RectangleF rectTextpath = path.GetBounds();
            g1.DrawRectangle(Pens.DarkBlue, rectTextpath.X, rectTextpath.Y, rectTextpath.Width, rectTextpath.Height);
            path.Dispose();
            fmt.Dispose();
            g1.Dispose();
            tempbmp.Dispose();

            // Fractional bounds are truncated to whole pixels. The text width and height drive the
            // bitmap size and scroll length.
            Rectangle rect = new Rectangle((int)rectTextpath.X, (int)rectTextpath.Y, (int)rectTextpath.Width, (int)rectTextpath.Height);
            return rect;



        }

        /// <summary>
        /// Fills the text outline so that the ink box measured by GetTextBounds lands with its
        /// top-left corner at (iXoffset1 + 1, iYoffset1). Subtracting the measured offset cancels
        /// the centring shift, because the format and origin match.
        /// </summary>
        private void DrawTextBounds(System.Drawing.Graphics g, Font font, string text, Color crText, int iXoffset, int iYoffset,
                int iXoffset1, int iYoffset1, StringFormatFlags stringFmtFlag)
        {
            // With a measured box at X = -40 and a target X of 100, the origin is 100 - (-40) + 1
            // = 141. The centred text then puts its left ink edge at 101.
            PointF f = new PointF(iXoffset1 - iXoffset + 1, iYoffset1 - iYoffset);
            CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };
            StringFormat fmt = new StringFormat();
            fmt.Alignment = StringAlignment.Center;
            fmt.FormatFlags = stringFmtFlag;
            fmt.LineAlignment = StringAlignment.Center;
            fmt.SetMeasurableCharacterRanges(characterRanges);
            g.MeasureCharacterRanges(text, font, new RectangleF(0f, 0f, 5000f, 5000f), fmt);
            GraphicsPath path = new GraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(f), fmt);
            using (SolidBrush brush = new SolidBrush(crText))
                g.FillPath(brush, path);
            path.Dispose();
            fmt.Dispose();
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
        }
       
        /// <summary>
        /// Type 1 uses the caller's colour. Type 0 and any other value give white.
        /// </summary>
        private Color GetColorFromPosition(int iFontColType, Color cFontCol)
        {
            Color cCol;
            switch (iFontColType)
            {
                case 0:
                    cCol = Color.White;
                    break;
                case 1:
                    cCol = cFontCol;
                    break;
                default:
                    cCol = Color.White;
                    break;
            }          

            return cCol;
        }

        /// <summary>
        /// 左右挂字幕
        /// </summary>
        /// <param name="font">字体</param>
        /// <param name="iBackgroundType">背景类型</param>
        /// <param name="crBackground">字体周边颜色</param>
        /// <param name="imgBackground">字体周边照片</param>
        /// <param name="iFontColType">字体颜色类型</param>
        /// <param name="cFontCol">字体颜色</param>
        public void FullColorGrayHorl(string text, Font font, int iBackgroundType, Color crBackground, Image imgBackground, 
            int iFontColType, Color cFontCol, int iMovSpeed)
        {
            // Speeds 0 to 17 scroll one pixel per frame. Speeds 18 and 19 scroll 2 or 3 pixels per
            // frame. Any other speed returns before drawing anything.
            int iFrames = 67;
            int iMoveCount = 1;
            if (iMovSpeed >= 0 && iMovSpeed < 18)
            {
                iMoveCount = 1;
                iFrames = 67 - iMovSpeed * 3;
            }
            else if (iMovSpeed == 18 || iMovSpeed == 19)
            {
                iMoveCount = iMovSpeed - 16;
                iFrames = 1;
            }
            else if (iMovSpeed < 0 || iMovSpeed > 19)
            {
                return;
            }

            // FitBlackBox measures one horizontal line. Its width is compared with the sign width
            // to choose between a fixed-size frame and a frame as tall as the text.
            Rectangle txtRect = GetTextBounds(font, text, StringFormatFlags.FitBlackBox);
            if (bmp != null)
            {
                bmp.Dispose();
            }
            int iTextFullWidth = txtRect.Width;
            // Text that fits gets a full-sign bitmap and scrolls a distance equal to the sign
            // width. Longer text scrolls its own width.
            if (txtRect.Width <= iTiffWidth)
            {
                iTextFullWidth = iTiffWidth;
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            }
            else
            {
                // The ratio of text width to sign width sets the length limit. A 128x64 sign (area
                // 8192) allows up to 12 sign widths, so text up to 1536 pixels wide.
                float fTextTimes = (float)txtRect.Width / iTiffWidth;

                // Larger signs step faster but accept shorter text. Above 9216 the step grows by 1
                // with a limit of 6 widths, and above 15360 it grows by 2 with a limit of 3
                // widths.
                if (fLedSignSize <= 9216)   //** <= 96*96
                {
                    if (fTextTimes > 12)
                    {
                        ProcessCallBackMessage(1);
                        return;
                    }
                }
                else if (fLedSignSize > 9216 && fLedSignSize <= 15360) // >96*96 && <= 96*160
                {
                    iMoveCount += 1;
                    if (fTextTimes > 6)
                    {
                        ProcessCallBackMessage(1);
                        return;
                    }
                }
                else // >96*160
                {
                    iMoveCount += 2;
                    if (fTextTimes > 3)
                    {
                        ProcessCallBackMessage(1);
                        return;
                    }
                }

                iTextFullWidth = txtRect.Width;
                // For long text the frame is the sign width wide but as tall as the text ink, not
                // the sign height. iY then stays 0.
                bmp = new Bitmap(iTiffWidth, txtRect.Height);
            }
            GradientBkStunt gbkStunt = new GradientBkStunt();
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.None;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                int iX = 0;
                int iY = 0;
                // Only fitting text is centred vertically within the full-height frame.
                if (txtRect.Width <= iTiffWidth)
                {
                    iX = 0;
                    iY = (iTiffHeight - txtRect.Height) / 2;
                }
                // The loop runs 45 steps past the text length, so the tail scrolls fully off the
                // sign before the last frame is sent. If the background direction is not 0 or 1 in
                // gradient mode, the method returns inside the loop and no final frame is ever
                // sent.
                ProFinalFlag = false;
                for (TextSignPosition = 0; TextSignPosition <= iTextFullWidth + 45; TextSignPosition += iMoveCount)
                {
                    if (iBackgroundType == 0)
                    {
                        if (iBkDirection == 0)
                        {
                            gbkStunt.DrawBkAnimate(g, 0, bmp.Width, bmp.Height);
                        }
                        else if (iBkDirection == 1)
                        {
                            gbkStunt.DrawBkAnimate(g, 2, bmp.Width, bmp.Height);
                        }
                        else 
                        {
                            return;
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

                    Color cCol = GetColorFromPosition(iFontColType, cFontCol);
                    // The offset is capped at the scroll distance, so the text stops moving once
                    // its left edge reaches the sign's left edge, or once its right end is in view
                    // for long text. Remaining steps repeat that still frame.
                    int iTextSignPosition = TextSignPosition;
                    if (iTextSignPosition > iTextFullWidth)
                        iTextSignPosition = iTextFullWidth;
               

                    // The left ink edge is placed at bmp.Width - offset + 1. At offset 0 the text
                    // sits just beyond the right edge and moves left as the offset grows.
                    DrawTextBounds(g, font, text, cCol, txtRect.X, txtRect.Y,
                        iX + bmp.Width - iTextSignPosition, iY, StringFormatFlags.FitBlackBox);
                    // Example: speed 18 on a 128-wide sign with short text gives a step of 2 and a
                    // bound of 173, so offsets 0, 2 and on to 172 make 87 frames, with the flag
                    // set on 172.
                    if (TextSignPosition + iMoveCount > iTextFullWidth + 45)
                        ProFinalFlag = true;
                    // The timing value sent with every frame comes from iMovSpeed: speeds 0 to 17
                    // give 67 - 3*speed (speed 5 gives 52), and speeds 18 and 19 give 1. The final
                    // flag is set only on the last pass, whose next step would pass the bound.
                    SendImage(bmp, TextSignPosition, ProFinalFlag, iFrames);
                }
            }
        }


        /// <summary>
        /// 　竖屏上下挂字幕
        /// </summary>
        /// <param name="font">字体</param>
        /// <param name="iBackgroundType">背景类型</param>
        /// <param name="crBackground">字体周边颜色</param>
        /// <param name="imgBackground">字体周边照片</param>
        /// <param name="iFontColType">字体颜色类型</param>
        /// <param name="cFontCol">字体颜色</param>
        public void FullColorGrayStand(string text, Font font, int iBackgroundType, Color crBackground, Image imgBackground,
            int iFontColType, Color cFontCol, int iMovSpeed)
        {
            // Mirrors FullColorGrayHorl with height and width swapped: text is laid out vertically
            // and scrolls upward from the bottom edge.
            int iFrames = 67;
            int iMoveCount = 1;
            if (iMovSpeed >= 0 && iMovSpeed < 18)
            {
                iMoveCount = 1;
                iFrames = 67 - iMovSpeed * 3;
            }
            else if (iMovSpeed == 18 || iMovSpeed == 19)
            {
                iMoveCount = iMovSpeed - 16;
                iFrames = 1;
            }
            else if (iMovSpeed < 0 || iMovSpeed > 19)
            {
                return;
            }

            // DirectionVertical lays the text out top to bottom, so the ink height is the scroll
            // length.
            Rectangle txtRect = GetTextBounds(font, text, StringFormatFlags.DirectionVertical);
            if (bmp != null)
            {
                bmp.Dispose();
            }
            // The text height plays the role that the width plays in the horizontal renderer:
            // fitting text scrolls the sign height, and longer text scrolls its own height.
            int iTextFullWidth = txtRect.Height;
            if (txtRect.Height <= iTiffHeight)
            {
                iTextFullWidth = iTiffHeight;
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            }
            else
            {
                // The ratio is measured against the sign height. On a 64x128 sign (area 8192),
                // text taller than 1536 pixels is refused.
                float fTextTimes = (float)txtRect.Height / iTiffHeight;

                if (fLedSignSize <= 9216)   //** <= 96*96
                {
                    if (fTextTimes > 12)
                    {
                        ProcessCallBackMessage(1);
                        return;
                    }
                }
                else if (fLedSignSize > 9216 && fLedSignSize <= 15360) // >96*96 && <= 96*160
                {
                    iMoveCount += 1;
                    if (fTextTimes > 6)
                    {
                        ProcessCallBackMessage(1);
                        return;
                    }
                }
                else // >96*160
                {
                    iMoveCount += 2;
                    if (fTextTimes > 3)
                    {
                        ProcessCallBackMessage(1);
                        return;
                    }
                }

                iTextFullWidth = txtRect.Height;
                // For long text the frame is the sign height tall but only as wide as the text
                // ink, so iX stays 0.
                bmp = new Bitmap(txtRect.Width, iTiffHeight);
            }
            GradientBkStunt gbkStunt = new GradientBkStunt();
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.None;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                int iX = 0;
                int iY = 0;
                if (txtRect.Height <= iTiffHeight)
                {
                    // Fitting text is centred horizontally within the full-size frame.
                    iX = (iTiffWidth - txtRect.Width) / 2;
                    iY = 0;
                }
                ProFinalFlag = false;
                // The steps, cap and final-frame rule match the horizontal loop. If the background
                // type is 0 and the direction is not 0 or 1, the method returns on the first pass
                // without sending a frame.
                for (TextSignPosition = 0; TextSignPosition <= iTextFullWidth + 45; TextSignPosition += iMoveCount)
                {
                    if (iBackgroundType == 0)
                    {
                        if (iBkDirection == 0)
                        {
                            gbkStunt.DrawBkAnimate(g, 0, bmp.Width, bmp.Height);
                        }
                        else if (iBkDirection == 1)
                        {
                            gbkStunt.DrawBkAnimate(g, 2, bmp.Width, bmp.Height);
                        }
                        else
                        {
                            return;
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

                    Color cCol = GetColorFromPosition(iFontColType, cFontCol);
                    int iTextSignPosition = TextSignPosition;
                    if (iTextSignPosition > iTextFullWidth)
                        iTextSignPosition = iTextFullWidth;
                    // The top ink edge is placed at bmp.Height - offset. At offset 0 the text
                    // begins just below the bottom edge and moves up.
                    DrawTextBounds(g, font, text, cCol, txtRect.X, txtRect.Y,
                        iX, iY+bmp.Height-iTextSignPosition, StringFormatFlags.DirectionVertical);
                    if (TextSignPosition + iMoveCount > iTextFullWidth + 45)
                        ProFinalFlag = true;
                    // Each frame carries the same iFrames value worked out from the speed, and the
                    // same bitmap, which is redrawn in place.
                    SendImage(bmp, TextSignPosition, ProFinalFlag, iFrames);
                }
            }
        }

    }
}
