/*
 * Drives the game's form through its event handlers, as a user would, and checks what the side bar
 * shows for the starting party: the party summary, the character sheet, level and attribute
 * raising, added XP, items and magic. Each test reads the RPG form and the Party state, and calls
 * handlers such as SideBarTabControlChange directly instead of sending input. xUnit builds a new
 * PartyTests for each Fact, so no test sees changes another made, and each raise test picks its
 * own tab and row first.
 */
using System.Drawing;
using System.Windows.Forms;
using Borland.Vcl;
using Xunit;

namespace RPG.Tests
{
    /// <summary>
    /// Inheriting from Game is what gives the tests RPG, Party, Lines and AssertColor, and the
    /// first test expects the party already loaded with no setup here.
    /// </summary>
    public class PartyTests : Game
    {
        [Fact]
        public void StartLoadsThePartyShowsThePartyTabAndRegistersTheHotKeys()
        {
            Assert.Equal(2, Party.Members);
            Assert.Equal("Town", Party.Map);
            Assert.Equal(0, RPG.SideBarTabControl.TabIndex);
            Assert.True(RPG.PartyRichEdit.Visible);
            Assert.False(RPG.CharacterListBox.Visible);
            // RegisterHotKey returns zero when registration fails, and the test reads that failure
            // as the key already being held for the form's handle.
            Assert.Equal(0, Borland.Vcl.Units.Windows.RegisterHotKey(RPG.Handle, 999, 0, 38).Value);
        }

        [Fact]
        public void PartyTabShowsGoldTheFirstMemberAndTheOthersNames()
        {
            Assert.Equal(new[] { "Gold: 150" }, Lines(RPG.PartyRichEdit));
            Assert.Equal(new[] { "HP: 9/11   MP: 10/10", "Aldric", "Fighter / ", "Level 2", "To Next Level: 400" }, Lines(RPG.PartyMember1RichEdit));
            Assert.Equal(new[] { "Brenna" }, Lines(RPG.PartyMember2RichEdit));
            Assert.False(RPG.PartyMember3RichEdit.Visible);
            // Bar positions are percentages: 9 of 11 HP is 81.8 percent, shown as 82, and 10 of 10
            // MP gives 100.
            Assert.Equal(82, RPG.PartyMember1HPProgressBar.Position);
            Assert.Equal(100, RPG.PartyMember1MPProgressBar.Position);
            Assert.Equal(56, RPG.PartyMember1XPProgressBar.Position);
            Assert.NotNull(((PictureBox)RPG.PartyMember1Image.C).Image);
        }

        [Fact]
        public void CharacterTabShowsLevelsXPAndAttributes()
        {
            // Index 2 brings up the sheet of Brenna, the second member, with her attributes listed
            // row by row below.
            Tab(2);
            Assert.True(RPG.CharacterListBox.Visible);
            Assert.Equal(new[] { "HP: 10/10   MP: 7/11", "Brenna", "Mage / ", "Level 1", "To Next Level: 250" }, Lines(RPG.CharacterRichEdit));
            // Rows are read by index, so these checks break if rows are added or reordered above
            // them.
            Assert.Equal("Level:\t1", RPG.CharacterListBox.Items.get_Strings(0));
            Assert.Equal("Unassigned Levels:\t0", RPG.CharacterListBox.Items.get_Strings(1));
            Assert.Equal("Total XP:\t250", RPG.CharacterListBox.Items.get_Strings(8));
            Assert.Equal("Unassigned XP:\t50", RPG.CharacterListBox.Items.get_Strings(10));
            Assert.Equal("MP:\t11", RPG.CharacterListBox.Items.get_Strings(12));
            Assert.Equal("Strength:\t10", RPG.CharacterListBox.Items.get_Strings(13));
        }

        // A side bar tab chosen, as a click on it does.
        private void Tab(int Index)
        {
            RPG.SideBarTabControl.TabIndex = Index;
            // The handler is called only after the new index is in place, in the order a click
            // gives.
            RPG.SideBarTabControlChange(RPG.SideBarTabControl);
        }

        private void Select(int Row)
        {
            RPG.CharacterListBox.ItemIndex = Row;
            // As with tabs, the row is set first and then the click handler refreshes the detail
            // box and the Raise button for that row.
            RPG.CharacterListBoxClick(RPG.CharacterListBox);
        }

        [Fact]
        public void RaiseMovesAnUnassignedLevelOntoAClassUntilNoneIsLeft()
        {
            Tab(1);
            // Row 2 is a class line; one press moves an unassigned level onto Knight, taking it
            // from 1 [50%] to 2 [100%] and Unassigned Levels to 0, after which Raise stays off,
            // also for row 7.
            Select(2);
            Assert.True(RPG.CharacterRaiseButton.Enabled);
            Assert.Equal(new[] { "[Fighter / Knight]", "Level: 1   [50%]" }, Lines(RPG.CharacterLBRichEdit));
            RPG.CharacterRaiseButtonClick(RPG.CharacterRaiseButton);
            Assert.Equal("Knight:\t2", RPG.CharacterListBox.Items.get_Strings(2));
            Assert.Equal("Unassigned Levels:\t0", RPG.CharacterListBox.Items.get_Strings(1));
            Assert.Equal(new[] { "[Fighter / Knight]", "Level: 2   [100%]" }, Lines(RPG.CharacterLBRichEdit));
            Assert.False(RPG.CharacterRaiseButton.Enabled);
            Select(7);
            Assert.False(RPG.CharacterRaiseButton.Enabled);
        }

        [Fact]
        public void RaiseSpendsAnAttributesCostOnlyWhileTheUnassignedXPCoversIt()
        {
            Tab(1);
            // Row 11 is HP, whose next cost of 400 leaves Raise off, while row 15, Focus, has it
            // on.
            Select(11);
            Assert.Equal(new[] { "[HP]", "XP Spent: 100", "To Next Level: 400" }, Lines(RPG.CharacterLBRichEdit));
            Assert.False(RPG.CharacterRaiseButton.Enabled);
            Select(15);
            Assert.True(RPG.CharacterRaiseButton.Enabled);
            RPG.CharacterRaiseButtonClick(RPG.CharacterRaiseButton);
            // After the raise, Focus 11 leaves 200 unassigned XP against a next cost of 400, so
            // Raise turns off.
            Assert.Equal("Focus:\t11", RPG.CharacterListBox.Items.get_Strings(15));
            Assert.Equal("Unassigned XP:\t200", RPG.CharacterListBox.Items.get_Strings(10));
            Assert.Equal("Total XP:\t1000", RPG.CharacterListBox.Items.get_Strings(8));
            Assert.Equal(new[] { "[Focus]", "XP Spent: 100", "To Next Level: 400" }, Lines(RPG.CharacterLBRichEdit));
            Assert.False(RPG.CharacterRaiseButton.Enabled);
        }

        [Fact]
        public void AddXPGivesTheFirstCharacter1000XPAndRaisesItsLevel()
        {
            // One press lifts the first character from Level 2 to Level 3 and To Next Level from
            // 400 to 1000, and leaves 1300 unassigned XP and 2 unassigned levels.
            RPG.AddXPButtonClick(RPG.AddXPButton);
            Assert.Equal(new[] { "HP: 9/11   MP: 10/10", "Aldric", "Fighter / ", "Level 3", "To Next Level: 1000" }, Lines(RPG.PartyMember1RichEdit));
            Assert.Equal(1300u, Party.Character[0].XPUnassigned);
            Assert.Equal(2, Party.Character[0].LUnassigned);
        }

        [Fact]
        public void ItemsTabDrawsTheInventoryAndEquipmentFromThePartysItems()
        {
            Tab(5);
            Assert.True(RPG.EquipTabSet.Visible && RPG.InventoryStringGrid.Visible);
            Assert.False(RPG.EquipmentStringGrid.Visible);
            // One bitmap sized to the inventory grid takes both renders; pixels are sampled 12 in
            // from the top-left cell and then in steps of 33 down, and the equipment grid is
            // sampled 61 further right.
            Bitmap grid = new Bitmap(RPG.InventoryStringGrid.Width, RPG.InventoryStringGrid.Height);
            RPG.InventoryStringGrid.C.DrawToBitmap(grid, new Rectangle(Point.Empty, grid.Size));
            AssertColor(192, 192, 192, grid.GetPixel(12, 12));
            AssertColor(218, 165, 32, grid.GetPixel(12, 12 + 33));
            AssertColor(139, 90, 43, grid.GetPixel(12, 12 + 2 * 33));

            // The equipment grid shows only once the equip tab set's click handler runs for index
            // 1.
            RPG.EquipTabSet.TabIndex = 1;
            RPG.EquipTabSetClick(RPG.EquipTabSet);
            Assert.True(RPG.EquipmentStringGrid.Visible);
            RPG.EquipmentStringGrid.C.DrawToBitmap(grid, new Rectangle(Point.Empty, grid.Size));
            AssertColor(192, 192, 192, grid.GetPixel(61 + 12, 12));
            AssertColor(255, 255, 255, grid.GetPixel(61 + 12, 12 + 33));
        }

        [Fact]
        public void MagicTabShowsTheMagicTabSetAlone()
        {
            // Tab 6 hides the party, character and items controls, leaving the magic tab set.
            Tab(6);
            Assert.True(RPG.MagicTabSet.Visible);
            Assert.False(RPG.EquipTabSet.Visible || RPG.PartyRichEdit.Visible || RPG.CharacterListBox.Visible);
        }
    }
}
