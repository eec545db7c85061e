// Stand-in for Borland's VCL.NET runtime (Borland.Vcl.Units): a class for each unit that the RPG
// names, with the unit routines that it calls. Not Borland's code.
using System;
using Borland.Vcl;

namespace Borland.Vcl.Units
{
    public sealed class Types { }
    public sealed class Messages { }
    public sealed class Variants { }
    public sealed class Classes { }
    public sealed class Graphics { }
    public sealed class Controls { }
    public sealed class Dialogs { }
    public sealed class StdCtrls { }
    public sealed class Tabs { }
    public sealed class Grids { }
    public sealed class ValEdit { }
    public sealed class Math { }
    public sealed class IniFiles { }
    public sealed class TypInfo { }
    public sealed class ComCtrls { }
    public sealed class ExtCtrls { }
    public sealed class ImgList { }
    public sealed class ActnList { }
    public sealed class ActnPopup { }
    public sealed class WinUtils { }

    public sealed class SysUtils
    {
        public static string IntToStr(int Value) => Value.ToString();

        public static string IntToStr(long Value) => Value.ToString();

        public static int StrToInt(string S)
        {
            int value;
            // int.TryParse rejects the '$' and '0x' hex forms that Delphi's StrToInt accepts.
            if (!int.TryParse(S, out value))
                throw new EConvertError("'" + S + "' is not a valid integer value");
            return value;
        }

        public static string ExtractFilePath(string FileName)
        {
            return FileName.Substring(0, FileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }
    }

    public sealed class Forms
    {
        public static TApplication Application = new TApplication();
    }

    public sealed class Menus
    {
        public static void ShortCutToKey(TShortCut ShortCut, ref ushort Key, ref TShiftState Shift)
        {
            Key = (ushort)((int)ShortCut & 0xFF);
            Shift = 0;
            if (((int)ShortCut & 0x2000) != 0) Shift |= TShiftState.ssShift;
            if (((int)ShortCut & 0x4000) != 0) Shift |= TShiftState.ssCtrl;
            if (((int)ShortCut & 0x8000) != 0) Shift |= TShiftState.ssAlt;
        }
    }
}
