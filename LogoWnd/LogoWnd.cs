/*
 * Shows an LED sign preview. A picture or animation frame is first shrunk to the sign's pixel
 * matrix. Each pixel is then forced to the chosen colour and grey mode. The result is drawn either
 * one screen pixel per LED, or as enlarged LED cells between black grid lines. setLedSignPixelSize
 * and setZoom fix the control's size, recreate the off-screen buffer m_MemoryBitmap and re-render
 * the current source into it, while RenderLogoImage and the animation player supply new sources.
 * RendImageToMemoryBmp does all drawing under a lock on the buffer, the Paint handler only copies
 * that buffer to the screen, and ComplierLogoWnd writes the LED-sized intermediate image as a
 * TIFF.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using LedSignActiveX;

namespace LogoWnd
{
    public class LogoWnd : UserControl, ICSSExplorerInterface
    {
        //**********************************define enum ****************
        private enum enum_LedSignColorType
        {
            /// <summary>
            /// These numbers are what ChangeColorType stores: RendImageToMemoryBmp keeps all three
            /// channels for 0, drops blue for 1 and keeps only red for 2; any other value falls to
            /// the default branch and keeps all channels.
            /// </summary>
            ENUM_FULL_COLOR = 0,
            ENUM_DOUBLE_COLOR,
            ENUM_SINGLE_COLOR
        };
        private enum enum_LedSignGrayType
        {
            /// <summary>
            /// ChangeGrayType value 1 makes every channel snap to 0 or 255 at render time; any
            /// other value keeps the source levels.
            /// </summary>
            ENUM_GRAY = 0,
            ENUM_NO_GRAY
        };

        //**************************** 定义一些宏******************************
        public uint MACRO_MAX_ZOOM_MULTIPLE = 6;
        /// <summary>
        /// These defaults do not last: the constructor resets both to 0, so nothing is drawn until
        /// setLedSignPixelSize gets a real matrix size.
        /// </summary>
        public int m_uiLedSignPixelWidth = 32;
        public int m_uiLedSignPixelHeight = 192;
        //***********************************************************************
        private System.ComponentModel.IContainer components;

        IntPtr m_AdapterDllPtr = new IntPtr();       // 接口库指针

        private int m_iMultiple = 1;                                 //放大倍数 1--LED屏的实际大小； 2--放大两倍 以此类推
        /// <summary>
        /// Set to 1 while setZoom resizes and rebuilds the buffer, and set back to 0 only when
        /// setZoom gets past its size check.
        /// </summary>
        public int iZoomingFlag;                                     // 放大与缩小标记
        private int m_complierFlag;

        /// <summary>
        /// The source image scaled to the LED matrix, one bitmap pixel per LED, before the
        /// threshold or colour masks; it is rebuilt on each render of a non-null image and is what
        /// ComplierLogoWnd saves.
        /// </summary>
        public Bitmap m_RendSrcBitmap;                      //渲染源的缓冲区
        /// <summary>
        /// Sized to the control by setZoom; this object is also the lock shared by setZoom,
        /// RendImageToMemoryBmp and the Paint handler.
        /// </summary>
        private Bitmap m_MemoryBitmap;                      //渲染的截图缓冲区

        public string m_strTiffPathName = "";                       //tiff文件的路径名字

        /// <summary>
        /// The last image passed to RendImageToMemoryBmp; this class owns it, disposing it when a
        /// different image replaces it or the control is disposed, which also releases a file
        /// opened by Image.FromFile.
        /// </summary>
        private Image m_curRenderSrcImage;                    //当前渲染源

        /// <summary>
        /// Both default to 0, which means full colour with grey levels kept.
        /// </summary>
        private int m_LedSignColorType;                //全彩 双色 单色
        private int m_LedSignGrayType;                 //灰度

        private int m_iSignColorGrayType;                       //显示类型。默认是单色
        public int m_iPreviewAllStopFlag;                      //是否停止全部预览的标记

        private RenderAnimate m_RenderAnimate;                 //动画播放器
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_RenderAnimate != null)
            {
                m_RenderAnimate.Dispose();
            }
            if (disposing && m_curRenderSrcImage != null)
            {
                m_curRenderSrcImage.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LogoWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LogoWnd";
            this.Size = new System.Drawing.Size(83, 30);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.LogoWnd_Paint);
            this.ResumeLayout(false);

        }

        //*****************************************************************************************************
        public LogoWnd()
        {
            InitializeComponent();
            // With a 0x0 matrix, setZoom sets the control to zero size and returns before creating
            // a buffer, so m_MemoryBitmap stays null until a real size is given.
            setLedSignPixelSize(0, 0);
            // ResizeRedraw repaints the whole control on resize, and the three styles make Windows
            // Forms paint through an off-screen buffer so the preview does not flicker.
            this.ResizeRedraw = true;
            BackgroundImageLayout = ImageLayout.Stretch;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

        }

        /// <summary>
        /// Resizes the control to fit the matrix at magnification n and rebuilds the buffer. For
        /// n&gt;1 each LED takes an n-1 pixel cell plus a one-pixel grid line, and one more line
        /// closes the right and bottom edges, giving LED size*n+1; e.g. a 32x192 matrix at n=3
        /// gives 32*2+33 = 97 by 192*2+193 = 577.
        /// </summary>
        public void setZoom(int iMultiple)
        {
            // Only negative values are rejected. 0 and values above MACRO_MAX_ZOOM_MULTIPLE leave
            // the size unchanged but are still stored in m_iMultiple, and renders at those values
            // draw no grid.
            if (iMultiple < 0)
            {
                System.Windows.Forms.MessageBox.Show("Error:iMultiple param Value must be more than 0 or less than 4");
                return;
            }

            iZoomingFlag = 1;
            // 根据高度和宽度来设定改控件的大小
            if (iMultiple > 1 && iMultiple <= MACRO_MAX_ZOOM_MULTIPLE)
            {
                Width = m_uiLedSignPixelWidth * (iMultiple - 1) + (m_uiLedSignPixelWidth + 1);
                Height = m_uiLedSignPixelHeight * (iMultiple - 1) + (m_uiLedSignPixelHeight + 1);
            }
            else if (iMultiple == 1)
            {
                Width = m_uiLedSignPixelWidth;
                Height = m_uiLedSignPixelHeight;
            }

            m_iMultiple = iMultiple;

            if (Width <= 0 || Height <= 0) return;

            // The old buffer is disposed inside its own lock, so a paint already holding it
            // finishes first. The current source is passed back in and is not disposed, because
            // RendImageToMemoryBmp only disposes a source that differs from the one it is given.
            if (m_MemoryBitmap != null)
            {
                lock (m_MemoryBitmap)
                {
                    m_MemoryBitmap.Dispose();
                    m_MemoryBitmap = new System.Drawing.Bitmap(Width, Height);

                    if (m_curRenderSrcImage != null)
                        RendImageToMemoryBmp(m_curRenderSrcImage);
                    else
                        RendImageToMemoryBmp(null);
                }
            }
            else
            {
                // There is no earlier buffer, so no source has been drawn yet and the new buffer
                // starts as the grey placeholder.
                m_MemoryBitmap = new System.Drawing.Bitmap(Width, Height);
                RendImageToMemoryBmp(null);
            }

            iZoomingFlag = 0;
        }

        public void setLedSignPixelSize(int iWidth, int iHeight)
        {
            //根据led屏幕的实际点阵大小设定 控件的宽度与高度
            //如果这一块的数据改变 也必须快控件的大小一起修改
            m_uiLedSignPixelWidth = iWidth;
            m_uiLedSignPixelHeight = iHeight;

            // Re-applies the current zoom so the control size and buffer follow the new matrix.
            setZoom(m_iMultiple);
        }

        public void setAdapterDllPtr(IntPtr i_AdapterDllPtr)
        {
            m_AdapterDllPtr = i_AdapterDllPtr;
        }

        /// <summary>
        /// Plays a .gif, .tiff or .xrs animation in the preview on RenderAnimate's timer, so the
        /// window stays live. A new file releases the player of the previous one.
        /// </summary>
        public void PlayAnimate(string strAnimateFilePathName)
        {
            if (m_RenderAnimate != null)
            {
                m_RenderAnimate.Dispose();
            }
            m_RenderAnimate = new RenderAnimate(strAnimateFilePathName, 1);
            // The frame is copied on the player's timer thread, as the player moves the shared image
            // on to its next frame. Once the control has a window, the copy is rendered on the
            // control's own thread, since Windows Forms may not be touched from a second thread.
            m_RenderAnimate.OnRenderFrame += (sender, e) =>
            {
                Bitmap frame = new Bitmap((Image)sender);
                if (IsHandleCreated)
                    BeginInvoke((MethodInvoker)(() => RendImageToMemoryBmp(frame)));
                else
                    RendImageToMemoryBmp(frame);
            };
            m_RenderAnimate.PlayAnimateByThread();
        }

        public void StopAnimate()
        {
            // Does nothing if no animation was started; the stopped player is kept until the next
            // PlayAnimate or Dispose releases it.
            if (m_RenderAnimate != null)
            {
                m_RenderAnimate.StopAnimate();
            }
        }

        /// <summary>
        /// Loads an image file as the new render source; a missing file is treated like a null
        /// image and gives the grey placeholder.
        /// </summary>
        public void RenderLogoImage(string strLogoImageFilePathName)
        {
            // At zero size there is no buffer, so the call does nothing and the previous source
            // stays current.
            if (Width <= 0 || Height <= 0) return;

            if (File.Exists(strLogoImageFilePathName))
            {
                // The image is kept as m_curRenderSrcImage so that setZoom can render it again.
                // Image.FromFile keeps the file open until the next image replaces it.
                System.Drawing.Image image = System.Drawing.Image.FromFile(strLogoImageFilePathName);

                RendImageToMemoryBmp(image);
            }
            else
                RendImageToMemoryBmp(null);
        }

        /// <summary>
        /// Only stores the mode; the current picture is not redrawn until setZoom, a new image or
        /// an animation frame calls RendImageToMemoryBmp.
        /// </summary>
        public void ChangeColorType(int ivalue)
        {
            m_LedSignColorType = ivalue;
        }

        public void ChangeGrayType(int iValue)
        {
            m_LedSignGrayType=iValue;
        }

        /// <summary>
        /// Stores image as the current source and redraws the buffer from it. The image is scaled
        /// into m_RendSrcBitmap at the LED size, each of its pixels is filtered by grey and colour
        /// mode, then drawn as one pixel at zoom 1 or as a cell at larger zooms, with grid lines
        /// last. A null image gives a grey fill plus the grid, and Invalidate then lets Paint copy
        /// the buffer to the screen.
        /// </summary>
        void RendImageToMemoryBmp(System.Drawing.Image image)
        {
            if (Width <= 0 || Height <= 0) return;

            // Before the first buffer exists the image is neither stored nor drawn; only the
            // Invalidate at the end runs.
            if (m_MemoryBitmap != null)
            {
                lock (m_MemoryBitmap)
                {
                    // setZoom passes the current source back in, and this check keeps it from
                    // being disposed; any other argument, null included, releases the previous
                    // source.
                    if (m_curRenderSrcImage != null && m_curRenderSrcImage != image)
                        m_curRenderSrcImage.Dispose();
                    m_curRenderSrcImage = image;

                    Graphics gfx = Graphics.FromImage(m_MemoryBitmap);

                    /**设置图像的参数，使得其质量更好**/
                    gfx.SmoothingMode = SmoothingMode.None;           // 抗锯齿关闭
                    gfx.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                    if (image != null)
                    {
                        // Without a matrix size the new source is still stored, but the buffer
                        // keeps its old content and no repaint is requested.
                        if (m_uiLedSignPixelWidth <= 0 || m_uiLedSignPixelHeight <= 0)
                        {
                            gfx.Dispose();
                            return;
                        }
                        //获取真实led大小的源图
                        if (m_RendSrcBitmap != null)
                            m_RendSrcBitmap.Dispose();
                        m_RendSrcBitmap = new Bitmap(m_uiLedSignPixelWidth, m_uiLedSignPixelHeight);
                        {
                            if (m_RendSrcBitmap != null)
                            {
                                Graphics gfx2 = Graphics.FromImage(m_RendSrcBitmap);

                                gfx2.SmoothingMode = SmoothingMode.None;           // 抗锯齿关闭
                                gfx2.InterpolationMode = InterpolationMode.HighQualityBilinear;
                                gfx2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                                // Drawing the whole image into this rectangle stretches it to the
                                // matrix without keeping its aspect ratio; e.g. a 320x240 picture
                                // on a 32x192 sign is squeezed to 32x192.
                                RectangleF rect = new RectangleF(0, 0, m_uiLedSignPixelWidth, m_uiLedSignPixelHeight);

                                // A matrix under 4 pixels in either direction stops here.
                                // m_RendSrcBitmap has already been replaced by a blank bitmap, and
                                // the buffer stays unchanged.
                                if (rect.Width < 4 || rect.Height < 4) { gfx2.Dispose(); gfx.Dispose(); return; }

                                gfx2.DrawImage(image, rect);
                                gfx2.Dispose();
                            }

                        }
                        //背景色设置成黑色
                        gfx.FillRectangle(Brushes.Black, this.ClientRectangle);

                        if (m_iMultiple > 1) // led屏放大绘制
                        {
                            // Cells are drawn only when the control has exactly the size setZoom
                            // gives for this zoom, LED size*n+1; otherwise only the black fill
                            // remains, e.g. after a zoom above the maximum left the size as it
                            // was.
                            if ((m_RendSrcBitmap.Width * m_iMultiple + 1 == Width) && m_RendSrcBitmap.Height * m_iMultiple + 1 == Height)
                            {
                                for (int j = 0; j < m_RendSrcBitmap.Height; j++)
                                {
                                    for (int k = 0; k < m_RendSrcBitmap.Width; k++)
                                    {
                                        Color color = m_RendSrcBitmap.GetPixel(k, j);
                                        int red = color.R;
                                        int green = color.G;
                                        int blue = color.B;
                                        //是否灰度截取
                                        if (m_LedSignGrayType == (int)enum_LedSignGrayType.ENUM_NO_GRAY)
                                        {
                                            // Each channel snaps at 128, so (200,100,50) becomes
                                            // (255,0,0) and (127,128,0) becomes (0,255,0).
                                            if (color.R < 128)
                                            {
                                                red = 0;
                                            }
                                            else
                                            {
                                                red = 255;
                                            }
                                            if (color.B < 128)
                                            {
                                                blue = 0;
                                            }
                                            else
                                            {
                                                blue = 255;
                                            }
                                            if (color.G < 128)
                                            {
                                                green = 0;
                                            }
                                            else
                                            {
                                                green = 255;
                                            }
                                        }
                                        // Applied after the threshold, so a source pixel
                                        // (200,200,200) with NO_GRAY ends as (255,255,0) in double
                                        // colour and (255,0,0) in single colour.
                                        switch (m_LedSignColorType)
                                        {
                                            case (int)enum_LedSignColorType.ENUM_FULL_COLOR:
                                                break;
                                            case (int)enum_LedSignColorType.ENUM_DOUBLE_COLOR:
                                                blue = 0;
                                                break;
                                            case (int)enum_LedSignColorType.ENUM_SINGLE_COLOR:
                                                blue = 0;
                                                green = 0;
                                                break;
                                            default:
                                                break;
                                        }

                                        color = Color.FromArgb(red, green, blue);             //根据所显示的颜色强制修改
                                        // LED (k,j) fills an n-1 square starting one pixel past
                                        // the grid line at k*n; e.g. at n=3, k=2 covers x 7 to 8,
                                        // leaving x 6 and 9 for grid lines.
                                        using (SolidBrush brush = new SolidBrush(color))
                                            gfx.FillRectangle(brush, new System.Drawing.Rectangle(1 + k * m_iMultiple, 1 + j * m_iMultiple, m_iMultiple - 1, m_iMultiple - 1));  //每个点（x,y）
                                        // From zoom 5 up, the four corner pixels of each cell are
                                        // set black. m and n are the cell's last column and row;
                                        // e.g. at zoom 5, k=0 gives corners at x 1 and 4.
                                        if (m_iMultiple > 4)  //放大比例因子至少大于4
                                        {
                                            int m, n;
                                            m = 1 + k * m_iMultiple + (m_iMultiple - 2);
                                            n = 1 + j * m_iMultiple + (m_iMultiple - 2);
                                            if (m < m_MemoryBitmap.Width && n < m_MemoryBitmap.Height)
                                            {
                                                m_MemoryBitmap.SetPixel(1 + k * m_iMultiple, 1 + j * m_iMultiple, Color.Black);   //发光二极管的四个角都是均纯黑色
                                                m_MemoryBitmap.SetPixel(m, 1 + j * m_iMultiple, Color.Black);
                                                m_MemoryBitmap.SetPixel(m, n, Color.Black);
                                                m_MemoryBitmap.SetPixel(1 + k * m_iMultiple, n, Color.Black);
                                            }
                                        }
                                    }
                                }// end for
                            }//end if
                        }
                        else
                        {
                            // Zoom 1 or 0: the LED image is copied one buffer pixel per LED with
                            // the same filtering, and no grid is drawn.
                            for (int j = 0; j < m_RendSrcBitmap.Height; j++)
                            {
                                for (int k = 0; k < m_RendSrcBitmap.Width; k++)
                                {
                                    Color color = m_RendSrcBitmap.GetPixel(k, j);

                                    int red = color.R;
                                    int green = color.G;
                                    int blue = color.B;
                                    //是否灰度截取
                                    if (m_LedSignGrayType == (int)enum_LedSignGrayType.ENUM_NO_GRAY)
                                    {
                                        if (color.R < 128)
                                        {
                                            red = 0;
                                        }
                                        else
                                        {
                                            red = 255;
                                        }
                                        if (color.B < 128)
                                        {
                                            blue = 0;
                                        }
                                        else
                                        {
                                            blue = 255;
                                        }
                                        if (color.G < 128)
                                        {
                                            green = 0;
                                        }
                                        else
                                        {
                                            green = 255;
                                        }
                                    }
                                    switch (m_LedSignColorType)
                                    {
                                        case (int)enum_LedSignColorType.ENUM_FULL_COLOR:
                                            break;
                                        case (int)enum_LedSignColorType.ENUM_DOUBLE_COLOR:
                                            blue = 0;
                                            break;
                                        case (int)enum_LedSignColorType.ENUM_SINGLE_COLOR:
                                            blue = 0;
                                            green = 0;
                                            break;
                                        default:
                                            break;
                                    }

                                    color = Color.FromArgb(red, green, blue);
                                    m_MemoryBitmap.SetPixel(k, j, color);
                                }
                            }
                        }//end if (m_iMultiple)
                    } //end of if (image != null)
                    else
                    {
                        //灰色填充
                        gfx.FillRectangle(Brushes.Gray, this.ClientRectangle);
                    }

                    Point point1, point2;
                    Pen pen = new Pen(System.Drawing.Color.Black);
                    pen.Width = 1;

                    //绘制网格线，更加逼真
                    if (m_iMultiple > 1 && m_iMultiple <= MACRO_MAX_ZOOM_MULTIPLE)
                    {
                        // Line i sits at x=i*n, running from 0 to width*n, which is the control's
                        // last column Width-1 because setZoom made Width = width*n+1; the row loop
                        // below matches this for height.
                        for (int i = 0; i <= m_uiLedSignPixelWidth; i++)
                        {
                            int x = i * m_iMultiple;
                            //创建点对
                            point1 = new Point(x, 0);
                            point2 = new Point(x, this.Height - 1);
                            //创建直线
                            gfx.DrawLine(pen, point1, point2);
                        }
                        for (int i = 0; i <= m_uiLedSignPixelHeight; i++)
                        {
                            int y = i * m_iMultiple;
                            //创建点对
                            point1 = new Point(0, y);
                            point2 = new Point(this.Width - 1, y);
                            //创建直线
                            gfx.DrawLine(pen, point1, point2);
                        }
                    }
                    pen.Dispose();
                    gfx.Dispose();
                } //end of lock
            }// end of if
            // Runs even without a buffer; Paint then draws nothing.
            Invalidate();
        }//end of RendImageToMemoryBmp

        /// <summary>
        /// Copies the buffer unscaled at the origin, taking the same lock as rendering so a buffer
        /// that is still being drawn is not painted.
        /// </summary>
        void LogoWnd_Paint(object sender, PaintEventArgs e)
        {
            if (m_MemoryBitmap != null)
            {
                lock (m_MemoryBitmap)
                {
                    e.Graphics.DrawImage(m_MemoryBitmap, 0, 0);
                }
            }
        }

        /// <summary>
        /// Writes the LED-sized scaled source as TIFF, so the output is the picture before the
        /// NO_GRAY threshold and colour masks. Nothing is written until a non-null image has been
        /// rendered; a later null render keeps the last one.
        /// </summary>
        public void ComplierLogoWnd(string strBuildFilePathName)
        {
            if (m_RendSrcBitmap != null)
            {
                m_RendSrcBitmap.Save(strBuildFilePathName, System.Drawing.Imaging.ImageFormat.Tiff);
            }
        }

    }//end of class
}//end of namespace
