/*
 * Renders a piece of text into a series of frames and hands each one to subscribers through the
 * SendImage event. renderTxtAnimation stores the speed and target size, then picks a horizontal or
 * a vertical (standing) renderer by comparing width to height. Each renderer turns the speed into
 * a frame step and a per-frame value, measures the text with GetTextBounds and sizes bmp. It then
 * loops over frames 0 to 75, redrawing the background and placing the text through DrawTextBounds.
 * bmp, TextSignPosition and ProFinalFlag are instance state shared by the renderer and the event,
 * so calls on one instance should not overlap.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

//Animation-Dissappear-MovWith
namespace StuntDll
{
    public class DisAHide
    {
        /// <summary>
        /// Frame number of the frame being rendered and reported to SendImage; it is reset to 0 at
        /// each render and advances by the step chosen from the speed.
        /// </summary>
        private int TextSignPosition;
        /// <summary>
        /// Set to true only on the last frame of a render, so the handler can tell that the
        /// sequence has ended.
        /// </summary>
        private bool ProFinalFlag = false;
        /// <summary>
        /// Target frame size given to renderTxtAnimation; the renderers use it to size bmp and to
        /// centre the text.
        /// </summary>
        private int iTiffWidth ,iTiffHeight;

        /// <summary>
        /// Frame buffer reused for every frame of a render. The same instance is passed to each
        /// SendImage call and redrawn afterwards, and it is disposed when the next render starts,
        /// so a handler that keeps a frame must copy it.
        /// </summary>
        public Bitmap bmp;

        /// <summary>
        /// Receives the frame bitmap, its frame number, the last-frame flag and the SpeedFrames
        /// value computed from the speed.
        /// </summary>
        public delegate void SendImageDelegate(Bitmap Bitbmp, int TextSignPosition, bool ProFinalFlag, int iFramesPrecent);
        public event SendImageDelegate SendImage;

        /// <summary>
        /// Speed from 0 to 19, stored by renderTxtAnimation; the renderers return without drawing
        /// for any other value.
        /// </summary>
        int imovSpeed;
        int iNeonType = 3;
        
        /// <summary>
        /// Palette cycled by the background-type-0 colour effect; its five entries match the wrap
        /// after index 4 in the renderers.
        /// </summary>
        Color[] cColor = new Color[] { Color.White, Color.Yellow, Color.Black, Color.Red, Color.Blue };

        public void renderTxtAnimation(string iText, int iGrayType, int itiffWidth, int itiffHeight, int iBackgroundType, Color crBackground, Image imgBackground, Font ft, int iFontColType,
                                       Color cFontCol, int iMovSpeed)
        {
            // These fields must be set before a renderer runs, because both renderers read them
            // instead of taking parameters.
            imovSpeed = iMovSpeed;
            iTiffWidth = itiffWidth;
            iTiffHeight = itiffHeight;

            // This condition and the one below are complementary, so exactly one renderer family
            // runs: a square or wide frame gets the horizontal renderer and a tall frame gets the
            // standing one.
            if (iTiffWidth >= iTiffHeight)
            {
                // All six type values route to the same renderer; any other value renders nothing
                // and raises no event.
                switch (iGrayType)
                {
                    case 0://FullColorGray Horl
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 1:// FullColorGray Horl Inverted
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 2://FullColorGray Horl Upsidedown
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 3://FullColorGray Horl Upsidedown-Verted
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 4://Neon FullColorGray Horl
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 5://Neon FullColorGray Horl Upsidedown-Verted
                        FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;

                }
            }

            if (iTiffWidth < iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0://FullColorGray Standing
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 1:// FullColorGray Standing Inverted
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 2://FullColorGray Standing Upsidedown
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 3://FullColorGray Standing Upsidedown-Verted
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 4://Neon FullColorGray Standing
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                    case 5://Neon FullColorGray Standing Upsidedown-Verted
                        FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
                        break;
                }
            }
        }

        /// <summary>
        /// Measures the outline of the text laid out at point (0,0) with centred alignment and the
        /// given flags. The returned X and Y are the outline's offset from that point, which
        /// DrawTextBounds subtracts to place the text. The scratch bitmap only supplies a Graphics
        /// and is discarded.
        /// </summary>
        private Rectangle GetTextBounds(Font font, string text, StringFormatFlags stringFmtFlag)
        {
            Bitmap basebmp = new Bitmap(192, 32);
            Graphics baseg = Graphics.FromImage(basebmp);

            baseg.Clear(System.Drawing.Color.Azure);
            baseg.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            PointF origin = new PointF(0, 0);

            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

            StringFormat fmt = new StringFormat();
            fmt.Alignment = StringAlignment.Center;
            fmt.LineAlignment = StringAlignment.Center;
            fmt.FormatFlags = stringFmtFlag;
            fmt.SetMeasurableCharacterRanges(ranges);

            RectangleF rectScale = new RectangleF(0, 0, 5000, 5000);
            baseg.MeasureCharacterRanges(text, font, rectScale, fmt);

            GraphicsPath gPath = new GraphicsPath();
            gPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(origin), fmt);

            RectangleF rectF = gPath.GetBounds();
            baseg.DrawRectangle(Pens.DarkBlue, rectF.X, rectF.Y, rectF.Width, rectF.Height);

            gPath.Dispose();
            fmt.Dispose();
            baseg.Dispose();
            basebmp.Dispose();

            // Casting truncates each float toward zero, so the rectangle can be up to a pixel off
            // the exact outline.
            Rectangle rect = new Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height);

            return rect;
        }

        /// <summary>
        /// Fills the text outline in crText so that its top-left corner lands near (iXoffset1 + 1,
        /// iYoffset1). This holds when iXoffset and iYoffset are the bounds offsets that
        /// GetTextBounds returned for the same font, text and flags.
        /// </summary>
        private void DrawTextBounds(Graphics g, Font font, string text, Color crText, int iXoffset, int iYoffset, int iXoffset1, int iYoffset1, StringFormatFlags stringFmtFlag)
        {
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // Example: bounds X = -40, Y = -10 with centring offsets 60 and 15 give origin (101,
            // 25), so the outline then starts at about (61, 15).
            PointF origin = new PointF(iXoffset1 - iXoffset + 1, iYoffset1 - iYoffset);

            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

            StringFormat fmt = new StringFormat();
            fmt.Alignment = StringAlignment.Center;
            fmt.FormatFlags = stringFmtFlag;
            fmt.LineAlignment = StringAlignment.Center;
            fmt.SetMeasurableCharacterRanges(ranges);

            RectangleF rectScale = new RectangleF(0, 0, 5000, 5000);
            g.MeasureCharacterRanges(text, font, rectScale, fmt);

            GraphicsPath gPath = new GraphicsPath();
            gPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(origin), fmt);
            RectangleF rectF = gPath.GetBounds();

            // Smoothing is raised only for the fill and is then set to Default, which replaces
            // whatever mode the caller had set.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            using (SolidBrush brush = new SolidBrush(crText))
                g.FillPath(brush, gPath);
            gPath.Dispose();
            fmt.Dispose();

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
        }

        /// <summary>
        /// Ignores its argument and returns white.
        /// </summary>
        private Color GetColorFromPosition(Color cr)
        {
            return Color.White;

        }

        /// <summary>
        /// Renders the text horizontally into frames 0 to 75. Each frame redraws the background,
        /// draws the text and raises SendImage synchronously, so the call returns only after the
        /// handler has seen every frame.
        /// </summary>
        public void FullColorGrayHorl(string text, Font font, int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
        {
            int iAlphaVal = 0;

            int SpeedFrames = 67;
            int SpeedStep = 1;

            //Dissappear-MovWith
            //Set SpeedFrame and SpeedStep-Points
            if ((imovSpeed >= 0) && (imovSpeed < 18))//--From Slow to Tori(Bul.Spe) 0-17
            {
                // Example: speed 0 gives SpeedFrames 67 and speed 17 gives 16, both with step 1.
                SpeedStep = 1;
                SpeedFrames = 67 - (imovSpeed * 3);
            }
            else if ((imovSpeed == 18) || (imovSpeed == 19))//--From Tori(Bul.Spe) to Fast 18,19
            {
                // Speed 18 gives step 2 (38 frames: 0, 2, ..., 74) and speed 19 gives step 3;
                // SpeedFrames is 1 for both.
                SpeedStep = (imovSpeed - 16);
                SpeedFrames = 1;
            }
            else if ((imovSpeed < 0) || (imovSpeed > 19))//--Invalid Value
            {
                // Returns before bmp is touched, so the previous frame bitmap is kept and no event
                // is raised.
                return;

            } 

            // These bounds decide both the bitmap size and the centring offsets, and
            // DrawTextBounds later subtracts their X and Y.
            Rectangle txtrect = GetTextBounds( font, text, StringFormatFlags.FitBlackBox); //This line to CenterText in Bmp !

            // Releases the previous render's bitmap, which invalidates any reference a handler
            // kept from that render.
            if (bmp != null)
                bmp.Dispose();

            //Only for Font Size Less than Background Image Width
            //if text's width is longer than display area's length then expand the background width/height to text width/height
            if (txtrect.Width <= iTiffWidth)
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            else
                bmp = new Bitmap(txtrect.Width, txtrect.Height);

            
            // When the text is wider than the target, the bitmap takes the text's size, which can
            // also make it shorter than iTiffHeight. The offsets then stay 0, so the text starts
            // at the left edge.
            using (Graphics g = Graphics.FromImage(bmp))
            {
                
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                int iWidthOffset = 0, iHeightOffset = 0;

                if (txtrect.Width <= iTiffWidth)
                {
                    // Centring offsets; example: a 200x50 target and 80x20 text give 60 and 15.
                    iWidthOffset = (iTiffWidth - txtrect.Width) / 2;
                    iHeightOffset = (iTiffHeight - txtrect.Height) / 2;
                }


                int SpeedFinalFramesCount = 75;

                // outlinecr is the text fill colour and changes only under background type 0, so
                // with types 1 and 2 the text stays white.
                Color outlinecr = Color.White; bool flag = true; int iNeonChangeCount = 0;
                
                // Both fields persist on the instance from the previous render, so they are reset
                // before the loop.
                TextSignPosition = 0;
                ProFinalFlag = false;
                
                // Frames are numbered 0 to 75 and advance by SpeedStep, so speed 0 to 17 sends 76
                // frames and speed 19 sends 26 (0, 3, ..., 75).
                while (TextSignPosition <= SpeedFinalFramesCount)
                {
                    g.ResetTransform();

                    // Any background type other than 0, 1 or 2 skips clearing, so each frame is
                    // drawn over the previous one.
                    if (iBackgroundType == 0)
                    {
                        if (imgBackground != null)
                            g.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        
                        else
                            g.Clear(crBackground);

                        // Alpha moves by 15 per frame between 0 and 255; a step past either end is
                        // pulled back, reverses direction and advances the palette index. Example:
                        // 0, 15, ..., 255, then 270 is pulled back to 255 and the colour moves
                        // from white to yellow. The clamp must run before FromArgb, which throws
                        // for alpha outside 0 to 255.
                        if (iAlphaVal > 255)
                        {
                            iAlphaVal -= 15; flag = false; iNeonChangeCount += 1;
                        }
                        else if (iAlphaVal < 0)
                        {
                            iAlphaVal += 15; flag = true; iNeonChangeCount += 1;
                        }

                        // Wraps after the fifth palette entry so the index stays within 0 to 4 and
                        // cColor is never read past its end.
                        if (iNeonChangeCount > 4)
                            iNeonChangeCount = 0;

                        outlinecr = System.Drawing.Color.FromArgb(iAlphaVal, cColor[iNeonChangeCount]);

                        if (flag)
                        {
                            iAlphaVal += 15;
                        }
                        else
                        {
                            iAlphaVal -= 15;
                        }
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
                    

                    g.ResetTransform();

                    // The text is drawn after the background on every frame, because the
                    // background step repaints the whole bitmap for types 0, 1 and 2.
                    DrawTextBounds(g, font, text, outlinecr,
                        txtrect.X, txtrect.Y,
                        iWidthOffset, iHeightOffset, StringFormatFlags.FitBlackBox);


                    // The final flag is raised on the last frame, the one whose next step would
                    // pass 75.
                    if (TextSignPosition + SpeedStep > SpeedFinalFramesCount)
                        ProFinalFlag = true;

                    // A handler must be attached before rendering, since the event is raised
                    // without a null check; the fourth argument carries SpeedFrames.
                    SendImage(bmp, TextSignPosition, ProFinalFlag, SpeedFrames);

                    TextSignPosition += SpeedStep;

                }
            }

        }

        /// <summary>
        /// Renders the text in vertical layout for targets taller than wide. It follows the
        /// horizontal renderer, except that the size checks use height and background type 0 clears
        /// to crBackground without drawing the image.
        /// </summary>
        public void FullColorGrayStand(string text, Font font, int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
        {
            int iAlphaVal = 0;

            int SpeedFrames = 67;
            int SpeedStep = 1;

            //Dissappear-MovWith
            //Set SpeedFrame and SpeedStep-Points
            if ((imovSpeed >= 0) && (imovSpeed < 18))//--From Slow to Tori(Bul.Spe) 0-17
            {
                SpeedStep = 1;
                SpeedFrames = 67 - (imovSpeed * 3);
            }
            else if ((imovSpeed == 18) || (imovSpeed == 19))//--From Tori(Bul.Spe) to Fast 18,19
            {
                SpeedStep = (imovSpeed - 16);
                SpeedFrames = 1;
            }
            else if ((imovSpeed < 0) || (imovSpeed > 19))//--Invalid Value
            {
                return;

            }

            // DirectionVertical must match the flag passed to DrawTextBounds below, so that the
            // measured offsets fit the outline that is drawn.
            Rectangle txtrect = 
                GetTextBounds(font, text, StringFormatFlags.DirectionVertical);

            if (bmp != null)
                bmp.Dispose();

            //Only for Font Size Less than Background Image Width
            //if text's length(height for standing) is longer than display area's length then expand the background width/height to text width/height
            if (txtrect.Height <= iTiffHeight)
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            else
                bmp = new Bitmap(txtrect.Width, txtrect.Height);

            
            

            // When the text is taller than the target, the bitmap takes the text's size and both
            // offsets stay 0.
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                int iWidthOffset = 0, iHeightOffset = 0;

                if (txtrect.Height <= iTiffHeight)
                {
                    // Example: a 50x200 target and 20x80 text give offsets 15 and 60.
                    iWidthOffset = (iTiffWidth - txtrect.Width) / 2;
                    iHeightOffset = (iTiffHeight - txtrect.Height) / 2;
                }

                

                int SpeedFinalFramesCount = 75;

                Color outlinecr = Color.White; bool flag = true; int iNeonChangeCount = 0;
                

                TextSignPosition = 0;
                ProFinalFlag = false;
                
                while (TextSignPosition <= SpeedFinalFramesCount)
                {
                    g.ResetTransform();

                    if (iBackgroundType == 0)
                    {
                        // Unlike the horizontal renderer, this clears to crBackground even when an
                        // image was given, then runs the same alpha and palette cycle.
                        g.Clear(crBackground);

                        if (iAlphaVal > 255)
                        {
                            iAlphaVal -= 15; flag = false; iNeonChangeCount += 1;
                        }
                        else if (iAlphaVal < 0)
                        {
                            iAlphaVal += 15; flag = true; iNeonChangeCount += 1;
                        }

                        if (iNeonChangeCount > 4)
                            iNeonChangeCount = 0;

                        outlinecr = System.Drawing.Color.FromArgb(iAlphaVal, cColor[iNeonChangeCount]);

                        if (flag)
                        {
                            iAlphaVal += 15;
                        }
                        else
                        {
                            iAlphaVal -= 15;
                        }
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

                    g.ResetTransform();

                    DrawTextBounds(g, font, text, outlinecr,
                        txtrect.X, txtrect.Y,
                        iWidthOffset, iHeightOffset, StringFormatFlags.DirectionVertical);


                    // Raised on the last frame sent: frame 75 for steps 1 and 3, and frame 74 for
                    // step 2.
                    if (TextSignPosition + SpeedStep > SpeedFinalFramesCount)
                        ProFinalFlag = true;

                    SendImage(bmp, TextSignPosition, ProFinalFlag, SpeedFrames);

                    // Advances by the speed's step; the loop ends once the position passes 75.
                    TextSignPosition += SpeedStep;

                }

            }

        }
    }

}
