/*
 * Renders a text string onto a background and then plays it back as a blinds-style reveal, handing
 * each intermediate frame to subscribers of SendImage. renderTxtAnimation stores the speed,
 * direction and frame size in fields. For gray types 0 to 5 it then calls FullColorGrayHorl when
 * the frame is at least as wide as tall, or FullColorGrayStand when it is taller. Each of those
 * measures the text with GetTextBounds and paints the background and text into the public bmp
 * through DrawTextBounds. It then copies bands of bmp into a second bitmap step by step, raising
 * SendImage for each step. The fields N, TextSignPosition and ProFinalFlag are rewritten on every
 * run, so runs on one instance must not overlap.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace StuntDll
{
    /// <summary>
    /// Keeps the finished still image in bmp between calls; each new render disposes the previous
    /// bmp before creating the next one.
    /// </summary>
    public class StaticBlindsStunt
    {		
        /// <summary>
        /// Receives one animation frame: the shared frame bitmap, the current reveal position,
        /// whether this is the last frame, and the per-frame interval from the speed table in the
        /// render methods (67 down to 16, or 1 at the top speeds).
        /// </summary>
        public delegate void SendImageDelegate(Bitmap Bitbmp, int TextSignPosition,bool ProFinalFlag,int iFramesPrecent) ;
        /// <summary>
        /// Both render methods invoke this without a null check, so a handler must be attached
        /// before rendering, or the first frame raises a NullReferenceException.
        /// </summary>
        public event SendImageDelegate SendImage;
    
        /// <summary>
        /// Reset to 2 or 10 on each render from the size of the frame, so the initial 10 only
        /// matters before the first render.
        /// </summary>
        int  N = 10; //条幅切割条数
        /// <summary>
        /// Reveal position reported with each frame; it starts at 0, grows by the step size each
        /// pass and stops once it passes K + 20.
        /// </summary>
        int  TextSignPosition;
        /// <summary>
        /// Becomes true on the last pass of the animation loop and is reported with every frame of
        /// that pass.
        /// </summary>
        bool  ProFinalFlag;
    
        /// <summary>
        /// Target frame size set by renderTxtAnimation; the render methods read it from the field,
        /// so calling them directly first leaves it at 0.
        /// </summary>
        int iTiffWidth;
        int iTiffHeight;
    
        /// <summary>
        /// The full still image, background plus text, which holds the final picture after a
        /// render. It is disposed at the start of the next render, so a reference kept from an
        /// earlier call becomes unusable.
        /// </summary>
        public Bitmap bmp;

        /// <summary>
        /// Speed level 0 to 19; any other value makes both render methods return without drawing or
        /// raising frames.
        /// </summary>
        int imovSpeed;     //滚动速度 
	    /// <summary>
	    /// Directions 0 and 1 reveal through N+1 strips; the others squeeze two scaled copies of
	    /// the whole image. Which axis each value moves along differs between the horizontal and
	    /// vertical methods.
	    /// </summary>
	    int iBlindsDirection; //百叶窗方向   
     
        /// <summary>
        /// Stores the layout parameters in fields and dispatches on orientation. All six listed
        /// gray types make the same call, and any other gray type renders nothing. A square frame,
        /// where width equals height, goes to the horizontal method.
        /// </summary>
        public void renderTxtAnimation(string iText,int iGrayType,int itiffWidth,int itiffHeight,int iBackgroundType,Color crBackground,Image imgBackground,Font ft,int iFontColType,Color cFontCol,int iMovSpeed,int iblindsDirection)
        {
            // The render methods read direction and speed from these fields rather than from
            // parameters, so they must be stored before dispatch.
            iBlindsDirection = iblindsDirection;
           
             //制作百叶窗时候的速度
           imovSpeed = iMovSpeed;

        
            // The frame size decides the branch below: width >= height selects the horizontal
            // layout and width < height the vertical one, so exactly one branch runs.
            iTiffWidth = itiffWidth;
            iTiffHeight = itiffHeight;

            //横卷轴
           
            if (iTiffWidth>=iTiffHeight)
            {
                // A gray type outside 0 to 5 matches no case, which skips rendering and leaves bmp
                // and the frame events untouched.
                switch(iGrayType)
                {
                    case 0:
                     FullColorGrayHorl(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                    case 1:
                     FullColorGrayHorl(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                    case 2:
                     FullColorGrayHorl(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;
                    case 3:
                     FullColorGrayHorl(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;
                    case 4:
                     FullColorGrayHorl(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;
                
                    case 5:
                     FullColorGrayHorl(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;
                
                }

            }

            //竖卷轴
            if (iTiffWidth<iTiffHeight)
            {
                // Same dispatch for tall frames, using the vertical text layout.
                switch(iGrayType)
                {
                    case 0:
                     FullColorGrayStand(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                    case 1:
                     FullColorGrayStand(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                    case 2:
                     FullColorGrayStand(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                    case 3:
                     FullColorGrayStand(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                    case 4:
                     FullColorGrayStand(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                    case 5:
                     FullColorGrayStand(iText,ft,iBackgroundType,crBackground,imgBackground,iFontColType,cFontCol);
                     break;

                }
            
            }
           
        }


        /// <summary>
        /// Measures where a string's outline lands when it is laid out centered on the point (0,0)
        /// with the given format flags. The result is the outline's bounding box from
        /// GraphicsPath.GetBounds, with each float cut toward zero by the int casts. Because of the
        /// centered alignment, X and Y are typically negative, about minus half the width and
        /// height. DrawTextBounds uses this X and Y to move the text to a chosen spot.
        /// </summary>
        private static Rectangle GetTextBounds(Font font, string text, StringFormatFlags stringFmtFlag)
        {
            //本来想用更好的方法：(在Bitmap上输出 Text是不器用平滑， 
            //在画布上临时画字 算出字的长宽 不行），总被锯齿坑死了 只好走先画后切的方式
            //转换为path的方式 字出来是圆角的  有没有平直的方法 圆角会影响画布 字就模糊了 

            Bitmap b = new Bitmap(192, 32); //画布用来计算字符串大小
            // The scratch bitmap only supplies a Graphics. The path bounds below do not depend on
            // its size, and whatever is drawn on it is thrown away with it.
            Graphics g = Graphics.FromImage(b);
            g.Clear(Color.Azure);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            PointF bPoint = new PointF(0, 0);

            // A single range covering the whole string; an empty string gives a zero-length range.
            CharacterRange[] characterRanges = {new CharacterRange(0, text.Length)};

            //设置文字格式
            StringFormat stringFormat = new StringFormat();
            // Centered alignment on both axes makes AddString center the text on its origin point
            // instead of starting there. That is why the returned X and Y lie left of and above
            // the origin.
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.FormatFlags = stringFmtFlag;
            stringFormat.SetMeasurableCharacterRanges(characterRanges); //计算字符串每个字符所占的范围
           
            SizeF layoutSize = new SizeF(5000, 5000);
            g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, layoutSize.Width, layoutSize.Height), stringFormat);

            ////////注意////////
            //如果使用GraphicsPath.getBound().width和getBound().Height，画出来的字会不正确
            //因为GraphicsPath.getBound().width是字符串的精确宽度，并不是图片需要的字符串区域宽度
            //比如"。"。GraphicsPath.getBound返回的精确宽度是8，但设置为文字临时画布区域宽度后，画出的文字并不是8像素宽的"。"
            //GraphicsPath.getBound().height同理。所以一定要用MeasureCharacterRanges得到
            //怎么得到： 水平宽度=字符所在的范围右侧-字符所在范围左侧+1
            //          垂直高度=该行的下边线位置-该行上边线位置
            //          水平宽度调整为目标图片的长度，垂直高度不变，去除前后的空白区域，图片的质量还是不错的

            GraphicsPath gPath = new GraphicsPath();
            // The outline is built exactly as in DrawTextBounds, with the same family, style, em
            // size and format. The measured box therefore matches the drawn outline apart from the
            // shift of the origin.
            gPath.AddString(text,
                        font.FontFamily,
                        (int) font.Style,
                        font.Size, Point.Round(bPoint), stringFormat);
            // Bounds of the outline itself, in the same coordinates as the origin point.
            RectangleF textRect = gPath.GetBounds();
            g.DrawRectangle(Pens.DarkBlue, textRect.X, textRect.Y, textRect.Width, textRect.Height);
            gPath.Dispose();
            stringFormat.Dispose();
            g.Dispose();
            b.Dispose();
            // The casts truncate toward zero: a box at X = -40.6 with width 81.3 becomes X = -40,
            // width 81.
            Rectangle retRect=new Rectangle((int) textRect.X, (int) textRect.Y, (int) textRect.Width,
                                           (int) textRect.Height);
            return retRect;
        }


        //位图或者Grechs都可作为Draw的平台，只要源设置为该平台上字符串的绘画范围， 替换方向相同就可
        //找了半天一直设置GraphicsPath的方式 没有找到设置所有文字的语言

        private void DrawTextBounds(Graphics g, Font font, string text, Color crText,
                                    int iXoffset,
                                    int iYoffset,
                                    int iXoffset1,
                                    int iYoffset1,
                                    StringFormatFlags stringFmtFlag)
        {
            //替换文字在临时矩形区域上的位置， 得到目标位图上要画文字的位置

            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // The origin is chosen so the box measured by GetTextBounds moves its top-left from
            // (iXoffset, iYoffset) to one pixel right of (iXoffset1, iYoffset1). For example,
            // iXoffset = -40, iYoffset = -12, iXoffset1 = 40 and iYoffset1 = 10 give origin (81,
            // 22). A left edge at -40 then lands at 41, and a top at -12 lands at 10. This only
            // holds when font, text and flags match the GetTextBounds call.
            PointF bPoint = new PointF(iXoffset1 - iXoffset + 1, iYoffset1 - iYoffset);
            CharacterRange[] characterRanges = {new CharacterRange(0, text.Length)};


            // Same format as GetTextBounds; changing alignment or flags in only one of the two
            // methods would misplace the text.
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.FormatFlags = stringFmtFlag;
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.SetMeasurableCharacterRanges(characterRanges);

            SizeF layoutSize = new SizeF(5000, 5000);
            g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, layoutSize.Width, layoutSize.Height), stringFormat);
            GraphicsPath gPath = new GraphicsPath();
            gPath.AddString(text,
                             font.FontFamily,
                             (int) font.Style,
                             font.Size, Point.Round(bPoint), stringFormat);
            RectangleF textRect = gPath.GetBounds();
            g.SmoothingMode = SmoothingMode.HighQuality;
            // Filling the outline path keeps the drawn glyphs the same shape as the measured path;
            // the brush is disposed right after the fill.
            using (SolidBrush brush = new SolidBrush(crText))
                g.FillPath(brush, gPath);
            gPath.Dispose();
            stringFormat.Dispose();
            // Smoothing is reset to Default, not to the caller's earlier setting. g belongs to the
            // caller and is not disposed here.
            g.SmoothingMode = SmoothingMode.Default;
        }
      

        /// <summary>
        /// Used whenever the font color type is not 1; it returns white whatever background color
        /// is passed in.
        /// </summary>
        private Color GetColorFromPosition(Color cr)
        {
            return Color.White;
        }

        /// <summary>
        /// 制作百叶窗方式的动画 -横卷轴
        /// </summary>
        /// <param name="text">签章印文</param>
        /// <param name="font">字体含字号、颜色、字体</param>
        public void FullColorGrayHorl(string text,
                               Font font,
                               int iBackgroundType,
                               Color crBackground,
                               Image imgBackground, int iFontColType, Color cFontCol)
        {
           //滚动效果 数字越高越慢 和TIMER中INTERVAL对应
            int interval = 67;
            #region 滚动速度与间隔时间换算关系
            //换算关系
            int iSpeedValue = 1;

            // Levels 0 to 17 keep speed value 1 (step 2) and shorten the interval by 3 per level:
            // level 0 gives 67, level 10 gives 37 and level 17 gives 16. Levels 18 and 19 use step
            // 3 or 4 with interval 1. Any other level returns before bmp is touched, so no frames
            // are sent.
            if (imovSpeed >= 0 && imovSpeed < 18)
            {
                iSpeedValue = 1;

                interval = 67 - imovSpeed * 3;

            }
            else if (imovSpeed == 18 || imovSpeed == 19)
            {
                // Level 18 gives speed value 2 and level 19 gives 3.
                iSpeedValue = imovSpeed - 16;

                interval = 1;

            }
            else if (imovSpeed < 0 || imovSpeed > 19)  //当异常的时候 返回
            {
                return;
            }


            #endregion
            // FitBlackBox allows glyph parts to overhang the layout box, so the measured outline
            // includes them.
            Rectangle retBounds = GetTextBounds(font, text, StringFormatFlags.FitBlackBox);

            // The previous still is released before being replaced; anyone still holding it loses
            // it here.
            if (bmp != null) {
                bmp.Dispose();
            }
            // If the text fits the frame width, the still is frame-sized and the text is centered
            // in it. Otherwise the still takes the text's own size, and the animation runs at that
            // size instead of the frame size. Only width is compared here, so text that is too
            // tall but fits the width keeps the frame height.
            if (retBounds.Width <= iTiffWidth) { 
                 bmp = new Bitmap(iTiffWidth, iTiffHeight);
            }
            else {
                
                   
                 bmp = new Bitmap(retBounds.Width, retBounds.Height);

                
            }
            using (Graphics btg = Graphics.FromImage(bmp))
            {
                btg.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                btg.SmoothingMode = SmoothingMode.AntiAlias;
                int toffsetX = 0;
                int toffsetY = 0;
                if (retBounds.Width <= iTiffWidth)
                {
                    // Frame 200x50 with text 120x30 gives offsets (40, 10). Text taller than the
                    // frame gives a negative Y offset, and its top and bottom are clipped.
                    toffsetX = (iTiffWidth - retBounds.Width) / 2;
                    toffsetY = (iTiffHeight - retBounds.Height) / 2;
                }
                Color ftcol; //19修改 增加字体颜色设置接口
                // Type 1 uses the caller's color; any other value uses the automatic color from
                // GetColorFromPosition.
                if (iFontColType == 1)
                {
                    ftcol = cFontCol;
                }
                else //自动匹配颜色
                {
                    ftcol = GetColorFromPosition(crBackground);
                }
          
              
                // Background types 0 and 1 both clear to crBackground. Type 2 stretches
                // imgBackground over the whole still, or falls back to crBackground when it is
                // null. Any other type leaves the still as newly created.
                if (iBackgroundType == 0)
                {
                    btg.Clear(crBackground);
                }

                else
                {
                    if (iBackgroundType == 1) //背景类型为1的时候 设定透明运作  到替代图章的时候在用移位代替颜色
                    {
                        btg.Clear(crBackground);
                    }
                    else if (iBackgroundType == 2) //背景类型为 2 的时候 就 是指定图档
                    {
                        if (imgBackground != null)
                        {
                            btg.DrawImage(imgBackground, 0,0, bmp.Width, bmp.Height);
                        }
                        else
                        {
                            btg.Clear(crBackground);
                        }
                    }
                }

                // The text goes on last, over the background, at the offsets computed above.
                DrawTextBounds(btg, font, text, ftcol, retBounds.X, retBounds.Y, toffsetX,
                               toffsetY, StringFormatFlags.FitBlackBox);


                #region 动画部分

                // The frame bitmap that is revealed step by step and passed to SendImage; it
                // starts blank and receives copies taken from bmp.
                Bitmap bitmap = new Bitmap(bmp.Width, bmp.Height);

                // Narrow frames are cut into 2 strips, all others into 10.
                if (bitmap.Width < 24)
                {
                    N = 2;
                }
                else
                {
                    N = 10;
                }

                // K is the length the reveal must cover. For directions 0 and 1 it is the strip
                // spacing, width/N (200/10 = 20). It is the full width for 2 and 3 and the full
                // height for 4 and 5, and any other direction keeps the width.
                int K = bitmap.Width;//待分割条幅的长度
                switch (iBlindsDirection)
                {
                    case 0:
                        K = bitmap.Width/N;
                        break;
                    case 1:
                        K = bitmap.Width/N;
                        break;
                    case 2:
                        K = bitmap.Width;
                        break;
                    case 3:
                        K = bitmap.Width;
                        break;
                    case 4:
                        K = bitmap.Height;
                        break;
                    case 5:
                        K = bitmap.Height;
                        break;
                }

                // The step per pass is the speed value plus 1, so 2, 3 or 4 pixels.
                int j = iSpeedValue+1;

                //进行动画的操作
                Graphics top = Graphics.FromImage(bitmap);
                top.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                top.SmoothingMode = SmoothingMode.AntiAlias;

                // Both are reset so a new run starts at position 0 and not final, whatever the
                // previous run left.
                TextSignPosition = 0;
                ProFinalFlag = false;

                //滚动块
             
                //如果要做其他方式的动画方式，可在这里进行修改

                while (TextSignPosition <= K + 20)
                {
                    // Passes run at positions 0, j, 2j and so on while the position is at most K +
                    // 20. Positions above K draw nothing new, so the last passes resend the
                    // finished frame as a hold. For example, K = 20 and j = 2 give positions 0 to
                    // 40: 21 passes, of which 11 draw.
                    switch (iBlindsDirection) //滚动条方向
                    {
                        case 0:
                            // Strips i = 0 to N make N+1 strips, so the last one starts at N*K and
                            // covers columns left over when the width is not a multiple of N. Each
                            // pass copies a j-pixel-wide column at i*K + position from bmp to the
                            // same place in the frame, widening every strip by j. SendImage fires
                            // once per strip, so one pass yields N+1 events.
                            for (int i = 0; i <= N; i++)
                            {
                                if (TextSignPosition <= K)
                                {
                                    top.DrawImage(bmp,
                                                   new Rectangle(i*K + TextSignPosition, 0, j, bitmap.Height),
                                                   new Rectangle(i*K + TextSignPosition, 0, j, bitmap.Height),
                                                   GraphicsUnit.Pixel);
                                }
                                // The loop ends after the pass in which position + j first exceeds
                                // K + 20, so this flag turns true exactly on the last pass. In the
                                // striped cases, all N+1 events of that pass carry it.
                                if (TextSignPosition + j > K + 20)
                                {
                                    ProFinalFlag = true;
                                }
                                // The same frame object is sent every time and keeps being drawn
                                // on afterwards, so a handler that keeps a frame must copy it.
                                SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            }
                            break;
                        // Same strip scheme along rows: j-pixel-tall bands at y = i*K + position,
                        // with K the width-based spacing set above.
                        case 1:
                            for (int i = 0; i <= N; i++)
                            {
                                if (TextSignPosition <= K)
                                {
                                    top.DrawImage(bmp,
                                                   new Rectangle(0, i*K + TextSignPosition, bitmap.Width, j),
                                                   new Rectangle(0, i*K + TextSignPosition, bitmap.Width, j),
                                                   GraphicsUnit.Pixel);
                                }
                                if (TextSignPosition + j > K + 20)
                                {
                                    ProFinalFlag = true;
                                }
                                SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            }
                            break;
                        // Draws two scaled copies of the whole still. One is squeezed into a band
                        // of width equal to the position at the right edge, and the other fills
                        // the remaining width on the left. As the position grows to K, the full
                        // width, the right copy widens to full size and the left one shrinks to
                        // nothing.
                        case 2: 
                            if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                               new Rectangle(bitmap.Width - TextSignPosition, 0, TextSignPosition,
                                                             bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, bitmap.Width - TextSignPosition, bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            }

                            if (TextSignPosition + j > K + 20)
                            {
                              
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            break;
                        // Mirror of direction 2: the growing copy sits at the left edge and the
                        // shrinking one fills the rest.
                        case 3:
                                    
                            if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, TextSignPosition,bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(TextSignPosition, 0, bitmap.Width - TextSignPosition, bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            }
                            else
                            {
                                // Once the position passes K, the drawing Graphics is replaced by
                                // one on bmp. Nothing is drawn through it afterwards, because
                                // every later pass also has a position above K, and it is disposed
                                // after the loop.
                                top.Dispose();
                                top = Graphics.FromImage(bmp);
                            }

                            if (TextSignPosition + j > K + 20)
                            {
                               
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                           break;
                        // The same squeeze done vertically: the growing copy sits at the bottom
                        // with height equal to the position, and the shrinking copy fills the
                        // space above. K is the height here.
                        case 4:
                        if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                               new Rectangle(0, bitmap.Height-TextSignPosition, bitmap.Width, TextSignPosition),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height - TextSignPosition),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            }
                            else
                            {
                                top.Dispose();
                                top = Graphics.FromImage(bmp);
                            }

                            if (TextSignPosition + j > K + 20)
                            {
                               
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                           break;
                        // Covers direction 5 and any unlisted value: the growing copy is a band at
                        // the top with height equal to the position, and the shrinking one lies
                        // below. For an unlisted direction K is still the width, so the run length
                        // follows the width while the bands move vertically.
                        default :  //默认方向的效果
                            if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, bitmap.Width, TextSignPosition),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(0, TextSignPosition, bitmap.Width,
                                                             bitmap.Height - TextSignPosition),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            }
                            else
                            {
                                top.Dispose();
                                top = Graphics.FromImage(bmp);
                            }

                            if (TextSignPosition + j > K + 20)
                            {
                                
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            break;
                    }
                    // Advancing after the switch means the final-flag test inside each case sees
                    // the position of the current pass.
                    TextSignPosition = TextSignPosition + j;
                }
                // Disposes whichever Graphics is current: the one on the frame bitmap, or the one
                // on bmp that directions 3, 4 and the default case switch to. bmp itself stays as
                // the result.
                top.Dispose();
             
                #endregion

            }
        }

        /// <summary>
        /// 制作百叶窗方式的动画 -竖卷轴
        /// </summary>
        /// <param name="text">签章印文</param>
        /// <param name="font">字体含字号、颜色、字体</param>
        public void FullColorGrayStand(string text,
                               Font font,
                               int iBackgroundType,
                               Color crBackground,
                               Image imgBackground, int iFontColType, Color cFontCol)
        {
           //滚动效果 数字越高越慢 和TIMER中INTERVAL对应
            int interval = 67;
            #region 滚动速度与间隔时间换算关系
            //换算关系
            int iSpeedValue = 1;

            // Same speed table as the horizontal method: step 2 with interval 67 minus 3 per level
            // for levels 0 to 17, step 3 or 4 with interval 1 for 18 and 19, and no output for
            // anything else.
            if (imovSpeed >= 0 && imovSpeed < 18)
            {
                iSpeedValue = 1;

                interval = 67 - imovSpeed * 3;

            }
            else if (imovSpeed == 18 || imovSpeed == 19)
            {
                iSpeedValue = imovSpeed - 16;

                interval = 1;

            }
            else if (imovSpeed < 0 || imovSpeed > 19)  //当异常的时候 返回
            {
                return;
            }


            #endregion
            // DirectionVertical lays the string out top to bottom, so the measured box is tall and
            // narrow and matches the vertical draw below.
            Rectangle retBounds = GetTextBounds(font, text, StringFormatFlags.DirectionVertical);

            if (bmp != null)
            {
                bmp.Dispose();
            }
            // Mirrors the horizontal method on the other axis. Only height is compared: text that
            // fits gets a frame-sized still and is centered, while taller text gets a still of its
            // own size with no offset.
            if (retBounds.Height <= iTiffHeight)
            {
                bmp = new Bitmap(iTiffWidth, iTiffHeight);
            }
            else
            {
                bmp = new Bitmap(retBounds.Width, retBounds.Height);
            }



            using (Graphics btg = Graphics.FromImage(bmp))
            {
                btg.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                btg.SmoothingMode = SmoothingMode.AntiAlias;
                int toffsetX = 0;
                int toffsetY = 0;
                // When the height fits but the text is wider than the frame, the X offset goes
                // negative and the sides are clipped.
                if (retBounds.Height <= iTiffHeight)
                {
                    toffsetX = (iTiffWidth - retBounds.Width) / 2;
                    toffsetY = (iTiffHeight - retBounds.Height) / 2;
                }
                Color ftcol; //19修改 增加字体颜色设置接口
                if (iFontColType == 1)
                {
                    ftcol = cFontCol;
                }
                else //自动匹配颜色
                {
                    ftcol = GetColorFromPosition(crBackground);
                }


                
                if (iBackgroundType == 0)
                {
                    btg.Clear(crBackground);
                }
                else
                {
                    if (iBackgroundType == 1) //背景类型为1的时候 设定透明运作  到替代图章的时候在用移位代替颜色
                    {
                        btg.Clear(crBackground);
                    }
                    else if (iBackgroundType == 2) //背景类型为 2 的时候 就 是指定图档
                    {
                        if (imgBackground != null)
                        {
                            btg.DrawImage(imgBackground, 0, 0, bmp.Width, bmp.Height);
                        }
                        else
                        {
                            btg.Clear(crBackground);
                        }
                    }
                }

                DrawTextBounds(btg, font, text, ftcol, retBounds.X, retBounds.Y, toffsetX,
                               toffsetY, StringFormatFlags.DirectionVertical);


                #region 动画部分

                Bitmap bitmap = new Bitmap(bmp.Width, bmp.Height);

                // The strip-count fallback here tests height, matching the vertical layout.
                if (bmp.Height < 24)
                {
                    N = 2;
                }
                else
                {
                    N = 10;
                }

                // K is the height/N spacing for directions 0 and 1, the height for 2 and 3, and
                // the width for 4 and 5. It stays the height for any other value. For example, a
                // height of 300 gives N = 10 and K = 30.
                int K = bitmap.Height; //待分割条幅的高度
                switch (iBlindsDirection)
                {
                    case 0:
                        K = bitmap.Height / N;
                        break;
                    case 1:
                        K = bitmap.Height / N;
                        break;
                    case 2:
                        K = bitmap.Height;
                        break;
                    case 3:
                        K = bitmap.Height;
                        break;
                    case 4:
                        K = bitmap.Width;
                        break;
                    case 5:
                        K = bitmap.Width;
                        break;
                }

                int j = iSpeedValue + 1;

                //进行动画的操作
                Graphics top = Graphics.FromImage(bitmap);
                top.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                top.SmoothingMode = SmoothingMode.AntiAlias;

                TextSignPosition = 0;
                ProFinalFlag = false;


                // Same pass structure as the horizontal method: positions 0, j, 2j up to K + 20,
                // drawing only while the position is at most K, with ProFinalFlag set on the last
                // pass.
                while (TextSignPosition <= K + 20)
                { 
                    switch (iBlindsDirection) //滚动条方向
                    {
                        // Directions 0 and 1 swap axes compared with the horizontal method: here
                        // direction 0 copies j-pixel-tall rows at i*K + position across N+1
                        // strips.
                        case 0:
                            for (int i = 0; i <= N; i++)
                            {
                                if (TextSignPosition <= K)
                                {
                                    top.DrawImage(bmp,
                                                   new Rectangle(0, i*K + TextSignPosition, bitmap.Width, j),
                                                   new Rectangle(0, i*K + TextSignPosition, bitmap.Width, j),
                                                   GraphicsUnit.Pixel);
                                }
                                if (TextSignPosition + j > K + 20)
                                {
                                    ProFinalFlag = true;
                                }
                                SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            }
                            break;
                        // Direction 1 copies j-pixel-wide columns at x = i*K + position, with K
                        // the height-based spacing set above.
                        case 1:
                            for (int i = 0; i <= N; i++)
                            {
                                if (TextSignPosition <= K)
                                {
                                    top.DrawImage(bmp,
                                                   new Rectangle(i*K + TextSignPosition, 0, j, bitmap.Height),
                                                   new Rectangle(i*K + TextSignPosition, 0, j, bitmap.Height),
                                                   GraphicsUnit.Pixel);
                                }
                                if (TextSignPosition + j > K + 20)
                                {
                                    ProFinalFlag = true;
                                }
                                SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            }
                            break;
                        // A squeeze over the height: the growing copy sits at the bottom and the
                        // shrinking one above it.
                        case 2:
                            if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                                   new Rectangle(0, bitmap.Height-TextSignPosition, bitmap.Width, TextSignPosition),
                                                   new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                                   GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, bitmap.Width,bitmap.Height-TextSignPosition),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            }
                            if (TextSignPosition + j > K + 20)
                            {
                                
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            break;
                        // The growing copy sits at the top and the shrinking one below it.
                        case 3:
                            if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, bitmap.Width, TextSignPosition),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(0, TextSignPosition, bitmap.Width, bitmap.Height-TextSignPosition),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            }
                            if (TextSignPosition + j > K + 20)
                            {
                                
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            break;
                        // The growing copy sits at the left with width equal to the position; K is
                        // the width for this direction.
                        case 4:
                            if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, TextSignPosition, bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(TextSignPosition, 0, bitmap.Width-TextSignPosition, bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            
                                
                            }
                            if (TextSignPosition + j > K + 20)
                            {
                                
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);
                            break;
                        // Covers direction 5 and any other value: the growing copy sits at the
                        // right edge. No case in this method switches the drawing Graphics to bmp,
                        // so top stays on the frame bitmap until it is disposed.
                        default:
                            if (TextSignPosition <= K)
                            {
                                top.DrawImage(bmp,
                                               new Rectangle(bitmap.Width - TextSignPosition, 0, TextSignPosition,
                                                             bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);

                                top.DrawImage(bmp,
                                               new Rectangle(0, 0, bitmap.Width - TextSignPosition, bitmap.Height),
                                               new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                               GraphicsUnit.Pixel);
                            }

                            if (TextSignPosition + j > K + 20)
                            {
                                
                                ProFinalFlag = true;
                            }
                            SendImage(bitmap, TextSignPosition, ProFinalFlag, interval);

                            break;
                    }
                    TextSignPosition = TextSignPosition + j;
                }
                // Releases the frame Graphics; bmp remains as the finished still.
                top.Dispose();
             
                #endregion

            }
        }
    }
}
