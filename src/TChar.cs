namespace RPGcode
{
    using Borland.Delphi;
    using System;
    
    [TUnitName("RPGcode")]
    public partial class TChar : IDisposable
    {
        internal RPGcode.TCharInfo CharInfo;
        internal RPGcode.TXP XP;
        internal RPGcode.TAttributes Attributes;
        internal RPGcode.TLevels Levels;
        internal RPGcode.TEquipment Equipment;
        
        protected internal bool Disposed_;
        
        public TChar(RPGcode.TCharInfo CCharInfo, RPGcode.TXP CXP, RPGcode.TAttributes CAttributes, RPGcode.TLevels CLevels, RPGcode.TEquipment CEquipment)
        {
            CharInfo = CCharInfo;
            CharInfo.Name = (byte[])CCharInfo.Name.Clone();
            XP = CXP;
            Attributes = CAttributes;
            Levels = CLevels;
            Equipment = CEquipment;
            Calculate();
        }
        
        // The level that Spent XP buys: going from level L to L+1 costs 100*(L+1)^2 XP.
        internal static ushort LevelOf(uint Spent, out uint ToNextLevel)
        {
            uint Level = 0;
            uint Cost = 0;
            
            while (Cost + 100 * (Level + 1) * (Level + 1) <= Spent) {
                Level = Level + 1;
                Cost = Cost + 100 * Level * Level;
            }
            
            ToNextLevel = Cost + 100 * (Level + 1) * (Level + 1) - Spent;
            return (ushort)Level;
        }
        
        private static ushort AttributeOf(uint Spent)
        {
            uint ToNextLevel;
            return (ushort)(10 + LevelOf(Spent, out ToNextLevel));
        }
        
        internal void Calculate()
        {
            XP.Total = XP.Unassigned + XP.HP + XP.MP + XP.Strength + XP.Coordination + XP.Focus + XP.Agility + XP.Quickness + XP.RFire + XP.RIce + XP.RLightning + XP.REarth;
            Levels.Level = LevelOf(XP.Total, out XP.ToNextLevel);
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
        
        public uint NextAttributeLevelXP(uint Spent)
        {
            uint ToNextLevel;
            LevelOf(Spent, out ToNextLevel);
            return ToNextLevel;
        }
        
        public int LevelPercent(int ClassLevel, int Level)
        {
            if (Level == 0)
                return 0;
            return ClassLevel * 100 / Level;
        }
        
        public ushort LUnassigned { get { return Levels.Unassigned; } }
        
        public ushort Knight { get { return Levels.Knight; } set { if (value > Levels.Unassigned) return; Levels.Knight += value; Calculate(); } }
        public ushort Ninja { get { return Levels.Ninja; } set { if (value > Levels.Unassigned) return; Levels.Ninja += value; Calculate(); } }
        public ushort Archer { get { return Levels.Archer; } set { if (value > Levels.Unassigned) return; Levels.Archer += value; Calculate(); } }
        public ushort Thief { get { return Levels.Thief; } set { if (value > Levels.Unassigned) return; Levels.Thief += value; Calculate(); } }
        public ushort White { get { return Levels.White; } set { if (value > Levels.Unassigned) return; Levels.White += value; Calculate(); } }
        public ushort Black { get { return Levels.Black; } set { if (value > Levels.Unassigned) return; Levels.Black += value; Calculate(); } }
        
        public uint XPUnassigned { get { return XP.Unassigned; } set { XP.Unassigned += value; Calculate(); } }
        
        public uint HP { get { return XP.HP; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.HP += value; Calculate(); } }
        public uint MP { get { return XP.MP; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.MP += value; Calculate(); } }
        public uint Strength { get { return XP.Strength; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.Strength += value; Calculate(); } }
        public uint Coordination { get { return XP.Coordination; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.Coordination += value; Calculate(); } }
        public uint Focus { get { return XP.Focus; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.Focus += value; Calculate(); } }
        public uint Agility { get { return XP.Agility; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.Agility += value; Calculate(); } }
        public uint Quickness { get { return XP.Quickness; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.Quickness += value; Calculate(); } }
        public uint RFire { get { return XP.RFire; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.RFire += value; Calculate(); } }
        public uint RIce { get { return XP.RIce; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.RIce += value; Calculate(); } }
        public uint RLightning { get { return XP.RLightning; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.RLightning += value; Calculate(); } }
        public uint REarth { get { return XP.REarth; } set { if (value > XP.Unassigned) return; XP.Unassigned -= value; XP.REarth += value; Calculate(); } }
        
        public RPGcode.TItem RHand { set { Equipment.RHand = value; } }
        public RPGcode.TItem LHand { set { Equipment.LHand = value; } }
        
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
