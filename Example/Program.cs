/*
 * Command-line host for the LED preview: its arguments are either one of the listed effect class
 * names and a caption, or a file path, each optionally followed by width, height and zoom. Main
 * builds a LogoWnd, sizes it through ICSSExplorerInterface and puts it in a window. For an effect,
 * Render saves every frame under frames/ once the window is shown, and PlayFrames steps the
 * preview through those files on a timer, then closes the window. A .gif, .tiff or .xrs file is
 * played as an animation. Any other file is shown as a still picture and written out as sign.tiff.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using LedSignActiveX;
using StuntDll;

namespace LedSignExample
{
    /// <summary>
    /// The host's part: one window titled LedSign with the LED preview, sized through
    /// ICSSExplorerInterface, showing a text effect's frames, an animation or a picture.
    /// </summary>
    static class Program
    {
        const string Usage = "usage: LedSignExample <StuntClass> <text> [width height zoom] | <file> [width height zoom]";

        static readonly string[] StuntClasses = { "DisAHide", "FlashStunt", "JumpStunt", "LftRgtStunt", "MoveUpStunt",
                                                  "RotateStunt", "StaticBlindsStunt", "TurnStunt", "UpDownStunt" };

        [STAThread]
        static int Main(string[] args)
        {
            // Matching is exact and case-sensitive; any other first argument is tried as a file
            // instead.
            bool isStunt = args.Length > 0 && Array.IndexOf(StuntClasses, args[0]) >= 0;
            // A path counts as a file if it has an extension, even when nothing exists there, or
            // if it exists without one.
            bool isFile = args.Length > 0 && !isStunt && (Path.HasExtension(args[0]) || File.Exists(args[0]));
            // Index of the optional size triple: after class name and caption for an effect, after
            // the path for a file.
            int first = isStunt ? 2 : 1;
            int width = 96, height = 32, zoom = 4;
            // True only when exactly three more arguments follow and all parse. With no extra
            // arguments the length check fails first, so the defaults are kept. Example:
            // 'JumpStunt Hi 64 16 2' gives first 2 and length 5, so width 64, height 16, zoom 2.
            bool sized = args.Length == first + 3 && int.TryParse(args[first], out width)
                         && int.TryParse(args[first + 1], out height) && int.TryParse(args[first + 2], out zoom);
            // Rejects an unrecognised first argument, an effect without its caption (length 1
            // against first 2), and any argument count other than first or first + 3.
            if (!(isStunt || isFile) || !(args.Length == first || sized))
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            // Pixel size and zoom set the control's Size: LogoWndTests shows 8x4 at zoom 3 giving
            // 25x13. ClientSize is therefore read only after both are set.
            LogoWnd.LogoWnd preview = new LogoWnd.LogoWnd();
            ICSSExplorerInterface host = preview;
            host.setAdapterDllPtr(IntPtr.Zero);   // no adapter library here
            host.setLedSignPixelSize(width, height);
            host.setZoom(zoom);

            Form window = new Form();
            window.Text = "LedSign";
            window.Controls.Add(preview);
            window.ClientSize = preview.Size;

            // Render runs inside the Shown handler on the UI thread, so the window is already on
            // screen before the frames are produced and played.
            if (isStunt)
                window.Shown += (sender, e) => PlayFrames(window, preview, Render(args[0], args[1], width, height));
            else if (Array.IndexOf(new[] { ".gif", ".tiff", ".xrs" }, Path.GetExtension(args[0]).ToLower()) >= 0)
                preview.PlayAnimate(args[0]);
            else
            {
                preview.RenderLogoImage(args[0]);
                // Writes the sign-sized picture to sign.tiff in the working directory; on this
                // path the window stays open until the user closes it.
                preview.ComplierLogoWnd("sign.tiff");
            }
            Application.Run(window);
            return 0;
        }

        /// <summary>
        /// Renders the text with the named class, background type 0, and saves a copy of every
        /// frame as frames/NNNN.png. Returns the files with the interval each frame was sent with.
        /// </summary>
        static List<KeyValuePair<string, int>> Render(string stunt, string text, int width, int height)
        {
            Directory.CreateDirectory("frames");
            foreach (string old in Directory.GetFiles("frames", "*.png"))
                File.Delete(old);

            List<KeyValuePair<string, int>> frames = new List<KeyValuePair<string, int>>();
            // Saves a copy rather than the sent bitmap, because the effects keep redrawing one
            // bitmap.
            Action<Bitmap, int> save = (bmp, interval) =>
            {
                // Named from the index before the add, padded to four digits: frame 7 becomes
                // frames/0007.png, so the names sort in playing order.
                string file = Path.Combine("frames", frames.Count.ToString("0000") + ".png");
                using (Bitmap copy = new Bitmap(bmp))
                    copy.Save(file, ImageFormat.Png);
                frames.Add(new KeyValuePair<string, int>(file, interval));
            };
            Font font = new Font(FontFamily.GenericSansSerif, 16);
            Color back = Color.Black, ink = Color.White;
            // Each call passes background type 0, no picture, font colour type 0 and speed 0,
            // which RuleTests ties to a 67 ms interval. The four classes that take one more
            // argument get 0 for their direction option.
            switch (stunt)
            {
                case "DisAHide":
                    DisAHide dis = new DisAHide();
                    dis.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    dis.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0);
                    break;
                case "FlashStunt":
                    FlashStunt flash = new FlashStunt();
                    flash.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    flash.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0);
                    break;
                case "JumpStunt":
                    JumpStunt jump = new JumpStunt();
                    jump.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    jump.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0, 0);
                    break;
                case "LftRgtStunt":
                    LftRgtStunt lftRgt = new LftRgtStunt();
                    lftRgt.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    lftRgt.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0, 0);
                    break;
                case "MoveUpStunt":
                    MoveUpStunt moveUp = new MoveUpStunt();
                    moveUp.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    moveUp.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0, 0);
                    break;
                case "RotateStunt":
                    RotateStunt rotate = new RotateStunt();
                    rotate.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    rotate.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0);
                    break;
                case "StaticBlindsStunt":
                    StaticBlindsStunt blinds = new StaticBlindsStunt();
                    blinds.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    blinds.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0, 0);
                    break;
                case "TurnStunt":
                    // TurnStunt raises no frame: its result is left in bmp.
                    TurnStunt turn = new TurnStunt();
                    // The single result stays up for a fixed 2000 ms. If bmp stays null nothing is
                    // saved, and playback closes the window on its first tick.
                    turn.renderTxtAnimationToTiffFileStuntTurn(text, 0, width, height, 0, back, null, font, 0, ink, 0);
                    if (turn.bmp != null)
                        save(turn.bmp, 2000);
                    break;
                case "UpDownStunt":
                    UpDownStunt upDown = new UpDownStunt();
                    upDown.SendImage += (bmp, position, final, interval) => save(bmp, interval);
                    upDown.renderTxtAnimation(text, 0, width, height, 0, back, null, font, 0, ink, 0);
                    break;
            }
            Console.WriteLine(frames.Count + " frames saved in frames/");
            return frames;
        }

        /// <summary>Shows the saved frames one after another, each for its interval, then closes the window.</summary>
        static void PlayFrames(Form window, LogoWnd.LogoWnd preview, List<KeyValuePair<string, int>> frames)
        {
            int next = 0;
            Timer timer = new Timer();
            // The first tick comes almost at once and shows frame 0. Each tick then sets the
            // interval to the frame it just showed. With intervals 67 and 67, the frames appear at
            // about 1 and 68 ms, and the window closes at about 135 ms.
            timer.Interval = 1;
            timer.Tick += (sender, e) =>
            {
                if (next == frames.Count)
                {
                    timer.Stop();
                    window.Close();
                    return;
                }
                preview.RenderLogoImage(frames[next].Key);
                // Clamped to 1 because a Windows Forms Timer rejects an interval below 1.
                timer.Interval = Math.Max(1, frames[next].Value);
                next++;
            };
            timer.Start();
        }
    }
}
