using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.Runtime.InteropServices;

namespace RPGcode
{
    /// <summary>
    ///   <para>TRPG = class(TForm)</para>
    /// </summary>
    [TUnitNameAttribute(@"RPGcode")]
    public partial class TRPG : TForm
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisibleAttribute(false)]
        public partial class b : TForm.__n5b1e0a34e8ae09a62a0eb5a3
        {
            public static TRPG.b m;

            public b()
            {
                FInstanceTypeHandle = typeof(TRPG).TypeHandle;
                FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
            }
            
            static b()
            {
                m = new TRPG.b();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TRPG).TypeHandle);
            }
            
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
            {
                object instance = new TRPG(AOwner);
                return instance;
            }

            public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] System.Int32 Dummy, [DefaultParameterValue(default(Borland.Vcl.__n42ae3995bb5a27f8201ec102))] [In] Borland.Vcl.__n42ae3995bb5a27f8201ec102 CreateMode)
            {
                object instance = new TRPG(AOwner, Dummy, CreateMode);
                return instance;
            }
        }
    }
    public enum TDir : byte
    {
        dLEFT = 0,
        dRIGHT = 1,
        dUP = 2,
        dDOWN = 3
    }
    [TUnitNameAttribute(@"RPGcode")]
    public partial class TMap : System.IDisposable
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisibleAttribute(false)]
        public partial class c : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public static TMap.c n;

            public c()
            {
                FInstanceTypeHandle = typeof(TMap).TypeHandle;
            }
            
            static c()
            {
                n = new TMap.c();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMap).TypeHandle);
            }
            
            public virtual object __n44d8890f883820620ec58307(System.String FileName)
            {
                object instance = new TMap(FileName);
                return instance;
            }
        }
    }
    [TUnitNameAttribute(@"RPGcode")]
    public partial class TParty : System.IDisposable
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisibleAttribute(false)]
        public partial class d : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public static TParty.d o;

            public d()
            {
                FInstanceTypeHandle = typeof(TParty).TypeHandle;
            }
            
            static d()
            {
                o = new TParty.d();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TParty).TypeHandle);
            }
            
            public virtual object __n44d8890f883820620ec58307(System.String Save)
            {
                object instance = new TParty(Save);
                return instance;
            }
        }
    }
    [TUnitNameAttribute(@"RPGcode")]
    public partial class TChar : System.IDisposable
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisibleAttribute(false)]
        public partial class e : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public static TChar.e p;

            public e()
            {
                FInstanceTypeHandle = typeof(TChar).TypeHandle;
            }
            
            static e()
            {
                p = new TChar.e();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TChar).TypeHandle);
            }

            public virtual object __n44d8890f883820620ec58307(TCharInfo CCharInfo, TXP CXP, TAttributes CAttributes, TLevels CLevels, TEquipment CEquipment)
            {
                object instance = new TChar(CCharInfo, CXP, CAttributes, CLevels, CEquipment);
                return instance;
            }
        }
    }
    /// <summary>
    ///   <para>The console questions that MECreateObjectButtonClick asks in turn.</para>
    /// </summary>
    internal sealed class a
    {
        public static System.String[] QArray;

        static a()
        {
            QArray = new System.String[] { "Object name:", "Object image:", "Object action (1 = talk):", "Object message:" };
        }
    }
}
