// Stand-in for Borland's VCL.NET runtime (Borland.Delphi): the attributes, the TObject metaclass,
// TObjectHelper and the System unit that the decompiled RPG uses. Not Borland's code.
using System;
using System.Linq;
using System.Reflection;

namespace Borland.Delphi
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TUnitNameAttribute : Attribute
    {
        public TUnitNameAttribute(string UnitName) { this.UnitName = UnitName; }
        public string UnitName;
    }

    public class TMethodAttribute : Attribute
    {
        public TMethodAttribute(uint Kind) { }
    }

    public class TAliasTypeAttribute : Attribute
    {
        public TAliasTypeAttribute(Type AliasType) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MessageMethodAttribute : Attribute
    {
        public MessageMethodAttribute(int Index) { this.Index = Index; }
        public int Index;
    }

    public struct LongBool
    {
        public int Value;
    }

    // TObject's metaclass.
    public class TClass
    {
        public RuntimeTypeHandle FInstanceTypeHandle;
        public TClass FClassParent;
        internal Type InstanceType => Type.GetTypeFromHandle(FInstanceTypeHandle);
    }

    public static class TObjectHelper
    {
        public static void Free(object Self)
        {
            (Self as IDisposable)?.Dispose();
        }

        public static void Dispatch(object Self, ref object Message)
        {
            int index = Convert.ToInt32(Message.GetType().GetFields()[0].GetValue(Message));
            MethodInfo method = Self.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<MessageMethodAttribute>()?.Index == index);
            // When no method carries the message's index, this stub just returns. Delphi's
            // Dispatch calls DefaultHandler instead.
            if (method == null)
                return;
            object[] args = { Message };
            try
            {
                method.Invoke(Self, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            Message = args[0];
        }

        public static TClass ClassType(object Self)
        {
            // The TClass made here has no FClassParent, so ClassParent gives null for it. In
            // Delphi, ClassParent gives the parent class, and nil only for TObject.
            return new TClass { FInstanceTypeHandle = Self.GetType().TypeHandle };
        }

        public static string ClassName(TClass Self) => Self.InstanceType.Name;

        public static bool ClassNameIs(TClass Self, string Name) => string.Equals(Self.InstanceType.Name, Name, StringComparison.OrdinalIgnoreCase);

        public static TClass ClassParent(TClass Self) => Self.FClassParent;

        public static Type ClassInfo(TClass Self) => Self.InstanceType;

        public static bool InheritsFrom(TClass Self, TClass AClass) => AClass.InstanceType.IsAssignableFrom(Self.InstanceType);

        public static MemberInfo MethodAddress(TClass Self, string AName) => Self.InstanceType.GetMethod(AName);

        public static string MethodName(TClass Self, MemberInfo ACode) => ACode?.Name;

        public static object FieldAddress(object Self, string AName) => Self.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
    }
}

namespace Borland.Delphi.Units
{
    public sealed class System
    {
        // Delphi's string comparison: nil and '' are equal.
        public static int WStrCmp(string S1, string S2)
        {
            return string.CompareOrdinal(S1 ?? "", S2 ?? "");
        }

        // A ShortString (length byte first) to a string.
        public static string ShortStringToString(byte[] S)
        {
            return global::System.Text.Encoding.Default.GetString(S, 1, global::System.Math.Min(S[0], S.Length - 1));
        }

        // Flushes Delphi's standard output file.
        public static void Output()
        {
            Console.Out.Flush();
        }
    }
}
