/*
 * Defines class-reference objects for the TRPG form and the TMap, TParty and TChar classes, plus
 * the TDir direction enum and the console question list. Each metaclass keeps one shared Instance
 * and records the type handle of the class it describes. Its static constructor sets Instance
 * first and then forces that class's own static constructor to run. Its virtual Create methods
 * build an instance from the given arguments and return it as object. Main hands
 * TRPG.MetaTRPG.Instance to Application.CreateForm to build the main form.
 */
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
        public partial class MetaTRPG : TForm.MetaTForm
        {
            /// <summary>
            /// The new modifier hides the TForm metaclass's Instance, so TRPG.MetaTRPG.Instance
            /// yields this subtype and not the parent's singleton.
            /// </summary>
            public static new TRPG.MetaTRPG Instance;

            public MetaTRPG()
            {
                // Ties this class reference to TRPG's runtime type. Of the four metaclasses here,
                // only this one also sets a parent, chaining to the TForm metaclass.
                FInstanceTypeHandle = typeof(TRPG).TypeHandle;
                FClassParent = TForm.MetaTForm.Instance;
            }
            
            static MetaTRPG()
            {
                // Instance is assigned before TRPG's class constructor is forced, so that
                // constructor already sees a non-null Instance.
                Instance = new TRPG.MetaTRPG();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TRPG).TypeHandle);
            }
            
            public override object Create(System.ComponentModel.Component AOwner)
            {
                // Returns the form as object, so callers must cast it back to TRPG.
                object instance = new TRPG(AOwner);
                return instance;
            }

            /// <summary>
            /// Forwards Dummy and CreateMode unchanged to the matching TRPG constructor. When
            /// omitted, they default to 0 and the default TCreateMode.
            /// </summary>
            public override object CreateNew(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] System.Int32 Dummy, [DefaultParameterValue(default(Borland.Vcl.TCreateMode))] [In] Borland.Vcl.TCreateMode CreateMode)
            {
                object instance = new TRPG(AOwner, Dummy, CreateMode);
                return instance;
            }
        }
    }
    /// <summary>
    /// Stored in one byte, with the four directions numbered 0 to 3.
    /// </summary>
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
        public partial class MetaTMap : Borland.Delphi.TClass
        {
            public static TMap.MetaTMap Instance;

            public MetaTMap()
            {
                // Unlike MetaTRPG, no FClassParent is set here.
                FInstanceTypeHandle = typeof(TMap).TypeHandle;
            }
            
            static MetaTMap()
            {
                Instance = new TMap.MetaTMap();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMap).TypeHandle);
            }
            
            public virtual object Create(System.String FileName)
            {
                // The file name is passed straight to the TMap constructor, with no check in this
                // method.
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
        public partial class MetaTParty : Borland.Delphi.TClass
        {
            public static TParty.MetaTParty Instance;

            public MetaTParty()
            {
                FInstanceTypeHandle = typeof(TParty).TypeHandle;
            }
            
            static MetaTParty()
            {
                Instance = new TParty.MetaTParty();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TParty).TypeHandle);
            }
            
            public virtual object Create(System.String Save)
            {
                // The Save string goes straight to TParty's constructor.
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
        public partial class MetaTChar : Borland.Delphi.TClass
        {
            public static TChar.MetaTChar Instance;

            public MetaTChar()
            {
                FInstanceTypeHandle = typeof(TChar).TypeHandle;
            }
            
            static MetaTChar()
            {
                Instance = new TChar.MetaTChar();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TChar).TypeHandle);
            }

            public virtual object Create(TCharInfo CCharInfo, TXP CXP, TAttributes CAttributes, TLevels CLevels, TEquipment CEquipment)
            {
                // The five parts are handed over in the same order the constructor takes them.
                object instance = new TChar(CCharInfo, CXP, CAttributes, CLevels, CEquipment);
                return instance;
            }
        }
    }
    /// <summary>
    ///   <para>The console questions that MECreateObjectButtonClick asks in turn.</para>
    /// </summary>
    internal sealed class ObjectQuestions
    {
        /// <summary>
        /// Index 0 asks for the name, 1 the image, 2 the action code, where 1 means talk, and 3 the
        /// message text.
        /// </summary>
        public static System.String[] QArray;

        static ObjectQuestions()
        {
            QArray = new System.String[] { "Object name:", "Object image:", "Object action (1 = talk):", "Object message:" };
        }
    }
}
