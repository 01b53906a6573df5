/*
 * Renders a text string in red onto a bitmap sized to a requested panel, choosing a layout by the
 * panel's orientation. The entry method stores the panel size and speed in fields. For gray type 0
 * it then calls the horizontal method when width is at least height, and the vertical one
 * otherwise. Both drawing methods measure the text on a throwaway bitmap, replace the public bmp
 * field with a panel-sized image and clear it to the background colour. The vertical method also
 * redraws the image onto itself and sets ProFinalFlag after its last pass.
 */
using System;


using System.Drawing;
using System.Drawing.Imaging;

namespace StuntDll
{
    public class TurnStunt
    {
        public event SendImageDelegate SendImage;
        public delegate void SendImageDelegate(Bitmap Bitbmp, int TextSignPosition, Boolean ProFinalFlag, int iFramesPrecent);

        private int TextSignPosition;
        /// <summary>
        /// Set to the panel width by both drawing methods before they draw.
        /// </summary>
        private int XTripFlag;
        /// <summary>
        /// Starts false and is set true only on the vertical method's final loop pass; nothing in
        /// the class sets it back.
        /// </summary>
        private Boolean ProFinalFlag = false;

        private int iTiffWidth;
        private int iTiffHeight;

        /// <summary>
        /// Holds the latest rendered image; each drawing method disposes the previous one first, so
        /// a reference kept from an earlier render points at a disposed bitmap.
        /// </summary>
        public Bitmap bmp;
        private int imovSpeed;

        /// <summary>
        /// Both drawing methods read the size fields set here, so calling them directly first
        /// leaves width and height at zero and the panel-sized bitmap cannot be created.
        /// </summary>
        public void renderTxtAnimationToTiffFileStuntTurn(string iText, int iGrayType, int itiffWidth,
                                          int itiffHeight, int iBackgroundType, Color crBackground,
                                          Image imgBackground, Font ft, int iFontColType, Color cFontCol, int iMovSpeed)
        {

            imovSpeed = iMovSpeed;
            iTiffWidth = itiffWidth;
            iTiffHeight = itiffHeight;

            // The two checks are exclusive, so one layout at most runs; a square 300 by 300 panel
            // takes this horizontal path.
            if (iTiffWidth >= iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0:

                        TurnSpecialTextFullColorGrayHorl(iText, ft, iBackgroundType, crBackground, imgBackground);
                        break;
                    case 1:

                        break;
                    case 2:

                        break;
                    case 3:

                        break;
                    default:

                        break;
                }
            }
            if (iTiffWidth < iTiffHeight)
            {
                switch (iGrayType)
                {
                    case 0:

                        TurnSpecialTextFullColorGrayStand(iText, ft, iBackgroundType, crBackground, imgBackground);
                        break;
                    case 1:

                        break;
                    case 2:

                        break;
                    case 3:

                        break;

                    default:

                        break;
                }
            }
        }


        public void TurnSpecialTextFullColorGrayHorl(string text,
                Font font, int iBackgroundType, Color crBackground, Image imgBackground)
        {
            // first, create a dummy bitmap just to get a graphics object

            if (bmp != null)
                bmp.Dispose();
            bmp = new Bitmap(5, 5);
            Graphics g = Graphics.FromImage(bmp);
            // The 5 by 5 bitmap only supplies a Graphics to measure with; rounding gives whole
            // pixels for the centring sums below.
            Size stringSize = Size.Round(g.MeasureString(text, font));
            g.Dispose();

            Bitmap dummy = bmp;
            // This constructor scales the tiny bitmap up to panel size; its pixels don't matter
            // because Clear overwrites them all.
            this.bmp = new Bitmap(bmp, new Size(iTiffWidth, iTiffHeight));
            dummy.Dispose();

            XTripFlag = iTiffWidth;

            using (Graphics graphics = Graphics.FromImage(this.bmp))
            {
                graphics.Clear(crBackground);
                SolidBrush redBrush = new SolidBrush(Color.Red);
                // Start and end are both Width / 2, so the body runs exactly once.
                for (int i = this.bmp.Width / 2; i <= this.bmp.Width / 2; i++)
                {

                    graphics.ResetTransform();
                    // Flipping the Y axis mirrors the text upside down; the flipped axis is moved
                    // down by the bitmap height, so a Y passed to DrawString lands at height - Y
                    // and the centred text stays inside the bitmap.
                    graphics.TranslateTransform(0, this.bmp.Height);
                    graphics.ScaleTransform(1, -1);
                    // Integer centring: a 400 pixel wide panel with a 100 pixel wide string puts X
                    // at 150.
                    graphics.DrawString(text, font, redBrush, new PointF((iTiffWidth - stringSize.Width) / 2,
                                                                         (iTiffHeight - stringSize.Height) / 2));
                    graphics.ResetTransform();
                }
                redBrush.Dispose();
            }

        }


        //TurnSpecialTextFullColorGrayStand
        public void TurnSpecialTextFullColorGrayStand(string text,
                Font font, int iBackgroundType, Color crBackground, Image imgBackground)
        {
            // first, create a dummy bitmap just to get a graphics object

            if (bmp != null)
                bmp.Dispose();
            bmp = new Bitmap(5, 5);
            Graphics g = Graphics.FromImage(bmp);
            SizeF stringSize = g.MeasureString(text, font);
            g.Dispose();

            // The field receives the panel-sized image, as in the horizontal layout.
            Bitmap dummy = bmp;
            bmp = new Bitmap(bmp, new Size(iTiffWidth, iTiffHeight));
            dummy.Dispose();

            XTripFlag = iTiffWidth;

            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                graphics.Clear(crBackground);
                SolidBrush redBrush = new SolidBrush(Color.Red);

                graphics.DrawString(text, font, redBrush, new PointF(20, 20));
                // The range depends on width, not height; a 200 wide panel gives i from -100 to
                // 100, 201 passes.
                for (int i = -bmp.Width / 2; i <= bmp.Width / 2; i++)
                {
                    // For positive i the band is 2*i tall and centred on the vertical midpoint; at
                    // i = 50 on a 300 tall panel it covers rows 100 to 199, and at i = 0 it has no
                    // height.
                    Rectangle destRect = new Rectangle(0, bmp.Height / 2 - i, bmp.Width, 2 * i);
                    Rectangle srcRect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                    // Source and destination are the same bitmap, so each pass stretches the
                    // result of all earlier passes.
                    graphics.DrawImage(bmp, destRect, srcRect, GraphicsUnit.Pixel);
                    if (i == bmp.Width / 2)
                    {
                        ProFinalFlag = true;
                    }
                }
                redBrush.Dispose();
            }
        }
    }
}
