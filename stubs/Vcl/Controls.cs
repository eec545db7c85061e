// Stand-in for Borland's VCL.NET runtime (Borland.Vcl): the controls that the RPG's form holds,
// each a VCL class over its Windows Forms control, and the types of their events. Not Borland's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Borland.Vcl
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class HWNDAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class HDCAttribute : Attribute { }

    [Flags]
    public enum TShiftState { ssShift = 1, ssAlt = 2, ssCtrl = 4 }

    public enum TShortCut : ushort { }

    public enum TMouseButton { }

    [Flags]
    public enum TGridDrawState { }

    [Flags]
    public enum TOwnerDrawState { odSelected = 1 }

    public enum TScrollStyle { ssNone, ssHorizontal, ssVertical }

    public enum TCloseAction { caNone, caHide, caFree }

    public struct TWMHotKey
    {
        public int Msg;
        public int HotKey;
    }

    public delegate void TNotifyEvent(object Sender);
    public delegate void TDrawItemEvent(TWinControl Control, int Index, TRect Rect, TOwnerDrawState State);
    public delegate void TDrawCellEvent(object Sender, int ACol, int ARow, TRect Rect, TGridDrawState State);
    public delegate void TCloseEvent(object Sender, ref TCloseAction Action);

    public class TComponent : Component { }

    public class TControl : TComponent
    {
        internal Control C;

        internal TControl(Control C)
        {
            this.C = C;
        }

        public int Left { get { return C.Left; } set { C.Left = value; } }
        public int Top { get { return C.Top; } set { C.Top = value; } }
        public int Width { get { return C.Width; } set { C.Width = value; } }
        public int Height { get { return C.Height; } set { C.Height = value; } }
        public bool Visible { get { return visible; } set { C.Visible = visible = value; } }
        private bool visible = true;
        public bool Enabled { get { return C.Enabled; } set { C.Enabled = value; } }
        public string Caption { get { return C.Text; } set { C.Text = value; } }
        /// <summary>
        /// Handle is a number that Handles gives each object in order of first use, starting at 1,
        /// not a window handle from Windows as in VCL.
        /// </summary>
        public uint Handle => Handles.Of(this);
        /// <summary>
        /// Hint can only be set here, while VCL's Hint can also be read.
        /// </summary>
        public string Hint { set { hints.SetToolTip(C, value); } }
        private static readonly ToolTip hints = new ToolTip();
    }

    public class TWinControl : TControl
    {
        internal TWinControl(Control C) : base(C) { }

        public void SetFocus() => C.Focus();
    }

    public class TStrings
    {
        private readonly Action<string> add;
        private readonly Func<int, string> get;

        internal TStrings(Action<string> Add, Func<int, string> Get)
        {
            add = Add;
            get = Get;
        }

        public void Add(string S) => add(S);

        public string get_Strings(int Index) => get(Index);

        internal static TStrings Of(TabControl Tabs) => new TStrings(s => Tabs.TabPages.Add(s), i => Tabs.TabPages[i].Text);
    }

    public class TButton : TWinControl
    {
        public TNotifyEvent OnClick;

        public TButton() : base(new Button())
        {
            C.Click += (s, e) => OnClick?.Invoke(this);
        }
    }

    public class TCheckBox : TWinControl
    {
        public TNotifyEvent OnClick;

        public TCheckBox() : base(new CheckBox())
        {
            ((CheckBox)C).CheckedChanged += (s, e) => OnClick?.Invoke(this);
        }

        public bool Checked { get { return ((CheckBox)C).Checked; } set { ((CheckBox)C).Checked = value; } }
    }

    public class TEdit : TWinControl
    {
        public TEdit() : base(new TextBox()) { }

        public string Text { get { return C.Text; } set { C.Text = value; } }

        public void Clear() => C.Text = "";
    }

    public class TTextAttributes
    {
        private readonly RichTextBox box;
        private TColor color;
        private TFontStyles style;

        internal TTextAttributes(RichTextBox Box)
        {
            box = Box;
        }

        public TColor Color { set { color = value; Apply(); } }
        public TFontStyles Style { set { style = value; Apply(); } }

        // Gives the selected text these attributes.
        internal void Apply()
        {
            box.SelectionColor = Handles.ToColor((int)color);
            box.SelectionFont = new Font(box.Font, (FontStyle)style);
        }
    }

    public class TRichEdit : TWinControl
    {
        public TStrings Lines;
        public TTextAttributes SelAttributes;
        public TNotifyEvent OnChange;
        private readonly RichTextBox box = new RichTextBox();

        public TRichEdit() : base(null)
        {
            C = box;
            box.ScrollBars = RichTextBoxScrollBars.None;
            SelAttributes = new TTextAttributes(box);
            Lines = new TStrings(AddLine, i => box.Lines[i]);
            box.TextChanged += (s, e) => OnChange?.Invoke(this);
        }

        private void AddLine(string S)
        {
            int start = box.TextLength;
            box.Select(start, 0);
            box.SelectedText = (start > 0 ? "\n" : "") + S;
            box.Select(start, box.TextLength - start);
            SelAttributes.Apply();
            box.Select(box.TextLength, 0);
        }

        public TScrollStyle ScrollBars { set { box.ScrollBars = (RichTextBoxScrollBars)value; } }

        public int SelStart { get { return box.SelectionStart; } set { box.SelectionStart = value; } }
        public int SelLength { get { return box.SelectionLength; } set { box.SelectionLength = value; } }

        public void Clear() => box.Clear();

        // WM_VSCROLL (277) with SB_LINEDOWN (1): the line below the last one in sight comes into sight.
        public int Perform(int Msg, int WParam, int LParam)
        {
            if (Msg == 277 && WParam == 1)
            {
                int last = box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new Point(1, box.ClientSize.Height - 1)));
                box.Select(box.GetFirstCharIndexFromLine(Math.Min(last + 1, box.GetLineFromCharIndex(box.TextLength))), 0);
                box.ScrollToCaret();
            }
            // Any other message, or another scroll code, does nothing and gives 0, while VCL's
            // Perform hands every message to the control's window procedure and returns its
            // result.
            return 0;
        }
    }

    public class TListBox : TWinControl
    {
        public TStrings Items;
        public TCanvas Canvas = new TCanvas();
        public TNotifyEvent OnClick;
        private TDrawItemEvent onDrawItem;
        private readonly ListBox box = new ListBox();

        public TListBox() : base(null)
        {
            C = box;
            Items = new TStrings(s => box.Items.Add(s), i => (string)box.Items[i]);
            box.Click += (s, e) => OnClick?.Invoke(this);
            box.DrawItem += (s, e) =>
            {
                if (e.Index < 0)
                    return;
                // As VCL does, the canvas starts each item with the control's brush and font.
                Canvas.Graphics = e.Graphics;
                Canvas.Brush = new TBrush();
                Canvas.Font = new TFont();
                Rectangle r = e.Bounds;
                // Only odSelected is ever passed in State, while VCL also sets flags such as
                // odFocused.
                onDrawItem(this, e.Index, new TRect { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom }, (e.State & DrawItemState.Selected) != 0 ? TOwnerDrawState.odSelected : 0);
                Canvas.Graphics = null;
            };
        }

        public TDrawItemEvent OnDrawItem
        {
            get { return onDrawItem; }
            // Setting the handler makes the list owner-drawn, while VCL calls OnDrawItem only when
            // Style is an owner-draw style.
            set { onDrawItem = value; box.DrawMode = DrawMode.OwnerDrawFixed; }
        }

        public int ItemIndex { get { return box.SelectedIndex; } set { box.SelectedIndex = value; } }

        public void Clear() => box.Items.Clear();
    }

    public class TStringGrid : TWinControl
    {
        public TCanvas Canvas = new TCanvas();
        public TDrawCellEvent OnDrawCell;
        public int ColCount = 5;
        public int DefaultRowHeight = 24;
        private int rowCount = 5;
        private readonly Dictionary<int, int> widths = new Dictionary<int, int>();
        private readonly Dictionary<int, string> cells = new Dictionary<int, string>();
        private readonly VScrollBar bar = new VScrollBar { Dock = DockStyle.Right };

        public TStringGrid() : base(new Panel { BorderStyle = BorderStyle.Fixed3D, BackColor = System.Drawing.Color.White })
        {
            C.Controls.Add(bar);
            C.Paint += PaintCells;
            C.Resize += (s, e) => Fit();
            bar.ValueChanged += (s, e) => C.Invalidate();
        }

        public int RowCount { get { return rowCount; } set { rowCount = value; Fit(); } }

        public void set_ColWidths(int Index, int Value)
        {
            widths[Index] = Value;
            C.Invalidate();
        }

        public void set_Cells(int ACol, int ARow, string Value)
        {
            cells[ARow * ColCount + ACol] = Value;
            C.Invalidate();
        }

        // The scroll bar shows when the rows do not fit.
        private void Fit()
        {
            int rows = C.ClientSize.Height / (DefaultRowHeight + 1);
            bar.Visible = rowCount > rows;
            bar.Maximum = Math.Max(rowCount - 1, 0);
            bar.LargeChange = Math.Max(rows, 1);
            C.Invalidate();
        }

        // Each cell in sight: its text, then OnDrawCell.
        private void PaintCells(object Sender, PaintEventArgs e)
        {
            Canvas.Graphics = e.Graphics;
            for (int row = bar.Visible ? bar.Value : 0, y = 0; row < rowCount && y < C.ClientSize.Height; row++, y += DefaultRowHeight + 1)
                for (int col = 0, x = 0; col < ColCount; col++)
                {
                    int width;
                    if (!widths.TryGetValue(col, out width))
                        width = 64;
                    TRect rect = new TRect { Left = x, Top = y, Right = x + width, Bottom = y + DefaultRowHeight };
                    e.Graphics.SetClip(rect.R);
                    // Every cell is painted white in the default font; no cell is fixed here,
                    // unlike VCL, whose first row and column are fixed by default and drawn in
                    // FixedColor.
                    Canvas.Brush = new TBrush();
                    Canvas.Font = new TFont();
                    Canvas.FillRect(rect);
                    string text;
                    if (cells.TryGetValue(row * ColCount + col, out text))
                        Canvas.TextOut(x + 2, y + 2, text);
                    // State is always 0 here, while VCL passes flags such as gdFixed, gdSelected
                    // and gdFocused.
                    OnDrawCell?.Invoke(this, col, row, rect, 0);
                    e.Graphics.ResetClip();
                    x += width + 1;
                }
            Canvas.Graphics = null;
        }
    }

    // Tabs over a client area that holds the child controls.
    public class TTabControl : TWinControl
    {
        public TStrings Tabs;
        public TNotifyEvent OnChange;
        private readonly TabControl strip = new TabControl { Dock = DockStyle.Top, Height = 22, SizeMode = TabSizeMode.Fixed, ItemSize = new Size(34, 18) };

        public TTabControl() : base(new Panel { BorderStyle = BorderStyle.FixedSingle })
        {
            C.Controls.Add(strip);
            Tabs = TStrings.Of(strip);
            strip.SelectedIndexChanged += (s, e) => OnChange?.Invoke(this);
        }

        public int TabIndex { get { return strip.SelectedIndex; } set { strip.SelectedIndex = value; } }
    }

    public class TTabSet : TWinControl
    {
        public TStrings Tabs;
        public TNotifyEvent OnClick;

        public TTabSet() : base(new TabControl())
        {
            Tabs = TStrings.Of((TabControl)C);
            ((TabControl)C).SelectedIndexChanged += (s, e) => OnClick?.Invoke(this);
        }

        public int TabIndex { get { return ((TabControl)C).SelectedIndex; } set { ((TabControl)C).SelectedIndex = value; } }
    }

    public class TBevel : TControl
    {
        public TBevel() : base(new Panel { BorderStyle = BorderStyle.Fixed3D }) { }
    }

    public class TImage : TControl
    {
        public TPicture Picture = new TPicture();

        public TImage() : base(new PictureBox())
        {
            Picture.Box = (PictureBox)C;
        }
    }

    public class TProgressBar : TWinControl
    {
        public TProgressBar() : base(new ProgressBar()) { }

        // Kept within its range, as the common control keeps it.
        public int Position
        {
            get { return ((ProgressBar)C).Value; }
            set { ProgressBar bar = (ProgressBar)C; bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value)); }
        }
    }

    public class TImageList : TComponent
    {
        public int Width = 16;
        public int Height = 16;
        private readonly List<Bitmap> images = new List<Bitmap>();

        // The images, side by side in one bitmap, as the form file holds them.
        public byte[] Bitmap
        {
            set
            {
                using (Bitmap strip = new Bitmap(new MemoryStream(value)))
                    for (int x = 0; x + Width <= strip.Width; x += Width)
                    {
                        Bitmap image = new Bitmap(Width, Height);
                        using (Graphics g = Graphics.FromImage(image))
                            g.DrawImage(strip, new Rectangle(0, 0, Width, Height), new Rectangle(x, 0, Width, Height), GraphicsUnit.Pixel);
                        images.Add(image);
                    }
            }
        }

        /// <summary>
        /// Enabled is ignored: a false value draws the image as it is, while VCL draws it greyed.
        /// </summary>
        public void Draw(TCanvas Canvas, int X, int Y, int Index, bool Enabled)
        {
            if (Index >= 0 && Index < images.Count)
                Canvas.Draw(g => g.DrawImage(images[Index], X, Y, Width, Height));
        }
    }
}
