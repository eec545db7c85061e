/*
 * Sets up program start and the game's shared global state. Each unit class's static constructor
 * forces the static constructors of the units it depends on in a fixed order, then calls its empty
 * data-slot initializer. The runtime runs each class constructor only once, so units listed in
 * several chains are set up a single time. The RPGcode unit holds the globals: the main form,
 * character, party, map, save name, key codes, message text, mode and question counter. Main
 * initializes the application, builds the main form through its metaclass, stores it in
 * RPGcode.RPG and enters the message loop.
 */
using Borland.Vcl.Units;
using System;
using System.Runtime.InteropServices;

namespace RPGcode
{
    /// <summary>
    /// Auto layout lets the runtime reorder these fields, so this struct cannot be marshaled to
    /// unmanaged code.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct TKeyID
    {
        /// <summary>
        /// All ten codes start at zero as struct defaults, and nothing in this file assigns them.
        /// </summary>
        public int Enter;
        public int Ctrl;
        public int Up;
        public int Down;
        public int Left;
        public int Right;
        public int Dirt;
        public int Wall;
        public int Door;
        public int Roof;

        static TKeyID()
        {
            // Touching TKeyID forces the RPGcode unit's constructor first, so the global KeyID
            // field and the other globals are set up before this struct is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RPGcode.Units.RPGcode).TypeHandle);
        }
    }
}

namespace Borland.Vcl.Units
{
    /// <summary>
    /// Holds the Win32 imports used by the program. Window and device-context handles are declared
    /// as 32-bit unsigned values.
    /// </summary>
    internal sealed class Windows
    {
        /// <summary>
        /// SetLastError is true, so after a zero (failed) atom result, Marshal.GetLastWin32Error
        /// gives the cause.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute(@"kernel32.dll", EntryPoint = "GlobalAddAtom", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute]
        internal static extern System.UInt16 GlobalAddAtom(System.String lpString);
        /// <summary>
        /// Returns zero on success and returns nAtom unchanged on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute(@"kernel32.dll", EntryPoint = "GlobalDeleteAtom", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute]
        internal static extern System.UInt16 GlobalDeleteAtom(System.UInt16 nAtom);
        /// <summary>
        /// A nonzero LongBool means the hot key was registered. The same hWnd and id must later be
        /// passed to UnregisterHotKey.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute(@"user32.dll", EntryPoint = "RegisterHotKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute]
        internal static extern Borland.Delphi.LongBool RegisterHotKey([Borland.Vcl.HWND] System.UInt32 hWnd, System.Int32 id, System.UInt32 fsModifiers, System.UInt32 vk);
        /// <summary>
        /// Sends the message and waits for the window procedure, returning its Int32 result.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute(@"user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute]
        internal static extern System.Int32 SendMessage([Borland.Vcl.HWND] System.UInt32 hWnd, System.UInt32 Msg, System.Int32 wParam, System.Int32 lParam);
        /// <summary>
        /// nCount is the number of characters to draw. Tab stops are only read. The result packs
        /// the text height in the high word and the width in the low word.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute(@"user32.dll", EntryPoint = "TabbedTextOut", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute]
        internal static extern System.Int32 TabbedTextOut([Borland.Vcl.HDC] System.UInt32 hDC, System.Int32 X, System.Int32 Y, System.String lpString, System.Int32 nCount, System.Int32 nTabPositions, [System.Runtime.InteropServices.In] System.Int32[] lpnTabStopPositions, System.Int32 nTabOrigin);
        [System.Runtime.InteropServices.DllImportAttribute(@"user32.dll", EntryPoint = "UnregisterHotKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurityAttribute]
        internal static extern Borland.Delphi.LongBool UnregisterHotKey([Borland.Vcl.HWND] System.UInt32 hWnd, System.Int32 id);
        
        static Windows()
        {
            // Runs System and then Types before this unit's own data slots are filled.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Types).TypeHandle);
            __initialize_data_slots();
        }
        
        /// <summary>
        ///   <para>Initializes the unit data slots.</para>
        /// </summary>
        internal static void __initialize_data_slots()
        {
        }
    }
    internal sealed class CommCtrl
    {
        static CommCtrl()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Types).TypeHandle);
            // Windows is forced here and again by ActiveX below. The runtime runs its class
            // constructor only once, so the repeat does nothing.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Messages).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ActiveX).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinUtils).TypeHandle);
            __initialize_data_slots();
        }
        
        /// <summary>
        ///   <para>Initializes the unit data slots.</para>
        /// </summary>
        internal static void __initialize_data_slots()
        {
        }
    }
    internal sealed class ActiveX
    {
        static ActiveX()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Messages).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Types).TypeHandle);
            __initialize_data_slots();
        }
        
        /// <summary>
        ///   <para>Initializes the unit data slots.</para>
        /// </summary>
        internal static void __initialize_data_slots()
        {
        }
    }
}

namespace RPGcode.Units
{
    /// <summary>
    /// Holds the game's global state, shared through public static fields.
    /// </summary>
    public sealed class RPGcode
    {
        /// <summary>
        /// Stays null until Main stores the form built by CreateForm.
        /// </summary>
        public static TRPG RPG;
        public static TChar Character;
        public static TParty Party;
        public static TMap Map;
        /// <summary>
        /// Defaults to "Save1" in the static constructor.
        /// </summary>
        public static System.String SaveGame;
        public static TKeyID KeyID;
        public static System.String CMessage;
        /// <summary>
        /// CMode and QList both start at 0.
        /// </summary>
        public static System.Int32 CMode;
        public static System.Int32 QList;
        static RPGcode()
        {
            // Plain values are set before any dependency unit is forced, so they are ready even if
            // a dependency reaches back into this class.
            SaveGame = "Save1";
            CMode = 0;
            QList = 0;
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Messages).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Graphics).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Controls).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Dialogs).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.StdCtrls).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Tabs).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Grids).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ValEdit).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Math).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.IniFiles).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.TypInfo).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ComCtrls).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ExtCtrls).TypeHandle);
            // CommCtrl in turn forces Windows, Messages, ActiveX and WinUtils. Units already set
            // up earlier in this list are not run again.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.CommCtrl).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ImgList).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Menus).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ActnList).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ActnPopup).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Types).TypeHandle);
            // Runs last, once every listed unit has been set up.
            __initialize_data_slots();
        }

        /// <summary>
        ///   <para>Initializes the unit data slots.</para>
        /// </summary>
        public static void __initialize_data_slots()
        {
        }
    }
}

namespace RPGProj.Units
{
    public sealed class RPGProj
    {
        
        /// <summary>
        /// Because Main belongs to this class, this constructor runs before Main's body. That
        /// brings up System, SysUtils, Forms and the RPGcode globals first.
        /// </summary>
        static RPGProj()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RPGcode.Units.RPGcode).TypeHandle);
        }
        /// <summary>
        /// VCL forms expect a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Must be called before any form is created.
            Borland.Vcl.Units.Forms.Application.Initialize();
            // RPG is still null here. The variable only carries the slot that CreateForm fills by
            // reference.
            object form = RPGcode.Units.RPGcode.RPG;
            // The metaclass tells CreateForm which class to build. As the first form created this
            // way, TRPG becomes the application's main form.
            Borland.Vcl.Units.Forms.Application.CreateForm(RPGcode.TRPG.MetaTRPG.Instance, ref form);
            // The as cast gives null if the created object is not a TRPG.
            RPGcode.Units.RPGcode.RPG = form as RPGcode.TRPG;
            // Runs the message loop, and returns only once the main form closes.
            Borland.Vcl.Units.Forms.Application.Run();
        }
    }
}
