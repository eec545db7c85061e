// Stand-in for Borland's VCL.NET runtime (Borland.Vcl): TForm, which reads its form file (.nfm), and
// TApplication, over Windows Forms. Not Borland's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Borland.Delphi;

namespace Borland.Vcl
{
    public enum TCreateMode { }

    public class TForm : TWinControl
    {
        // TForm's metaclass (TFormClass).
        public class MetaTForm : TClass
        {
            public static MetaTForm Instance = new MetaTForm();

            public MetaTForm()
            {
                FInstanceTypeHandle = typeof(TForm).TypeHandle;
            }

            /// <summary>
            /// Both constructors ignore AOwner, so nothing owns or frees the form. In VCL, the
            /// owner frees the components it owns.
            /// </summary>
            public virtual object Create(Component AOwner) => new TForm(AOwner);

            public virtual object CreateNew(Component AOwner, int Dummy, TCreateMode CreateMode) => new TForm(AOwner, Dummy, CreateMode);
        }

        private class Window : Form
        {
            internal TForm Vcl;

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData) => WinApi.HotKey(keyData) || base.ProcessCmdKey(ref msg, keyData);

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.DrawImageUnscaled(Vcl.Canvas.Bitmap, 0, 0);
            }
        }

        public TCanvas Canvas = new TCanvas();
        public TNotifyEvent OnCreate;
        public TCloseEvent OnClose;

        // Made without the form file.
        public TForm(Component AOwner, int Dummy, TCreateMode CreateMode) : base(new Window())
        {
            ((Window)C).Vcl = this;
            Canvas.Bitmap = new Bitmap(1, 1);
            Canvas.Changed = C.Invalidate;
            ((Window)C).FormClosing += (s, e) =>
            {
                TCloseAction action = TCloseAction.caFree;
                // The action that OnClose sets is ignored here, and the window closes anyway. In
                // VCL, caNone keeps the form open and caHide hides it.
                OnClose?.Invoke(this, ref action);
            };
        }

        // Made from the form file, then OnCreate.
        public TForm(Component AOwner) : this(AOwner, 0, 0)
        {
            string unit = GetType().GetCustomAttributes<TUnitNameAttribute>().First().UnitName;
            using (StreamReader file = new StreamReader(GetType().Assembly.GetManifestResourceStream(unit + ".nfm")))
                new FormFile(file.ReadToEnd(), this).ReadObject(null);
            OnCreate?.Invoke(this);
        }

        public int ClientWidth { get { return ((Form)C).ClientSize.Width; } set { ((Form)C).ClientSize = new Size(value, ((Form)C).ClientSize.Height); Fit(); } }
        public int ClientHeight { get { return ((Form)C).ClientSize.Height; } set { ((Form)C).ClientSize = new Size(((Form)C).ClientSize.Width, value); Fit(); } }

        // The canvas keeps what is drawn on it, over the whole client area.
        private void Fit()
        {
            Canvas.Bitmap.Dispose();
            Canvas.Bitmap = new Bitmap(Math.Max(ClientWidth, 1), Math.Max(ClientHeight, 1));
        }

        internal Form Form => (Form)C;
    }

    // Delphi's text form format: object Name: TClass, Prop = value lines, nested objects, end.
    internal class FormFile
    {
        private readonly List<string> tokens;
        private readonly TForm form;
        private int pos;

        internal FormFile(string Text, TForm Form)
        {
            tokens = Regex.Matches(Text, @"'(?:[^']|'')*'|\{[^}]*\}|[-\w.]+|\S").Cast<Match>().Select(m => m.Value).ToList();
            form = Form;
        }

        private string Next() => tokens[pos++];

        internal void ReadObject(TControl Parent)
        {
            Next();
            string name = Next();
            Next();
            string className = Next();
            object obj = form;
            if (Parent != null)
            {
                obj = Activator.CreateInstance(typeof(TForm).Assembly.GetType("Borland.Vcl." + className));
                form.GetType().GetField(name).SetValue(form, obj);
                TControl control = obj as TControl;
                if (control != null)
                {
                    Parent.C.Controls.Add(control.C);
                    control.C.BringToFront();
                    // Windows are made with their controls, as in VCL: Mono's RichTextBox drops its formatting when its window is made later.
                    IntPtr window = control.C.Handle;
                }
            }
            while (tokens[pos] != "end")
            {
                if (tokens[pos] == "object")
                    ReadObject(obj as TControl);
                else
                {
                    string property = Next();
                    Next();
                    Set(obj, property, ReadValue());
                }
            }
            pos++;
        }

        private object ReadValue()
        {
            string token = Next();
            int number;
            if (token == "(")
            {
                List<object> items = new List<object>();
                while (tokens[pos] != ")")
                    items.Add(ReadValue());
                pos++;
                return items;
            }
            if (token.StartsWith("'"))
                return token.Substring(1, token.Length - 2).Replace("''", "'");
            if (token.StartsWith("{"))
            {
                string hex = Regex.Replace(token, @"[{}\s]", "");
                return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            }
            return int.TryParse(token, out number) ? (object)number : token;
        }

        private void Set(object Obj, string Path, object Value)
        {
            string[] names = Path.Split('.');
            foreach (string name in names.Take(names.Length - 1))
                Obj = (Obj.GetType().GetProperty(name)?.GetValue(Obj)) ?? Obj.GetType().GetField(name).GetValue(Obj);
            if (Value is List<object>)
            {
                foreach (object item in (List<object>)Value)
                    ((TStrings)Obj).Add((string)item);
                return;
            }
            PropertyInfo property = Obj.GetType().GetProperty(names.Last());
            FieldInfo field = Obj.GetType().GetField(names.Last());
            Type type = property?.PropertyType ?? field.FieldType;
            if (typeof(Delegate).IsAssignableFrom(type))
                Value = Delegate.CreateDelegate(type, form, (string)Value);
            else if (type.IsEnum)
                Value = Enum.Parse(type, (string)Value);
            else if (type != typeof(byte[]))
                Value = Convert.ChangeType(Value, type);
            if (property != null)
                property.SetValue(Obj, Value);
            else
                field.SetValue(Obj, Value);
        }
    }

    public class TApplication : Component
    {
        private TForm mainForm;

        public TApplication()
        {
            WinApi.Register();
        }

        public string ExeName => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName);

        public void Initialize() { }

        // The first form made is the main form.
        public void CreateForm(TForm.MetaTForm InstanceClass, ref object Reference)
        {
            Reference = InstanceClass.Create(this);
            if (mainForm == null)
                mainForm = (TForm)Reference;
        }

        // Until the main form closes; an exception out of an event handler is shown, and the program goes on.
        public void Run()
        {
            System.Windows.Forms.Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message, mainForm.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            System.Windows.Forms.Application.Run(mainForm.Form);
        }
    }
}
