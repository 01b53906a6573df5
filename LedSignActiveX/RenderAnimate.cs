/*
 * Loads a multi-frame image file and steps through its frames, handing the image with each newly
 * selected frame to OnRenderFrame subscribers and pausing between frames. PlayAnimate plays one
 * full pass of frameCount frames on the calling thread, while PlayAnimateByThread enables a 10 ms
 * timer whose handler, DisplayImage, shows one frame per tick. Both paths share PageNum, so
 * playback resumes at the frame after the last one shown, and iStopFlag, which StopAnimate and
 * Dispose set to end playback. Frame selection, the event call and the pause all run under a lock
 * on the image.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Threading;
using System.Timers;

namespace LedSignActiveX
{
	internal class RenderAnimate
	{
    /// <summary>
    /// Index of the next frame to select, starting at 0 and kept across passes and calls.
    /// </summary>
    private int PageNum;
    private Image _AnimateImage;
    private int frameCount;
    private FrameDimension frameDimension;
    private Guid guid;

    /// <summary>
    /// 1 makes a running loop or tick return at its next check; each Play method resets it to 0.
    /// </summary>
    private int iStopFlag;
    
    /// <summary>
    /// 0 pauses by the GIF's own per-frame delays, 1 pauses a fixed 57 ms.
    /// </summary>
    private int iFileType = 1;
    /// <summary>
    /// Filled only for GIF files, and again on each Play call.
    /// </summary>
    private int[] delays;
    public event UserRequest OnRenderFrame;

    //计时器
    System.Timers.Timer timer = new System.Timers.Timer(10);   // 实例化Timer类，设置间隔时间为10毫秒；

    /// <summary>
    /// The frame dimension used is the first one the image lists; frameCount counts frames along
    /// it.
    /// </summary>
    public RenderAnimate(string strAnimateFilePathName,int iThreadFlag)
		{
            _AnimateImage = Image.FromFile(strAnimateFilePathName, true);
            guid = (Guid)_AnimateImage.FrameDimensionsList.GetValue(0);
            frameDimension = new FrameDimension(guid);
            frameCount = _AnimateImage.GetFrameCount(frameDimension);
            string strExt = System.IO.Path.GetExtension(strAnimateFilePathName).ToLower();
            // The extension is lowercased first, so ".GIF" also selects the per-frame delays.
            if (string.Compare(strExt, ".gif") == 0)
            {
                iFileType = 0;
            }
            else if (string.Compare(strExt, ".tiff") == 0 || string.Compare(strExt, ".xrs") == 0)
            {
                // Any other extension keeps type 1: only a GIF has frame delays to read.
                iFileType = 1;
            }
            // DisplayImage is attached only when iThreadFlag is 1; otherwise enabling the timer
            // later shows no frames.
            if (iThreadFlag == 1)
            {
                timer.Elapsed += new System.Timers.ElapsedEventHandler(this.DisplayImage);   // 到达时间的时候执行事件；
                timer.AutoReset = true;   // 设置是执行一次（false）还是一直执行(true)；
                timer.Enabled = false;    // 是否执行System.Timers.Timer.Elapsed事件；               
            }


		}
        public void PlayAnimate()
        {
            iStopFlag = 0;
            int PropertyTagFrameDelay = 0x5100;
            if (iFileType == 0)
            {
                // One slot longer than the frame count; each frame waits with its own delay.
                delays = new int[frameCount + 1];
                // Tag 0x5100 holds one 4-byte frame delay per frame under GDI+, and only the
                // active frame's under Mono, which then serves every frame; it is read only for
                // GIF files.
                System.Drawing.Imaging.PropertyItem delayPropertyItem = _AnimateImage.GetPropertyItem(PropertyTagFrameDelay);
                byte[] bytes = delayPropertyItem.Value;
                for (int i = 0; i <= frameCount - 1; i++)
                {
                    // Each delay is a 4-byte integer at offset i*4; with 3 frames and 12 bytes the
                    // offsets are 0, 4, 8, and with only 4 bytes every frame reads offset 0.
                    delays[i] = BitConverter.ToInt32(bytes, (i * 4) % bytes.Length);
                }
            }
            if (iStopFlag == 1)
                return;
            if (_AnimateImage != null)
            {
                int i;
                Monitor.Enter(_AnimateImage);
                try
                {
                    for (i = 0; i < frameCount; i++)
                    {
                        if (iStopFlag == 1)
                            return;
                        _AnimateImage.SelectActiveFrame(frameDimension, PageNum);
                        // The shown frame's index is kept before PageNum advances, so the pause
                        // uses that frame's delay rather than the next one's.
                        int iShown = PageNum;
                        PageNum++;
                        if (iStopFlag == 1)
                            return;
                        // Reaching the last index rewinds to frame 0 for the next pass; the last
                        // selected frame is still handed to the subscriber.
                        if (PageNum == frameCount)
                        {
                            PageNum = 0;
                        }
                        OnRenderFrame.Invoke(_AnimateImage, new EventArgs());
                        if (iFileType == 0)
                        {
                            // Delays are in hundredths of a second: a delay of 5 gives 50 ms and
                            // sleeps 40 ms; a delay of 0 or 1 sleeps 0 ms.
                            if ((delays[iShown] * 10) >= 10)
                            {
                                System.Threading.Thread.Sleep(delays[iShown] * 10 - 10);
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(0);
                            }

                        }
                        else if (iFileType == 1)
                        {
                            // Non-GIF frames carry no delays here, so every frame waits the same
                            // fixed time.
                            System.Threading.Thread.Sleep(57);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(_AnimateImage);
                }

            }
        }
        //释放资源
        public void Dispose()
        {
            timer.Stop();
            timer.Enabled = false;
            timer.Dispose();
            if (_AnimateImage != null)
            {
                // Setting the stop flag before disposing lets a loop that is still running leave
                // at its next check; the lock waits for a frame switch in progress.
                lock (_AnimateImage)
                {
                    iStopFlag = 1;
                    _AnimateImage.Dispose();
                }
            }
        }
        #region 使用线程定时来实现动画效果
        /// <summary>
        /// Returns at once; frames then advance on timer threads, one per Elapsed tick.
        /// </summary>
        public void PlayAnimateByThread()
        {
            iStopFlag = 0;
            int PropertyTagFrameDelay = 0x5100;
            if (iFileType == 0)
            {
                delays = new int[frameCount + 1];
                System.Drawing.Imaging.PropertyItem delayPropertyItem = _AnimateImage.GetPropertyItem(PropertyTagFrameDelay);
                byte[] bytes = delayPropertyItem.Value;
                for (int i = 0; i <= frameCount - 1; i++)
                {
                    delays[i] = BitConverter.ToInt32(bytes, (i * 4) % bytes.Length);
                }
                timer.Enabled = true;
                
            }
            else if (iFileType == 1)
            {
                timer.Enabled = true;
            }
        }
        /// <summary>
        /// The image and PageNum are kept, so a later Play call continues from the next frame.
        /// </summary>
        public void StopAnimate()
        {
            timer.Stop();
            timer.Enabled = false;
            if (_AnimateImage != null)
            {
                iStopFlag = 1;
            }
        }
        #region 显示动画

        ///  <summary>
        /// 显示动画//实际调用这个函数使动画显示出来
        ///  </summary>
        public void DisplayImage(object source, System.Timers.ElapsedEventArgs e)
        {
            //此函数是响应计时器的过程函数
            if (iStopFlag == 1)
                return;
            if (_AnimateImage != null)
            {
                // A tick arriving while an earlier one still holds the lock, including during its
                // sleep, waits here.
                Monitor.Enter(_AnimateImage);
                try
                {

                    if (iStopFlag == 1)
                        return;
                    // Selects only one frame per tick; the wrap to 0 below makes the timer loop
                    // through the frames until stopped.
                    _AnimateImage.SelectActiveFrame(frameDimension, PageNum);
                    int iShown = PageNum;
                    PageNum++;

                    if (iStopFlag == 1)
                        return;
                    if (PageNum == frameCount)
                    {
                        PageNum = 0;
                    }
                    OnRenderFrame.Invoke(_AnimateImage, new EventArgs());
                    if (iFileType == 0)
                    {
                        if ((delays[iShown] * 10) >= 10)
                        {
                            System.Threading.Thread.Sleep(delays[iShown] * 10 - 10);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(0);
                        }

                    }
                    else if (iFileType == 1)
                    {
                        System.Threading.Thread.Sleep(57);
                    }
                }
                finally
                {
                    Monitor.Exit(_AnimateImage);
                }

            }
        }
        #endregion
        /// <summary>
        /// Subscribers receive the image itself as sender, with the frame just selected active.
        /// </summary>
        public delegate void UserRequest(object sender, EventArgs e);
        #endregion
    }

}
