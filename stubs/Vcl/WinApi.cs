// Stand-in for Windows (user32.dll, kernel32.dll) behind VCL.NET: the work of the entry points that
// stubs/Windows/windows.c hands on here: atoms, hot keys, SendMessage and TabbedTextOut.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Borland.Delphi;

namespace Borland.Vcl
{
    internal static class WinApi
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        private delegate ushort AddAtomProc(string Name);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate ushort DeleteAtomProc(ushort Atom);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int RegisterHotKeyProc(uint Wnd, int Id, uint Modifiers, uint Key);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int UnregisterHotKeyProc(uint Wnd, int Id);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SendMessageProc(uint Wnd, uint Msg, int WParam, int LParam);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        private delegate int TabbedTextOutProc(uint DC, int X, int Y, string Text, int Count, int TabCount, IntPtr TabStops, int TabOrigin);

        [DllImport("windows")]
        private static extern void SetHandler(int Index, Delegate Handler);

        private static readonly Delegate[] handlers =
        {
            new AddAtomProc(AddAtom), new DeleteAtomProc(DeleteAtom), new RegisterHotKeyProc(RegisterHotKey),
            new UnregisterHotKeyProc(UnregisterHotKey), new SendMessageProc(SendMessage), new TabbedTextOutProc(TabbedTextOut)
        };

        private static readonly Dictionary<string, ushort> atoms = new Dictionary<string, ushort>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<ushort, int> atomCounts = new Dictionary<ushort, int>();
        private static ushort nextAtom = 0xC000;
        private static readonly List<uint[]> hotKeys = new List<uint[]>();  // window, id, modifiers, key

        internal static void Register()
        {
            for (int i = 0; i < handlers.Length; i++)
                SetHandler(i, handlers[i]);
        }

        private static ushort AddAtom(string Name)
        {
            ushort atom;
            if (!atoms.TryGetValue(Name, out atom))
            {
                atoms[Name] = atom = nextAtom++;
                atomCounts[atom] = 0;
            }
            atomCounts[atom]++;
            return atom;
        }

        private static ushort DeleteAtom(ushort Atom)
        {
            if (!atomCounts.ContainsKey(Atom))
                return Atom;
            if (--atomCounts[Atom] == 0)
            {
                atomCounts.Remove(Atom);
                atoms.Remove(atoms.First(a => a.Value == Atom).Key);
            }
            return 0;
        }

        /// <summary>
        /// Hot keys here fire only for keys pressed in this program's forms, while Windows hot keys
        /// work in any application.
        /// </summary>
        private static int RegisterHotKey(uint Wnd, int Id, uint Modifiers, uint Key)
        {
            if (hotKeys.Exists(k => k[2] == Modifiers && k[3] == Key))
                return 0;
            hotKeys.Add(new[] { Wnd, (uint)Id, Modifiers, Key });
            return 1;
        }

        private static int UnregisterHotKey(uint Wnd, int Id) => hotKeys.RemoveAll(k => k[0] == Wnd && k[1] == (uint)Id);

        // PBM_SETBARCOLOR (1033) sets a progress bar's colour.
        private static int SendMessage(uint Wnd, uint Msg, int WParam, int LParam)
        {
            TProgressBar bar = Handles.Get(Wnd) as TProgressBar;
            if (Msg == 1033 && bar != null)
                bar.C.ForeColor = Handles.ToColor(LParam);
            // Any other message or window gets 0 and no effect, while Windows delivers the message
            // to the window's procedure.
            return 0;
        }

        // The text in the canvas's font and colour; each tab moves on to the next tab stop.
        private static int TabbedTextOut(uint DC, int X, int Y, string Text, int Count, int TabCount, IntPtr TabStops, int TabOrigin)
        {
            TCanvas canvas = (TCanvas)Handles.Get(DC);
            int[] stops = new int[TabCount];
            Marshal.Copy(TabStops, stops, 0, TabCount);
            string[] parts = Text.Substring(0, Math.Min(Count, Text.Length)).Split('\t');
            float x = X;
            canvas.Draw(g =>
            {
                using (Font font = canvas.Font.Make())
                    for (int i = 0; i < parts.Length; i++)
                    {
                        if (i > 0)
                            x = stops.Select(stop => (float)TabOrigin + stop).Where(stop => stop > x).DefaultIfEmpty(x).First();
                        g.DrawString(parts[i], font, new SolidBrush(Handles.ToColor((int)canvas.Font.Color)), x, Y);
                        x += g.MeasureString(parts[i], font).Width;
                    }
            });
            // Only the width is returned, while Windows returns the height in the high word and
            // the width in the low word.
            return (int)x - X;
        }

        // A key pressed in a form that is a registered hot key becomes WM_HOTKEY (786) for its window.
        internal static bool HotKey(Keys KeyData)
        {
            uint modifiers = ((KeyData & Keys.Alt) != 0 ? 1u : 0) | ((KeyData & Keys.Control) != 0 ? 2u : 0) | ((KeyData & Keys.Shift) != 0 ? 4u : 0);
            uint[] key = hotKeys.Find(k => k[2] == modifiers && k[3] == (uint)(KeyData & Keys.KeyCode));
            if (key == null)
                return false;
            object message = new TWMHotKey { Msg = 786, HotKey = (int)key[1] };
            TObjectHelper.Dispatch(Handles.Get(key[0]), ref message);
            return true;
        }
    }
}
