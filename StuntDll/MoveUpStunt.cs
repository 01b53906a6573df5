/*
 * Renders a line of text as a frame-by-frame move-up animation into one shared bitmap and pushes
 * each frame to listeners of the SendImage event. renderTxtAnimation stores the target size and
 * background direction in fields. It then picks the horizontal routine when the target is at least
 * as wide as it is tall, and the vertical-text routine otherwise. Each routine measures the text
 * with GetTextBounds, sizes bmp, and loops over a position counter; every pass repaints the
 * background, draws the text through DrawTextBounds at an offset derived from the counter, and
 * raises SendImage. All frames of a run reuse the same Bitmap, which is redrawn as soon as the
 * handler returns.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace StuntDll
{
    /// <summary>
    /// Summary description for MoveUpStunt.
    /// </summary>
    public class MoveUpStunt
    {
        /// <summary>
        /// Text Vertical Position.
        /// </summary>
        private int TextSignPosition;

        /// <summary>
        /// Is Process Finished.
        /// </summary>
        private bool ProFinalFlag = false;

        /// <summary>
        /// Width of Tiff.
        /// </summary>
        private int iTiffWidth;

        /// <summary>
        /// Height of Tiff.
        /// </summary>
        private int iTiffHeight;
        
        /// <summary>
        /// Holds the frame canvas. It is disposed and replaced at the start of each run, and the
        /// same instance is redrawn and passed to SendImage for every frame of that run.
        /// </summary>
        public Bitmap bmp;

        /// <summary>
        /// MoveUp Type of Background Animate.
        /// </summary>
        private int iBkDirection;
        /// <summary>
        /// This is the SendImageDelegate
        /// </summary>
      
        public delegate void SendImageDelegate(Bitmap Bitbmp, int TextSignPosition, bool ProFinalFlag, int iFramesPrecent);

        /// <summary>
        /// This is the event SendImage
        /// </summary>
        public event SendImageDelegate SendImage;
      
        /// <summary>
        /// This is the renderTxtAnimation function
        /// </summary>
        /// <param name="iText">Text to be Drawed.</param>
        /// <param name="iGrayType">Two Gray or Four Gray, By default is the two Gray "0".</param>
        /// <param name="iBackgroundType">Digitl Video or GradientColor</param>
        /// <param name="crBackground">Color Of the background.</param>
        /// <param name="imgBackground">Image Of the background.</param>
        /// <param name="iFontColType">White color is defualt.</param>
        /// <param name="cFontCol">Font color.</param>
        /// <param name="iMovSpeed">Move Speed.</param>
        /// <param name="iBkDirec">BackGround Direction.</param>
        public void renderTxtAnimation(
            string iText, int iGrayType, int itiffWidth, int itiffHeight, int iBackgroundType, 
            Color crBackground, Image imgBackground, Font ft, int iFontColType, 
            Color cFontCol, int iMovSpeed, int iBkDirec)
        {
            // These fields must be set before either rendering routine runs, because both read the
            // target size and the background direction from them rather than from parameters.
            iBkDirection = iBkDirec;
            iTiffWidth = itiffWidth;
            iTiffHeight = itiffHeight;
            // Landscape or square targets (width >= height) use horizontal text; portrait targets
            // use vertical text.
            if (iTiffWidth >= iTiffHeight)
            {
                // All six recognised gray types lead to the same call; a value outside 0 to 5
                // matches no case, and the method returns without producing any frame.
                switch (iGrayType)
                {
                    case 0:
                        {
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 1:
                        {
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 2:
                        {
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 3:
                        {
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 4:
                        {
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 5:
                        {
                            FullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                }
            }
            else if (iTiffWidth < iTiffHeight)
            {
                // As in the landscape branch, gray types 0 to 5 all call the vertical routine, and
                // any other value renders nothing.
                switch (iGrayType)
                {
                    case 0:
                        {
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 1:
                        {
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 2:
                        {
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 3:
                        {
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 4:
                        {
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                    case 5:
                        {
                            FullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol, iMovSpeed);
                            break;
                        }
                }
            }
        }
    

  
        /// <summary>
        /// This is the GetTextBounds function
        /// </summary>
        private Rectangle GetTextBounds(Font font, string text, StringFormatFlags stringFmtFlag)
        {
            Rectangle retValue;

            
            // A small scratch bitmap supplies a Graphics for measuring; the bitmap, the rectangle
            // drawn on it and the measured ranges are all discarded, so only the path bounds reach
            // the caller.
            Bitmap bmp = new Bitmap(192, 32);
            Graphics gfx = Graphics.FromImage(bmp);
            gfx.Clear(Color.Azure);
            gfx.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            PointF ptf = new PointF(0f, 0f);
            CharacterRange[] characterRanges = { new CharacterRange(0, text.Length) };
            StringFormat strformat = new StringFormat();
            
            // Centre alignment around the point origin places the text around (0,0), so the
            // returned X and Y can be negative; DrawTextBounds uses the same format to cancel that
            // offset.
            strformat.Alignment = StringAlignment.Center;
            strformat.LineAlignment = StringAlignment.Center;
          
            strformat.FormatFlags = stringFmtFlag;

            strformat.SetMeasurableCharacterRanges(characterRanges);
            gfx.MeasureCharacterRanges(text, font, new RectangleF(0f, 0f, 5000f, 5000f), strformat);
            
                GraphicsPath gfxPath = new GraphicsPath();
               
                // Building a path and taking its bounds gives the extent of the glyph outlines
                // rather than a layout box, and the animation sizes and centres by that extent.
                gfxPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, Point.Round(ptf), strformat);
                
                RectangleF rectF = gfxPath.GetBounds();
            gfx.DrawRectangle(Pens.DarkBlue, rectF.X, rectF.Y, rectF.Width, rectF.Height);
            gfxPath.Dispose();
            strformat.Dispose();
            gfx.Dispose();
            bmp.Dispose();
                // Casting truncates each float toward zero, so an X of -40.7 becomes -40 and a
                // width of 80.9 becomes 80.
                retValue = new Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height);
            return retValue;
        }
   
        /// <summary>
        /// This is the DrawTextBounds function.
        /// </summary>
        
        private void DrawTextBounds(
            Graphics g, Font font, string text, Color crText, int iXoffset, int iYoffset,
            int iXoffset1, int iYoffset1, StringFormatFlags stringFmtFlag)
        {
            // Subtracting the measured bounds origin moves the path so its glyph box starts at the
            // requested target point. For example, a bounds X of -40 and a target X of 10 give a
            // start X of 51, and the glyphs, which lie 40 left of the start, begin at 11. The
            // extra 1 shifts the text one pixel right of the requested X.
            PointF startLocation = new PointF(iXoffset1-iXoffset+1, iYoffset1-iYoffset);
            
                CharacterRange[] characterRanges = { new CharacterRange(0, text.Length) };
                // The format must match the one GetTextBounds used, with the same flag passed in
                // by the caller, or the subtracted offset would not correspond to this path.
                StringFormat stringFormat = new StringFormat();
                
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.FormatFlags = stringFmtFlag;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.SetMeasurableCharacterRanges(characterRanges);

                    // The measured regions are not used; only the filled path affects the image.
                    g.MeasureCharacterRanges(text, font, new RectangleF(0f, 0f, 5000f, 5000f), stringFormat);

                    GraphicsPath gfxPath = new GraphicsPath();
                    gfxPath.AddString(text, font.FontFamily,  
                    (int)font.Style, font.Size, Point.Round(startLocation), stringFormat);
                    
                    SolidBrush gfxColor;

                    gfxColor = new SolidBrush(crText);
                    // Filling the outline path gives the same glyph geometry that GetTextBounds
                    // measured.
                    g.FillPath(gfxColor, gfxPath);
                    gfxColor.Dispose();
                    gfxPath.Dispose();
                    stringFormat.Dispose();
                    
        }
        /// <summary>
        /// this is the GetColorFromPosition function
        /// </summary>
        /// <param name="iFontColType">Font Type.</param>
        /// <param name="cFontCol">Font Color.</param>
        /// <returns>A structure that represents the Font Color of text</returns>
        private Color GetColorFromPosition(int iFontColType, Color cFontCol)
        {
            Color rep;
            // Only type 1 uses the caller's colour; 0 and every other value give white.
            switch (iFontColType)
            {
                case 0:
                    rep = Color.White;
                    break;
                case 1:
                    rep = cFontCol;
                    break;
                default:
                    rep = Color.White;
                    break;
            }
            return rep;
        }
        
       
        /// <summary>
        /// Show Full Color gray image.
        /// </summary>
        /// <param name="text">Text to be drawed.</param>
        /// <param name="font"> Font of the text.</param>
        /// <param name="iBackgroundType">BackGround type: gradient color etc...</param>
        /// <param name="crBackground">Background color.</param>
        /// <param name="imgBackground">Background image.</param>
        /// <param name="iFontColType">Font Color Type.</param>
        /// <param name="cFontCol">Font color.</param>
        /// <param name="iMovSpeed">Move speed.</param>
        public void FullColorGrayHorl(string text, Font font,
            int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType,
            Color cFontCol, int iMovSpeed)
        {
            int TimerInterval = 67;
            
            int iSpeed = 1;
            // Speeds 0 to 17 move one pixel per frame and shorten the frame interval by 3 per
            // step, so 0 gives 67 and 17 gives 16. Speeds 18 and 19 move 2 and 3 pixels per frame
            // with an interval of 1. Any other speed returns before bmp is touched or a frame is
            // drawn.
            if (iMovSpeed >= 0 && iMovSpeed < 18)
            {
                iSpeed = 1;
                TimerInterval = 67 - iMovSpeed * 3;
            }
            else if (iMovSpeed == 18 || iMovSpeed == 19)
            {
                iSpeed = iMovSpeed - 16;
                TimerInterval = 1;
            }
            else if (iMovSpeed < 0 || iMovSpeed > 19)
            {
                return;
            }

            // Horizontal text is measured with FitBlackBox, the same flag used when drawing below.
            Rectangle txtRect = this.GetTextBounds(font, text, StringFormatFlags.FitBlackBox);
         

            // The previous run's bitmap is disposed here, so a listener must not keep using a
            // frame from an earlier run.
            if (bmp != null)
            {
                bmp.Dispose();
              
            }

               // Text that fits gets a canvas of the target size. Wider text gets a canvas exactly
               // its own size, whose height is then the text height rather than the target height.
               if (txtRect.Width <= iTiffWidth)
                {                 
                    bmp = new Bitmap(iTiffWidth, iTiffHeight);
                }
                else
                {                 
                    bmp = new Bitmap(txtRect.Width, txtRect.Height);              
                }

            GradientBkStunt gbkStunt = new GradientBkStunt();
         
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

                    // signHeigh is the vertical travel unit. It is the target height when the text
                    // fits and is centred through TextPosX and TextPosY; otherwise it is the text
                    // height, and the text sits at the canvas origin apart from the motion.
                    int signHeigh = txtRect.Height;
                    int TextPosY = 0;
                    int TextPosX = 0;
                    if (txtRect.Width <= iTiffWidth)
                    {
                        TextPosX = (iTiffWidth - txtRect.Width) / 2;
                        TextPosY = (iTiffHeight - txtRect.Height) / 2;
                        signHeigh = iTiffHeight;
                    }

                    // The counter starts at twice the travel unit, and the loop below runs until
                    // it drops below minus that unit.
                    this.TextSignPosition = signHeigh * 2;
                    this.ProFinalFlag = false;
            
           
                // from up to the mid
                while (this.TextSignPosition >= -(signHeigh))
                {
                    

                    // Type 0 animates a gradient through GradientBkStunt, with direction 0 mapped
                    // to mode 0 and direction 1 to mode 2; any other direction ends the run at
                    // once without a final-frame flag. Type 1 fills a colour, and type 2 stretches
                    // the image or falls back to the colour. Any other type repaints nothing, so
                    // earlier frames stay under the text.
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
                            g.DrawImage(imgBackground, 0, 0,
                                bmp.Width, bmp.Height);
                        }
                        else
                        {
                            g.Clear(crBackground);
                        }
                    }

                    Color crTxt = this.GetColorFromPosition(iFontColType, cFontCol);
                    // The counter maps to a vertical offset in three phases; worked for signHeigh
                    // 32. Counter values 64 down to 33 give offsets 32 to 1, so the text rises
                    // from one unit below into place. Values 32 down to 1 clamp to 0, holding it
                    // centred. Values of 0 and below pass through unchanged, so it rises out of
                    // view, ending at -32. At speed 1 that is 97 frames.
                    int iSignPosition = this.TextSignPosition;

                    //// up t center stay
                  
                    if (iSignPosition > 0 && iSignPosition <= (signHeigh ))
                    {
                        iSignPosition = 0;
                    }
                    else if (iSignPosition > (signHeigh) && iSignPosition <= (2 * (signHeigh)))
                    {
                        iSignPosition = this.TextSignPosition - (signHeigh);
                    }
                        

                    // The vertical offset is added to the centring Y, and txtRect's origin is
                    // passed so DrawTextBounds can cancel the measured path offset.
                    DrawTextBounds(g, font, text, crTxt, txtRect.X, txtRect.Y, TextPosX, iSignPosition + TextPosY, StringFormatFlags.FitBlackBox);
                    
                  
               
                    // The flag is cleared at the start of each run and raised on its last frame,
                    // the one whose next step would pass minus the sign height.
                    if (this.TextSignPosition - iSpeed < -signHeigh)
                    {
                        this.ProFinalFlag = true;
                    }

                    // The event is raised directly, so a handler must be attached before
                    // rendering. The second argument is 0 on the first frame and falls to about
                    // minus three units on the last; the last argument carries the frame interval
                    // computed above.
                    SendImage(bmp, this.TextSignPosition - (2 * signHeigh), this.ProFinalFlag, TimerInterval);
                     // Decreasing after sending makes the last sent frame the one flagged above.
                     // With a step of 2 or 3, the counter can stop short of exactly minus
                     // signHeigh.
                     this.TextSignPosition = this.TextSignPosition - iSpeed;
               }

            }
        }
        /// <summary>
        /// Show Full Color Gray Image.
        /// </summary>
        /// <param name="text">Text to be drawed.</param>
        /// <param name="font">Font of the text.</param>
        /// <param name="iBackgroundType">BackGround type: gradient color etc...</param>
        /// <param name="crBackground">Background color.</param>
        /// <param name="imgBackground">Background image.</param>
        /// <param name="iFontColType">FontColor Type.</param>
        /// <param name="cFontCol">Font Color.</param>
        /// <param name="iMovSpeed">Move speed.</param>
        public void FullColorGrayStand(string text, Font font,
            int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType,
            Color cFontCol, int iMovSpeed)
        {
            int TimerInterval = 67;
            
            int iSpeed = 1;
            // Same speed table as the horizontal routine: one pixel per frame at intervals of 67
            // minus 3 per step for 0 to 17, 2 or 3 pixels at interval 1 for 18 and 19, and nothing
            // rendered otherwise.
            if (iMovSpeed >= 0 && iMovSpeed < 18)
            {
                iSpeed = 1;
                TimerInterval = 67 - iMovSpeed * 3;
            }
            else if (iMovSpeed == 18 || iMovSpeed == 19)
            {
                iSpeed = iMovSpeed - 16;
                TimerInterval = 1;
            }
            else if (iMovSpeed < 0 || iMovSpeed > 19)
            {
                return;
            }

            // Vertical text is measured with DirectionVertical, matching the flag used when
            // drawing, so the bounds describe the vertical layout.
            Rectangle txtRect = this.GetTextBounds(font, text, StringFormatFlags.DirectionVertical);
          

            if (bmp != null)
            {
                bmp.Dispose();
              
            }

            // Here the fit test is on height: text no taller than the target gets a target-sized
            // canvas, and taller text gets a canvas of its own measured size.
            if (txtRect.Height <= iTiffHeight)
            {
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            }
            else
            {
                bmp = new Bitmap(txtRect.Width,  txtRect.Height);
            }

            GradientBkStunt gbkStunt = new GradientBkStunt(); 
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

                    // The travel unit is the canvas width, because this routine moves the text
                    // horizontally; when the text fits, it is also centred on both axes.
                    int signHeigh = bmp.Width;
                    int TextPosY = 0;
                    int TextPosX = 0;
                    if (txtRect.Height <= iTiffHeight)
                    {
                        TextPosX = (iTiffWidth - txtRect.Width) / 2;
                        TextPosY = (iTiffHeight - txtRect.Height) / 2;
                    }

            // Same schedule as the horizontal routine, but over the width: the counter starts at
            // two widths and runs to minus one width.
            this.TextSignPosition = signHeigh * 2;
            this.ProFinalFlag = false;
            

            // from up to the mid
            while (this.TextSignPosition >= -(signHeigh))
                {

                    

                    // Background handling matches the horizontal routine, including ending the run
                    // early for an unknown gradient direction.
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
                            g.DrawImage(imgBackground, 0, 0,
                                bmp.Width, bmp.Height);
                        }
                        else
                        {
                            g.Clear(crBackground);
                        }
                    }

                    Color crTxt = this.GetColorFromPosition(iFontColType, cFontCol);
                    // The same three-phase mapping now yields an X offset. For a width of 64, the
                    // text enters from 64 pixels right, holds centred while the counter goes from
                    // 64 to 1, then slides left until -64.
                    int iSignPosition = this.TextSignPosition;

                    //// up t center stay
                  
                    if (iSignPosition > 0 && iSignPosition <= (signHeigh))
                    {
                        iSignPosition = 0;
                    }
                    else if (iSignPosition > (signHeigh) && iSignPosition <= (2 * (signHeigh)))
                    {
                        iSignPosition = this.TextSignPosition - (signHeigh);
                    }
                        

                    // The offset is applied to X, while Y stays at the centring value.
                    DrawTextBounds(g, font, text, crTxt, txtRect.X , txtRect.Y, iSignPosition + TextPosX, TextPosY, StringFormatFlags.DirectionVertical);
                    
                    
               
                    // As in the horizontal routine, the flag marks the frame after which the next
                    // step would leave the loop.
                    if (this.TextSignPosition - iSpeed < -signHeigh)
                    {
                        this.ProFinalFlag = true;
                    }

                    // Listeners get the counter shifted so the first frame reports 0, plus the
                    // same interval value; the bitmap is redrawn for the next frame once this
                    // returns.
                    SendImage(bmp, this.TextSignPosition - (2 * signHeigh), this.ProFinalFlag, TimerInterval);
                    this.TextSignPosition = this.TextSignPosition - iSpeed;
                }

            }
        }
                    

    }
}
