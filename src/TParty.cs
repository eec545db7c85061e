/*
 * Loads a game party from an INI save file in a Save folder beside the executable, and frees its
 * characters on disposal. The constructor first reads the Party section for the member count,
 * gold, map and location. It then reads one section per member, named Character1 to CharacterN,
 * and builds a TChar from five records. Last it reads Quantity inventory entries, whose keys are
 * prefixed with their index. Dispose walks the same 1..Members range the constructor filled, and
 * the remaining members forward Delphi-style object and class queries to TObjectHelper.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.Runtime.InteropServices;

namespace RPGcode
{
	[TUnitName("RPGcode")]
	public partial class TParty : System.IDisposable
	{
		internal int Members;
		internal ushort Gold;
		internal string Map;
		internal TCoord Location;
		internal TDir Dir;
		/// <summary>
		/// Four slots, with member I (counting from 1) stored at index I-1.
		/// </summary>
		internal TChar[] Character;
		internal TItem[] Inventory;

		/// <summary>
		/// Set after the first Dispose so later calls do nothing.
		/// </summary>
		protected internal bool Disposed_;

		/// <summary>
		/// Save is the file name without extension: for example "Slot1" reads &lt;exe
		/// folder&gt;\Save\Slot1.ini. Any absent key falls back to 0 or an empty string.
		/// </summary>
		public TParty(string Save)
		{
			Character = new TChar[4];
			Inventory = new TItem[100];
			string S = null;
			int I = 0;
			TXP XP = default(TXP);
			// CharInfo and XP are declared once and reused for every member, so each pass
			// overwrites all of the fields it sets. Att, Lvl and Eqp are fresh on each pass.
			TCharInfo CharInfo = default(TCharInfo);
			{
				CharInfo.__Initialize__();
			}
			
			var tempIni = new TIniFile( SysUtils.ExtractFilePath( Forms.Application.ExeName) + "Save\\" + Save + ".ini");
				
			Members = tempIni.ReadInteger("Party", "Members", 0);
			Gold = ((ushort)(tempIni.ReadInteger("Party", "Gold", 0)));
			Map = tempIni.ReadString("Party", "Map", "");
			Location.X = tempIni.ReadInteger("Party", "LocationX", 0);
			Location.Y = tempIni.ReadInteger("Party", "LocationY", 0);
			
			// This is a Delphi-style for loop over I = 1..Members inclusive. For example, with
			// Members = 3 limit0 becomes 4, so the body runs for I = 1, 2 and 3. Any Members below
			// 1 skips the body.
			int step0 = 1, limit0 = Members;
			I = step0;
			
			if (step0 < 0 ? limit0 <= I : limit0 >= I)
			{
				limit0 = unchecked(limit0 + 1);
				do
				{
					TAttributes Att = default(TAttributes);
					TLevels Lvl = default(TLevels);
					TEquipment Eqp = default(TEquipment);
					S = "Character" + SysUtils.IntToStr(I);
					
					{
						// The name is stored as a length-prefixed buffer: byte 0 holds the length,
						// followed by up to 24 bytes of text. For example, "Aria" gives 4 and then
						// its four bytes, and longer names are cut at 24 bytes. All 25 bytes are
						// copied, so CharInfo.Name must hold at least 25.
						byte[] Buffer = new byte[256];
						byte[] Bytes = System.Text.Encoding.Default.GetBytes(tempIni.ReadString(S, "Name", ""));
						int Len = System.Math.Min(Bytes.Length, 24);
						Buffer[0] = (byte)Len;
						System.Array.Copy(Bytes, 0, Buffer, 1, Len);
						System.Array.Copy(Buffer, 0, CharInfo.Name, 0, 25);
					}

					CharInfo.Image = tempIni.ReadInteger(S, "Image", 0);
					CharInfo.Sex = tempIni.ReadString(S, "Sex", "");
					CharInfo.ChClass = tempIni.ReadString(S, "ChClass", "");
					XP.Unassigned = ((uint)(tempIni.ReadInteger(S, "Unassigned", 0)));
					XP.HP = ((uint)(tempIni.ReadInteger(S, "HP", 0)));
					XP.MP = ((uint)(tempIni.ReadInteger(S, "MP", 0)));
					XP.Strength = ((uint)(tempIni.ReadInteger(S, "Strength", 0)));
					XP.Coordination = ((uint)(tempIni.ReadInteger(S, "Coordination", 0)));
					XP.Focus = ((uint)(tempIni.ReadInteger(S, "Focus", 0)));
					XP.Agility = ((uint)(tempIni.ReadInteger(S, "Agility", 0)));
					XP.Quickness = ((uint)(tempIni.ReadInteger(S, "Quickness", 0)));
					XP.RFire = ((uint)(tempIni.ReadInteger(S, "RFire", 0)));
					XP.RIce = ((uint)(tempIni.ReadInteger(S, "RIce", 0)));
					XP.RLightning = ((uint)(tempIni.ReadInteger(S, "RLightning", 0)));
					XP.REarth = ((uint)(tempIni.ReadInteger(S, "REarth", 0)));
					Att.HPQ = ((ushort)(tempIni.ReadInteger(S, "HPQ", 0)));
					Att.MPQ = ((ushort)(tempIni.ReadInteger(S, "MPQ", 0)));
					// The key LUnassigned is read separately from the Unassigned key used for XP.
					Lvl.Unassigned = ((ushort)(tempIni.ReadInteger(S, "LUnassigned", 0)));
					Lvl.Knight = ((ushort)(tempIni.ReadInteger(S, "Knight", 0)));
					Lvl.Ninja = ((ushort)(tempIni.ReadInteger(S, "Ninja", 0)));
					Lvl.Archer = ((ushort)(tempIni.ReadInteger(S, "Archer", 0)));
					Lvl.Thief = ((ushort)(tempIni.ReadInteger(S, "Thief", 0)));
					Lvl.White = ((ushort)(tempIni.ReadInteger(S, "White", 0)));
					Lvl.Black = ((ushort)(tempIni.ReadInteger(S, "Black", 0)));
					Eqp.RHand.Name = tempIni.ReadString(S, "RHandName", "");
					Eqp.RHand.ItemType = tempIni.ReadString(S, "RHandItemType", "");
					Eqp.LHand.Name = tempIni.ReadString(S, "LHandName", "");
					Eqp.LHand.ItemType = tempIni.ReadString(S, "LHandItemType", "");
					Eqp.Head.Name = tempIni.ReadString(S, "HeadName", "");
					Eqp.Head.ItemType = tempIni.ReadString(S, "HeadItemType", "");
					Eqp.Body.Name = tempIni.ReadString(S, "BodyName", "");
					Eqp.Body.ItemType = tempIni.ReadString(S, "BodyItemType", "");
					Eqp.Arms.Name = tempIni.ReadString(S, "ArmsName", "");
					Eqp.Arms.ItemType = tempIni.ReadString(S, "ArmsItemType", "");
					Eqp.Legs.Name = tempIni.ReadString(S, "LegsName", "");
					Eqp.Legs.ItemType = tempIni.ReadString(S, "LegsItemType", "");
					// TChar receives the shared CharInfo and XP together with this pass's Att, Lvl
					// and Eqp.
					Character[I - 1] = new TChar(CharInfo, XP, Att, Lvl, Eqp);
					I = unchecked(I + 1);
				} while (I != limit0);
			}
			int step1 = 1, limit1;

			// Quantity gives the entry count, and entry keys are the index followed by the field,
			// such as "1Name" and "1ItemType". The loop runs 1..Quantity like the member loop
			// above.
			limit1 = tempIni.ReadInteger("Inventory", "Quantity", 0);
			I = step1;
			if (step1 < 0 ? limit1 <= I : limit1 >= I)
			{
				limit1 = unchecked(limit1 + 1);
				do
				{
					Inventory[I - 1].Name = tempIni.ReadString("Inventory", SysUtils.IntToStr(I) + "Name", "");
					Inventory[I - 1].ItemType = tempIni.ReadString("Inventory", SysUtils.IntToStr(I) + "ItemType", "");
					I = unchecked(I + 1);
				} while (I != limit1);
			}
			// The INI object is released only after every read is done.
			tempIni.Destroy();
		}

		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				// This walks the same 1..Members range that the constructor filled, disposing
				// Character[I-1].
				int I = 1, step = 1, limit = Members;
				if (step < 0 ? limit <= I : limit >= I)
				{
					limit = unchecked(limit + 1);
					do
					{
						Character[I - 1].Dispose();
						I = unchecked(I + 1);
					} while (I != limit);
				}
				Disposed_ = true;
			}
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return:TAliasType(typeof(Borland.Delphi.TClass))]
		public Borland.Delphi.TClass ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// These class-level methods take the class as Self instead of an instance and pass it
		/// straight to TObjectHelper.
		/// </summary>
		[TMethod(4u)]
		public static string ClassName(Borland.Delphi.TClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static bool ClassNameIs(Borland.Delphi.TClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return:TAliasType(typeof(Borland.Delphi.TClass))]
		public static Borland.Delphi.TClass ClassParent(Borland.Delphi.TClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static System.Type ClassInfo(Borland.Delphi.TClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static bool InheritsFrom(Borland.Delphi.TClass Self, Borland.Delphi.TClass AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(Borland.Delphi.TClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static string MethodName(Borland.Delphi.TClass Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		static TParty()
		{
			// Forces the static constructor of the RPGcode unit class to run before TParty is
			// first used.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RPGcode.Units.RPGcode).TypeHandle);
		}
	}
}
