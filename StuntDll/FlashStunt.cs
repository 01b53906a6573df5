/*
 * Builds a run of animated text frames on one reusable bitmap and hands each frame to whoever
 * subscribes to SendImage. renderTxtAnimation stores the speed and canvas size, then picks a
 * horizontal or vertical pass by comparing width to height. Each pass measures the text with
 * GetTextBounds, sizes bmp, and steps TextSignPosition from 0 to 153, repainting the background
 * and text on every step. DrawTextBounds reads the shared TextSignPosition field to slide a
 * rainbow gradient across the glyphs, so the pass updates it before each draw. ProFinalFlag marks
 * the last frame of a run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
namespace StuntDll
{
	/// <summary>
	/// Renders animated text frames and sends each frame through SendImage.
	/// </summary>
	public class FlashStunt
	{
		/// <summary>
		/// Offset of the current frame, from 0 to 153; the gradient fill in DrawTextBounds shifts
		/// by this much.
		/// </summary>
		int TextSignPosition = 0;
		/// <summary>
		/// True only on the last frame sent in a run; each pass resets it to false before looping.
		/// </summary>
		bool ProFinalFlag = false;
		/// <summary>
		/// Target canvas size, stored by renderTxtAnimation and read by both passes.
		/// </summary>
		int iTiffWidth;
		int iTiffHeight;

		/// <summary>
		/// Frame surface, reused for every frame of a run and replaced at the start of the next
		/// run.
		/// </summary>
		public Bitmap bmp;
		/// <summary>
		/// Handlers receive the shared bitmap, the frame offset, the last-frame flag and the
		/// speed-derived percent value.
		/// </summary>
		public delegate void SendImageDelegate(Bitmap Bitbmp, int TextSignPosition, bool ProFinalFlag, int iFramesPrecent);
		public event SendImageDelegate SendImage;
		/// <summary>
		/// Speed setting; the passes accept only 0 to 19.
		/// </summary>
		int imovSpeed;

		public void renderTxtAnimation( string iText, int iGrayType, int itiffWidth,int itiffHeight, int iBackgroundType, Color crBackground, Image imgBackground, Font ft, int iFontColType, Color cFontCol, int iMovSpeed)
		{
			// The passes read these fields, so calling FullColorGrayHorl or FullColorGrayStand
			// directly relies on values stored by an earlier call here.
			imovSpeed = iMovSpeed;
			iTiffWidth=itiffWidth;
			iTiffHeight=itiffHeight;
		
			// Square or wide canvases get horizontal text and taller canvases get vertical text,
			// so exactly one branch runs.
			if(iTiffWidth >= iTiffHeight)
			{
				// Any iGrayType outside 0 to 5 matches no case, so nothing is drawn and SendImage
				// is never raised.
				switch(iGrayType)
				{
					case 0:
						FullColorGrayHorl( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 1:
						FullColorGrayHorl( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 2:
						FullColorGrayHorl( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 3:
						FullColorGrayHorl( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 4:
						FullColorGrayHorl( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 5:
						FullColorGrayHorl( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
				}
			}
			else if(iTiffWidth < iTiffHeight)
			{
				switch(iGrayType)
				{
					case 0:
						FullColorGrayStand( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 1:
						FullColorGrayStand( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 2:
						FullColorGrayStand( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 3:
						FullColorGrayStand( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 4:
						FullColorGrayStand( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
					case 5:
						FullColorGrayStand( iText, ft, iBackgroundType, crBackground, imgBackground, iFontColType, cFontCol);
						break;
				}
			}


		}

		private System.Drawing.Rectangle GetTextBounds(System.Drawing.Font font,string text,System.Drawing.StringFormatFlags  stringFmtFlag)
		{
			// The scratch 192x32 bitmap only supplies a Graphics for measuring and is disposed
			// before returning.
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(192,32);
			System.Drawing.Graphics graphics =System.Drawing.Graphics.FromImage(bitmap);
			graphics.Clear(System.Drawing.Color.Azure);
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit; //monochRome 
			System.Drawing.PointF origin = new System.Drawing.PointF(0,0);
			
			System.Drawing.CharacterRange[] ranges = 
			{
				new System.Drawing.CharacterRange(0,text.Length)
			};

			//set up string format object for each character
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.Alignment = System.Drawing.StringAlignment.Center;
			format.LineAlignment = System.Drawing.StringAlignment.Center;
			format.FormatFlags = stringFmtFlag;
			format.SetMeasurableCharacterRanges( ranges );			
			
			//calculate layout rectangles for outline
			graphics.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0,0,5000,5000), format );			
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			// The path is built at origin (0,0) with centered alignment, so the bounds are
			// relative to that origin; DrawTextBounds subtracts X and Y to place the text.
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, System.Drawing.Point.Round(origin), format );
			System.Drawing.RectangleF bounds = path.GetBounds(); 
			graphics.DrawRectangle(System.Drawing.Pens.DarkBlue,bounds.X,bounds.Y,bounds.Width,bounds.Height);
			path.Dispose();
			format.Dispose();
			graphics.Dispose();
			bitmap.Dispose();
			// The casts truncate toward zero, so a width of 12.7 becomes 12.
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle((int)bounds.X,(int)bounds.Y,(int)bounds.Width,(int)bounds.Height);
			return rectangle ;
		}
		/// <summary>
		/// Fills the text with a rainbow gradient that moves with TextSignPosition; the horizontal
		/// pass and the vertical pass both call it when the font color type is 0.
		/// </summary>
		private void DrawTextBounds(System.Drawing.Graphics g, System.Drawing.Font font, String text,System.Drawing.Color crText,int iXoffset,int iYoffset,int iXoffset1,int iYoffset1, System.Drawing.StringFormatFlags  stringFmtFlag)
		{
			
			// Cancels the measured offset, so the path's top-left lands at (dx+1, dy); e.g. bounds
			// X=-40, Y=-8, dx=10, dy=5 give origin (51,13), and the path's edges at 11 and 5.
			System.Drawing.PointF origin = new System.Drawing.PointF(iXoffset1-iXoffset+1, iYoffset1-iYoffset );
			
			//define formatting range for eaxh character
			System.Drawing.CharacterRange[] ranges = 
			{
				new System.Drawing.CharacterRange(0,text.Length)
			};

			//set up string format object for each character
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.Alignment = System.Drawing.StringAlignment.Center;
			format.FormatFlags = stringFmtFlag;
			format.LineAlignment = System.Drawing.StringAlignment.Center;
			format.SetMeasurableCharacterRanges( ranges );			
			// Empty text returns before a path is built, so the frame shows only its background.
			if( string.Compare(text,"") == 0 || text.Length <= 0)
				return;

			//calculate layout rectangles for outline
			g.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0,0,5000,5000), format );			
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, System.Drawing.Point.Round(origin), format );
			System.Drawing.RectangleF bounds  = path.GetBounds(); 
			//vertical brush fill
			if(stringFmtFlag == System.Drawing.StringFormatFlags.DirectionVertical)
			{

				// The gradient rectangle moves down by TextSignPosition each frame.
				// LinearGradientBrush tiles outside its rectangle by default, and the blend starts
				// and ends with red, so the bands scroll along the text without a seam.
				System.Drawing.Rectangle rec = new System.Drawing.Rectangle((int)bounds.X,(int)bounds.Y+TextSignPosition,(int)bounds.Width,(int)bounds.Height);
				System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rec,System.Drawing.Color.Red,System.Drawing.Color.Yellow,System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				System.Drawing.Color [] colors = {System.Drawing.Color.Red,System.Drawing.Color.Yellow,System.Drawing.Color.Green,System.Drawing.Color.Blue, System.Drawing.Color.Green,System.Drawing.Color.Yellow, System.Drawing.Color.Red};
				// ColorBlend needs as many positions as colors (seven here), starting at 0 and
				// ending at 1.
				float [] positions = { 0, 0.1f, 0.3f, 0.5f  , 0.7f ,0.9f, 1.0f };
				System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
				colorBlend.Colors = colors;
				colorBlend.Positions = positions;
				brush.InterpolationColors = colorBlend;
				g.FillPath(brush,path);
				brush.Dispose();
			}
			else
			{
				// The horizontal case shifts the rectangle right instead, moving the bands along
				// the line of text.
				System.Drawing.Rectangle rec = new System.Drawing.Rectangle((int)bounds.X+TextSignPosition,(int)bounds.Y,(int)bounds.Width,(int)bounds.Height);
				System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rec,System.Drawing.Color.Red,System.Drawing.Color.Yellow,System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
				System.Drawing.Color [] colors = {System.Drawing.Color.Red,System.Drawing.Color.Yellow,System.Drawing.Color.Green,System.Drawing.Color.Blue, System.Drawing.Color.Green,System.Drawing.Color.Yellow, System.Drawing.Color.Red};
				float [] positions = { 0, 0.1f, 0.3f, 0.5f  , 0.7f ,0.9f, 1.0f };
				System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
				colorBlend.Colors = colors;
				colorBlend.Positions = positions;
				brush.InterpolationColors = colorBlend;
				g.FillPath(brush,path);
				brush.Dispose();
			}
			path.Dispose();
			format.Dispose();
		}
		/// <summary>
		/// Fills the text with the solid color crText; it never reads TextSignPosition, so only the
		/// background changes between frames.
		/// </summary>
		private void DrawTextBounds(System.Drawing.Graphics g, System.Drawing.Font font, String text,System.Drawing.Color crText,int iXoffset,int iYoffset,int iXoffset1,int iYoffset1, System.Drawing.StringFormatFlags  stringFmtFlag,int iCustom)
		{
			
			System.Drawing.PointF origin = new System.Drawing.PointF(iXoffset1-iXoffset+1, iYoffset1-iYoffset );
			
			//define formatting range for eaxh character
			System.Drawing.CharacterRange[] ranges = 
			{
				new System.Drawing.CharacterRange(0,text.Length)
			};

			//set up string format object for each character
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.Alignment = System.Drawing.StringAlignment.Center;
			format.FormatFlags = stringFmtFlag;
			format.LineAlignment = System.Drawing.StringAlignment.Center;
			format.SetMeasurableCharacterRanges( ranges );			

			//calculate layout rectangles for outline
			g.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0,0,5000,5000), format );			
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, System.Drawing.Point.Round(origin), format );
			using (SolidBrush brush = new SolidBrush(crText))
				g.FillPath(brush,path);
			path.Dispose();
			format.Dispose();
		}
		/// <summary>
		/// Type 0 and any unknown type give white, and type 1 gives the caller's color.
		/// </summary>
		private Color GetColorFromPosition(int iFontColType,Color cFontCol)
		{
			Color retcol;
			switch(iFontColType)
			{
				case 0:
					retcol = Color.White;
					break;
				case 1:
					retcol = cFontCol;
					break;
				default:
					retcol = Color.White;
					break;
			}
			return retcol;
		}
		public void FullColorGrayHorl( string text, Font font , int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
		{
			// The speed sets the step per frame and the percent value passed to handlers; e.g.
			// speed 10 gives step 1 and 67-30=37, speed 17 gives 16, and speeds 18 and 19 step by
			// 2 and 3 with value 1.
			int iFramesPrecent = 67;
			int iDelta = 1;
			if (imovSpeed >= 0 && imovSpeed < 18)
			{
				iDelta = 1;
				iFramesPrecent = 67 - (imovSpeed * 3);
			}
			else if (imovSpeed == 18)
			{
				iDelta = 2;
				iFramesPrecent = 1;
			}
			else if (imovSpeed == 19)
			{
				iDelta = 3;
				iFramesPrecent = 1;
			}
			else if (imovSpeed < 0 || imovSpeed > 19)
				return;
			Rectangle retTextRect = GetTextBounds(font,text, System.Drawing.StringFormatFlags.FitBlackBox);

			// The previous run's bitmap is disposed here, so handlers must not keep using a bitmap
			// from an earlier run.
			if(bmp != null)
               bmp.Dispose();

			// Text wider than the canvas enlarges bmp to the text bounds, and dx and dy stay 0.
			if(retTextRect.Width <= iTiffWidth)
				bmp = new Bitmap(iTiffWidth, iTiffHeight);
			else
				bmp = new Bitmap(retTextRect.Width, retTextRect.Height);

			GradientBkStunt gb = new GradientBkStunt();
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage (bmp)) 
			{ 
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;		
				graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;

				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit; //monochRome 
				int dx =0;
				int dy =0;
				if(retTextRect.Width <= iTiffWidth)
				{					
					// Centers the text; e.g. a 320x120 canvas and 200x40 text give dx=60 and
					// dy=40.
					dx = (iTiffWidth- retTextRect.Width)/2;
					dy = (iTiffHeight- retTextRect.Height)/2;
				}

				// Positions 0..153 give 154 frames at step 1, 77 frames at step 2 (0..152) and 52
				// frames at step 3.
				int icount =153;
				TextSignPosition = 0;
				ProFinalFlag = false;

				while(TextSignPosition <= icount )
				{
					// Background types other than 0 to 2 leave the previous frame's pixels under
					// the new text.
					if(iBackgroundType == 0)	//gradient background
						gb.DrawBkAnimate(graphics, 1, bmp.Width, bmp.Height);
					else if(iBackgroundType == 1)	//solid color background
						graphics.Clear(crBackground);
					else if(iBackgroundType == 2)	//image background
					{
						if(imgBackground != null)
							graphics.DrawImage(imgBackground,0,0,bmp.Width,bmp.Height);
						else
							graphics.Clear(crBackground);
					}

					Color fontcol = GetColorFromPosition(iFontColType,cFontCol);
					// Type 0 takes the moving gradient, whose fill ignores fontcol; every other
					// type takes the solid overload, and types other than 1 draw in white.
					if(iFontColType == 0)
						DrawTextBounds(graphics, font , text,fontcol,retTextRect.X, retTextRect.Y,dx,dy, System.Drawing.StringFormatFlags.FitBlackBox);
					else
						DrawTextBounds(graphics, font , text,fontcol,retTextRect.X, retTextRect.Y,dx,dy, System.Drawing.StringFormatFlags.FitBlackBox,1);

					// Set on the frame whose next step would pass 153: at 153 for steps 1 and 3,
					// and at 152 for step 2.
					if( TextSignPosition + iDelta > icount)
					{
						ProFinalFlag = true;
					}
					// The event is raised directly, so a handler must be attached first. Every
					// frame is the same bitmap object, so a handler must use or copy it before
					// returning, because the next step repaints it.
					SendImage(bmp, TextSignPosition, ProFinalFlag,iFramesPrecent);

					TextSignPosition = TextSignPosition + iDelta;
				}
	
			}//using

		}

		/// <summary>
		/// Mirrors FullColorGrayHorl for vertical text, measuring and drawing with
		/// DirectionVertical so the gradient slides downward.
		/// </summary>
		public void FullColorGrayStand( string text, Font font , int iBackgroundType, Color crBackground, Image imgBackground, int iFontColType, Color cFontCol)
		{
						
			int iFramesPrecent = 67;
			int iDelta = 1;
			if (imovSpeed >= 0 && imovSpeed < 18)
			{
				iDelta = 1;
				iFramesPrecent = 67 - (imovSpeed * 3);
			}
			else if (imovSpeed == 18)
			{
				iDelta = 2;
				iFramesPrecent = 1;
			}
			else if (imovSpeed == 19)
			{
				iDelta = 3;
				iFramesPrecent = 1;
			}
			else if (imovSpeed < 0 || imovSpeed > 19)
				return;
			// Vertical text is measured with the same flag used to draw it, so the bounds match
			// the rotated layout.
			Rectangle retTextRect = GetTextBounds(font,text, System.Drawing.StringFormatFlags.DirectionVertical);

			if(bmp != null)
               bmp.Dispose();
            
			// Here the height decides: text taller than the canvas enlarges bmp to the text bounds
			// and leaves dx and dy at 0.
			if(retTextRect.Height <= iTiffHeight)
				bmp =  new Bitmap(iTiffWidth, iTiffHeight);

			else
				bmp =  new Bitmap(retTextRect.Width, retTextRect.Height);

			GradientBkStunt gb = new GradientBkStunt();
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage (bmp)) 
			{ 
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;	
				graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit; //monochRome 
				int icount =153;
				int dx =0;
				int dy =0;
				if(retTextRect.Height <= iTiffHeight)
				{					
					dx = (iTiffWidth- retTextRect.Width)/2;
					dy = (iTiffHeight- retTextRect.Height)/2;
				}
				TextSignPosition = 0;
				ProFinalFlag = false;

				while(TextSignPosition <= icount )
				{
					if(iBackgroundType == 0)	//gradient background
						gb.DrawBkAnimate(graphics, 1, bmp.Width, bmp.Height);
					else if(iBackgroundType == 1)	//solid color background
						graphics.Clear(crBackground);
					else if(iBackgroundType == 2)	//image background
					{
						if(imgBackground != null)
							graphics.DrawImage(imgBackground,0,0,bmp.Width,bmp.Height);
						else
							graphics.Clear(crBackground);
					}

					Color fontcol = GetColorFromPosition(iFontColType,cFontCol);
					if(iFontColType == 0)
						DrawTextBounds(graphics, font , text, fontcol,retTextRect.X, retTextRect.Y,dx,dy, System.Drawing.StringFormatFlags.DirectionVertical);
					else
						DrawTextBounds(graphics, font , text, fontcol,retTextRect.X, retTextRect.Y,dx,dy, System.Drawing.StringFormatFlags.DirectionVertical,1);

					// The same final-frame rule as the horizontal pass, tied to the same 153
					// limit.
					if( TextSignPosition + iDelta > icount)
					{
						ProFinalFlag = true;
					}
					SendImage(bmp, TextSignPosition, ProFinalFlag,iFramesPrecent);
					TextSignPosition = TextSignPosition + iDelta;
				}
	
			}//using 

		}

	}//FlashStunt
}
