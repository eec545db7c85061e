/*
 * Keeps a character's five records and their derived values in step. Calculate adds every XP pool,
 * unassigned XP included, into a total and turns that total into a character level through
 * LevelOf. It subtracts the six class levels from that level to get the unassigned levels. It then
 * sets each attribute score to 10 plus the level that the attribute's own XP buys. The setters
 * hand out amounts through AssignXP and AssignLevel, and each of these runs Calculate again. The
 * derived fields are therefore current after construction and after any setter.
 */
namespace RPGcode
{
    using Borland.Delphi;
    using System;
    
    [TUnitName("RPGcode")]
    public partial class TChar : IDisposable
    {
        /// <summary>
        /// These five fields hold structs directly, so the setters below can pass their members by
        /// ref and Calculate can write them in place. Copies kept by the caller are not updated.
        /// </summary>
        internal RPGcode.TCharInfo CharInfo;
        internal RPGcode.TXP XP;
        internal RPGcode.TAttributes Attributes;
        internal RPGcode.TLevels Levels;
        internal RPGcode.TEquipment Equipment;
        
        protected internal bool Disposed_;
        
        public TChar(RPGcode.TCharInfo CCharInfo, RPGcode.TXP CXP, RPGcode.TAttributes CAttributes, RPGcode.TLevels CLevels, RPGcode.TEquipment CEquipment)
        {
            CharInfo = CCharInfo;
            // The struct copy above still shares the caller's Name array, so cloning gives this
            // character its own. A TCharInfo whose __Initialize__ was never called has a null Name
            // and fails here.
            CharInfo.Name = (byte[])CCharInfo.Name.Clone();
            XP = CXP;
            Attributes = CAttributes;
            Levels = CLevels;
            Equipment = CEquipment;
            // The Total, ToNextLevel, Level and Unassigned values passed in, and the attribute
            // scores, are all replaced here. Only the XP pools, class levels, info and equipment
            // given are kept.
            Calculate();
        }
        
        // The level that Spent XP buys: going from level L to L+1 costs 100*(L+1)^2 XP.
        internal static ushort LevelOf(uint Spent, out uint ToNextLevel)
        {
            // Cost is the XP used up by the levels reached so far. For Spent 500, level 1 costs
            // 100 and level 2 costs 400 more, which reaches exactly 500. Level 3 would need 900
            // more, so the method returns 2 with ToNextLevel 1400 - 500 = 900. Spent 0 gives level
            // 0 with 100 to go.
            uint Level = 0;
            uint Cost = 0;
            
            while (Cost + 100 * (Level + 1) * (Level + 1) <= Spent) {
                Level = Level + 1;
                Cost = Cost + 100 * Level * Level;
            }
            
            ToNextLevel = Cost + 100 * (Level + 1) * (Level + 1) - Spent;
            return (ushort)Level;
        }
        
        /// <summary>
        /// A score starts at 10 and gains one for each level its XP buys. 0 XP gives 10, 100 gives
        /// 11 and 500 gives 12.
        /// </summary>
        private static ushort AttributeOf(uint Spent)
        {
            uint ToNextLevel;
            return (ushort)(10 + LevelOf(Spent, out ToNextLevel));
        }
        
        internal void Calculate()
        {
            // Unassigned XP counts in Total, so new XP raises the character level before it is
            // spent. Moving XP onto an attribute leaves the level unchanged.
            XP.Total = XP.Unassigned + XP.HP + XP.MP + XP.Strength + XP.Coordination + XP.Focus + XP.Agility + XP.Quickness + XP.RFire + XP.RIce + XP.RLightning + XP.REarth;
            Levels.Level = LevelOf(XP.Total, out XP.ToNextLevel);
            // Unassigned levels are not stored anywhere else; they are whatever part of the level
            // the six classes have not taken. This is why AssignLevel only has to raise a class.
            Levels.Unassigned = (ushort)(Levels.Level - Levels.Knight - Levels.Ninja - Levels.Archer - Levels.Thief - Levels.White - Levels.Black);
            
            Attributes.HP = AttributeOf(XP.HP);
            Attributes.MP = AttributeOf(XP.MP);
            Attributes.Strength = AttributeOf(XP.Strength);
            Attributes.Coordination = AttributeOf(XP.Coordination);
            Attributes.Focus = AttributeOf(XP.Focus);
            Attributes.Agility = AttributeOf(XP.Agility);
            Attributes.Quickness = AttributeOf(XP.Quickness);
            Attributes.RFire = AttributeOf(XP.RFire);
            Attributes.RIce = AttributeOf(XP.RIce);
            Attributes.RLightning = AttributeOf(XP.RLightning);
            Attributes.REarth = AttributeOf(XP.REarth);
        }
        
        /// <summary>
        /// Gives the XP that an attribute with Spent XP still needs for its next score. Spent 150
        /// is level 1, and level 2 costs 500 in all, so the result is 350.
        /// </summary>
        public uint NextAttributeLevelXP(uint Spent)
        {
            uint ToNextLevel;
            LevelOf(Spent, out ToNextLevel);
            return ToNextLevel;
        }
        
        /// <summary>
        /// Gives the integer percentage of Level that ClassLevel makes up, truncated, so 3 of 7
        /// gives 42. A Level of 0 gives 0 rather than dividing by zero.
        /// </summary>
        public int LevelPercent(int ClassLevel, int Level)
        {
            if (Level == 0)
                return 0;
            return ClassLevel * 100 / Level;
        }
        
        // An unassigned level goes onto a class, when there is one.
        private void AssignLevel(ref ushort ClassLevel, ushort Amount)
        {
            // Amount is added to the class, not set, so Knight = 2 raises Knight by two. An amount
            // larger than the unassigned levels is dropped without notice. Calculate then lowers
            // Levels.Unassigned by the same amount.
            if (Amount > Levels.Unassigned)
                return;
            ClassLevel += Amount;
            Calculate();
        }
        
        // Unassigned XP goes onto an attribute, when there is that much.
        private void AssignXP(ref uint AttributeXP, uint Amount)
        {
            if (Amount > XP.Unassigned)
                return;
            // The amount leaves Unassigned before Calculate runs, so Total stays the same and only
            // the attribute's score can change.
            XP.Unassigned -= Amount;
            AttributeXP += Amount;
            Calculate();
        }
        
        public ushort LUnassigned { get { return Levels.Unassigned; } }
        
        public ushort Knight { get { return Levels.Knight; } set { AssignLevel(ref Levels.Knight, value); } }
        public ushort Ninja { get { return Levels.Ninja; } set { AssignLevel(ref Levels.Ninja, value); } }
        public ushort Archer { get { return Levels.Archer; } set { AssignLevel(ref Levels.Archer, value); } }
        public ushort Thief { get { return Levels.Thief; } set { AssignLevel(ref Levels.Thief, value); } }
        public ushort White { get { return Levels.White; } set { AssignLevel(ref Levels.White, value); } }
        public ushort Black { get { return Levels.Black; } set { AssignLevel(ref Levels.Black, value); } }
        
        /// <summary>
        /// Adds value instead of replacing the pool, so setting 50 grants 50 more XP. The following
        /// Calculate may raise the level.
        /// </summary>
        public uint XPUnassigned { get { return XP.Unassigned; } set { XP.Unassigned += value; Calculate(); } }
        
        /// <summary>
        /// A read gives raw XP, not the score kept in Attributes. A write moves that much
        /// unassigned XP through AssignXP.
        /// </summary>
        public uint HP { get { return XP.HP; } set { AssignXP(ref XP.HP, value); } }
        public uint MP { get { return XP.MP; } set { AssignXP(ref XP.MP, value); } }
        public uint Strength { get { return XP.Strength; } set { AssignXP(ref XP.Strength, value); } }
        public uint Coordination { get { return XP.Coordination; } set { AssignXP(ref XP.Coordination, value); } }
        public uint Focus { get { return XP.Focus; } set { AssignXP(ref XP.Focus, value); } }
        public uint Agility { get { return XP.Agility; } set { AssignXP(ref XP.Agility, value); } }
        public uint Quickness { get { return XP.Quickness; } set { AssignXP(ref XP.Quickness, value); } }
        public uint RFire { get { return XP.RFire; } set { AssignXP(ref XP.RFire, value); } }
        public uint RIce { get { return XP.RIce; } set { AssignXP(ref XP.RIce, value); } }
        public uint RLightning { get { return XP.RLightning; } set { AssignXP(ref XP.RLightning, value); } }
        public uint REarth { get { return XP.REarth; } set { AssignXP(ref XP.REarth, value); } }
        
        /// <summary>
        /// These are write-only and skip Calculate, since equipment feeds no derived value.
        /// </summary>
        public RPGcode.TItem RHand { set { Equipment.RHand = value; } }
        public RPGcode.TItem LHand { set { Equipment.LHand = value; } }
        
        /// <summary>
        /// Only sets Disposed_; nothing is released, and later calls change nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_) {
                Disposed_ = true;
            }
        }
    }
    
    public struct TCharInfo
    {
        public byte[] Name;
        public int Image;
        public string Sex;
        public string ChClass;
        public string ChSubClass;
        
        /// <summary>
        /// A default TCharInfo has a null Name. This gives it 25 bytes, which the TChar constructor
        /// needs before it can clone the array.
        /// </summary>
        public void __Initialize__()
        {
            Name = new byte[25];
        }
    }
    
    public struct TXP
    {
        public uint Unassigned;
        public uint HP;
        public uint MP;
        public uint Strength;
        public uint Coordination;
        public uint Focus;
        public uint Agility;
        public uint Quickness;
        public uint RFire;
        public uint RIce;
        public uint RLightning;
        public uint REarth;
        /// <summary>
        /// Calculate writes Total and ToNextLevel; the other members are inputs.
        /// </summary>
        public uint Total;
        public uint ToNextLevel;
    }
    
    public struct TAttributes
    {
        public ushort HP;
        public ushort HPQ;
        public ushort MP;
        public ushort MPQ;
        public ushort Strength;
        public ushort Coordination;
        public ushort Focus;
        public ushort Agility;
        public ushort Quickness;
        public ushort RFire;
        public ushort RIce;
        public ushort RLightning;
        public ushort REarth;
    }
    
    public struct TLevels
    {
        /// <summary>
        /// Calculate derives Level and Unassigned from the XP and the six class levels.
        /// </summary>
        public ushort Level;
        public ushort Unassigned;
        public ushort Knight;
        public ushort Ninja;
        public ushort Archer;
        public ushort Thief;
        public ushort White;
        public ushort Black;
    }
    
    public struct TEquipment
    {
        public RPGcode.TItem RHand;
        public RPGcode.TItem LHand;
        public RPGcode.TItem Head;
        public RPGcode.TItem Body;
        public RPGcode.TItem Arms;
        public RPGcode.TItem Legs;
    }
    
    public struct TItem
    {
        public string Name;
        public string ItemType;
    }
}
