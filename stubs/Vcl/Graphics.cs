// Stand-in for Borland's VCL.NET runtime (Borland.Vcl): TRect, TColor, TCanvas, TBitmap and TPicture
// over System.Drawing. Not Borland's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Borland.Vcl
{
    public struct TRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        internal Rectangle R => Rectangle.FromLTRB(Left, Top, Right, Bottom);
    }

    // Delphi's $00BBGGRR colours.
    public enum TColor
    {
        clBlack = 0x000000,
        clMaroon = 0x000080,
        clGreen = 0x008000,
        clRed = 0x0000FF,
        clYellow = 0x00FFFF,
        clBlue = 0xFF0000,
        clSilver = 0xC0C0C0,
        clMoneyGreen = 0xC0DCC0,
        clSkyBlue = 0xF0CAA6,
        clWhite = 0xFFFFFF
    }

    public enum TBrushStyle { bsSolid, bsClear }

    [Flags]
    public enum TFontStyles { fsBold = 1 }

    // The handles (HWND, HDC) that the Windows stand-in is given: a number for each object.
    internal static class Handles
    {
        private static readonly List<object> objects = new List<object>();

        internal static uint Of(object Obj)
        {
            if (!objects.Contains(Obj))
                objects.Add(Obj);
            return (uint)objects.IndexOf(Obj) + 1;
        }

        internal static object Get(uint Handle) => Handle >= 1 && Handle <= objects.Count ? objects[(int)Handle - 1] : null;

        internal static Color ToColor(int Color) => System.Drawing.Color.FromArgb(Color & 0xFF, (Color >> 8) & 0xFF, (Color >> 16) & 0xFF);
    }

    public class TBrush
    {
        public TColor Color = TColor.clWhite;
        public TBrushStyle Style;
    }

    public class TFont
    {
        public TColor Color = TColor.clBlack;
        public TFontStyles Style;
        internal Font Make() => new Font(System.Windows.Forms.Control.DefaultFont, (FontStyle)Style);
    }

    public class TCanvas
    {
        private const int SRCAND = 0x8800C6;
        private const int SRCPAINT = 0xEE0086;

        public TBrush Brush = new TBrush();
        public TFont Font = new TFont();
        public int CopyMode = 0xCC0020;
        internal Bitmap Bitmap;      // a canvas that keeps what is drawn on it
        internal Graphics Graphics;  // a canvas of a control while it paints
        internal Action Changed;

        public uint Handle => Handles.Of(this);

        internal void Draw(Action<Graphics> Paint)
        {
            if (Graphics != null)
                Paint(Graphics);
            else
                using (Graphics g = Graphics.FromImage(Bitmap))
                    Paint(g);
            Changed?.Invoke();
        }

        public void FillRect(TRect Rect)
        {
            if (Brush.Style == TBrushStyle.bsSolid)
                Draw(g => g.FillRectangle(new SolidBrush(Handles.ToColor((int)Brush.Color)), Rect.R));
        }

        public void TextOut(int X, int Y, string Text)
        {
            Draw(g =>
            {
                using (Font font = Font.Make())
                {
                    if (Brush.Style == TBrushStyle.bsSolid)
                        g.FillRectangle(new SolidBrush(Handles.ToColor((int)Brush.Color)), new RectangleF(new PointF(X, Y), g.MeasureString(Text, font)));
                    g.DrawString(Text, font, new SolidBrush(Handles.ToColor((int)Font.Color)), X, Y);
                }
            });
        }

        public void CopyRect(TRect Dest, TCanvas Canvas, TRect Source)
        {
            Rectangle dest = Dest.R, source = Source.R;
            // Any CopyMode other than these two is drawn as a plain copy, while VCL hands the mode
            // itself to the Windows blit.
            if (CopyMode != SRCAND && CopyMode != SRCPAINT)
            {
                // Only the part of Source that lies in the bitmap is copied, to its place in Dest.
                float sx = (float)dest.Width / source.Width, sy = (float)dest.Height / source.Height;
                Rectangle part = Rectangle.Intersect(source, new Rectangle(Point.Empty, Canvas.Bitmap.Size));
                if (part.Width > 0 && part.Height > 0)
                    Draw(g =>
                    {
                        g.InterpolationMode = InterpolationMode.NearestNeighbor;
                        g.DrawImage(Canvas.Bitmap, new RectangleF(dest.Left + (part.Left - source.Left) * sx, dest.Top + (part.Top - source.Top) * sy, part.Width * sx, part.Height * sy), part, GraphicsUnit.Pixel);
                    });
                return;
            }
            // SRCAND and SRCPAINT: each pixel of the bitmap is and-ed or or-ed with the source's.
            Rectangle d = Rectangle.Intersect(Rectangle.Intersect(dest, new Rectangle(Point.Empty, Bitmap.Size)), new Rectangle(dest.Left - source.Left, dest.Top - source.Top, Canvas.Bitmap.Width, Canvas.Bitmap.Height));
            if (d.Width <= 0 || d.Height <= 0)
                return;
            Rectangle s = new Rectangle(d.Left + source.Left - dest.Left, d.Top + source.Top - dest.Top, d.Width, d.Height);
            // Whole bitmaps are locked: libgdiplus writes a locked part back to the wrong place.
            BitmapData target = Bitmap.LockBits(new Rectangle(Point.Empty, Bitmap.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData data = Canvas.Bitmap.LockBits(new Rectangle(Point.Empty, Canvas.Bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] row = new int[d.Width], pixels = new int[d.Width];
            for (int y = 0; y < d.Height; y++)
            {
                IntPtr line = target.Scan0 + (d.Top + y) * target.Stride + d.Left * 4;
                Marshal.Copy(line, row, 0, d.Width);
                Marshal.Copy(data.Scan0 + (s.Top + y) * data.Stride + s.Left * 4, pixels, 0, d.Width);
                for (int x = 0; x < d.Width; x++)
                    row[x] = CopyMode == SRCAND ? row[x] & pixels[x] : row[x] | pixels[x];
                Marshal.Copy(row, 0, line, d.Width);
            }
            Canvas.Bitmap.UnlockBits(data);
            Bitmap.UnlockBits(target);
            Changed?.Invoke();
        }
    }

    public class TBitmap
    {
        public TCanvas Canvas = new TCanvas();
        /// <summary>
        /// Transparent is kept, but nothing here reads it, while VCL draws a transparent bitmap
        /// without its transparent colour.
        /// </summary>
        public bool Transparent;

        public TBitmap()
        {
            // A new bitmap is 1 by 1 pixel here, because a Bitmap cannot be 0 by 0, while VCL's
            // starts at 0 by 0.
            Canvas.Bitmap = new Bitmap(1, 1);
        }

        public int Width
        {
            get { return Canvas.Bitmap.Width; }
            set { Resize(value, Canvas.Bitmap.Height); }
        }

        public int Height
        {
            get { return Canvas.Bitmap.Height; }
            set { Resize(Canvas.Bitmap.Width, value); }
        }

        private void Resize(int Width, int Height)
        {
            // Resizing drops the old picture and gives a blank bitmap, while VCL keeps the part of
            // the existing image that still fits.
            Canvas.Bitmap.Dispose();
            Canvas.Bitmap = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
        }

        public void LoadFromFile(string FileName)
        {
            Canvas.Bitmap.Dispose();
            Canvas.Bitmap = TPicture.Load(FileName);
        }

        public void Free()
        {
            Canvas.Bitmap.Dispose();
        }
    }

    public class TPicture
    {
        internal System.Windows.Forms.PictureBox Box;

        internal static Bitmap Load(string FileName)
        {
            using (Bitmap file = new Bitmap(Paths.Local(FileName)))
                return new Bitmap(file);
        }

        public void LoadFromFile(string FileName)
        {
            Box.Image = Load(FileName);
        }
    }
}
