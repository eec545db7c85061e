/*
 * Drives the map editor and walking through the form's buttons and hot-key messages. It then
 * checks the map, the party and the colours the view draws. Each test starts from a fresh form,
 * and most start from NewMap, which builds a dirt map with the party at the origin facing down.
 * Keys move the party, paint the tile under it, and load maps through warps. Editor mode lets the
 * party walk through blocking tiles and turns warps off.
 */
using Borland.Vcl;
using RPGcode;
using Xunit;

namespace RPG.Tests
{
    public class MapTests : Game
    {
        [Fact]
        public void NewMakesADirtMapOfTheEditsSizeWithThePlayerAtTheOrigin()
        {
            NewMap("Field", "5", "4");
            Assert.Equal("Field", Map.AreaName);
            Assert.Equal(5, Map.MapSize.X);
            Assert.Equal(4, Map.MapSize.Y);
            Assert.All(Map.Tiles, column => Assert.All(column, tile => Assert.Equal("Dirt", tile.Image)));
            Assert.Equal(0, Party.Location.X + Party.Location.Y);
            Assert.Equal(TDir.dDOWN, Party.Dir);
            // ViewAt counts from the player. The player's own tile shows the player's colour,
            // (4,3) the far dirt corner, and (-1,0) lies outside the map, which draws black.
            AssertColor(40, 80, 220, ViewAt(0, 0));
            AssertColor(150, 110, 60, ViewAt(4, 3));
            AssertColor(0, 0, 0, ViewAt(-1, 0));
        }

        [Fact]
        public void SaveAndLoadKeepSizeTilesWarpsAndObjects()
        {
            NewMap("Field", "5", "4");
            // Door paints (1,0) and the warp is placed on that tile. Down then moves to (1,1),
            // where the guard is created.
            Key(KeyID.Right);
            Key(KeyID.Door);
            Warp("Town", "1", "1");
            Key(KeyID.Down);
            CreateObject("Guard", "NPC1D", "1", "Halt!");
            // Warp left "Town" in the file name edit, so the name is set back before saving.
            RPG.MEFileNameEdit.Text = "Field";
            RPG.MESaveButtonClick(RPG.MESaveButton);

            NewMap("Other", "2", "2");
            RPG.MEFileNameEdit.Text = "Field";
            RPG.MELoadButtonClick(RPG.MELoadButton);
            // Loading reports the area in the console and fills the size edits from the file.
            Assert.Equal("Area: Field", LastLine);
            Assert.Equal("5", RPG.MESizeXEdit.Text);
            Assert.Equal("4", RPG.MESizeYEdit.Text);
            // Tiles is indexed [x][y], so the door at x 1, y 0 is Tiles[1][0] and the guard's
            // blocking tile is Tiles[1][1].
            Assert.Equal(2, Map.Tiles[1][0].TType);
            Assert.Equal("Door", Map.Tiles[1][0].Image);
            Assert.Equal(1, Map.Tiles[1][1].TType);
            TWarp warp = Assert.Single(Map.Warps);
            Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { warp.Loc.X, warp.Loc.Y, warp.DestLoc.X, warp.DestLoc.Y });
            Assert.Equal("Town", warp.DestMap);
            TMapObject guard = Assert.Single(Map.MapObjects);
            Assert.Equal(new object[] { "Guard", "NPC1D", 1, 1, 1, "Halt!" }, new object[] { guard.Name, guard.Image, guard.Loc.X, guard.Loc.Y, guard.Action, guard.CMessage });
        }

        private void Warp(string Name, string X, string Y)
        {
            RPG.MEFileNameEdit.Text = Name;
            RPG.MESizeXEdit.Text = X;
            RPG.MESizeYEdit.Text = Y;
            RPG.MEWarpButtonClick(RPG.MEWarpButton);
        }

        [Fact]
        public void WallsAndTheMapsEdgeBlockWalking()
        {
            NewMap("Yard", "3", "3");
            // At the origin, Left and Up both hit the edge. The party stays put but turns to face
            // the last direction pressed.
            Key(KeyID.Left);
            Key(KeyID.Up);
            Assert.Equal(new[] { 0, 0 }, new[] { Party.Location.X, Party.Location.Y });
            Assert.Equal(TDir.dUP, Party.Dir);
            Key(KeyID.Right);
            Key(KeyID.Right);
            // Wall paints (2,0) while the party stands on it. Leaving works, but the step back
            // from (1,0) is refused, and the party turns right.
            Key(KeyID.Wall);
            Key(KeyID.Left);
            Key(KeyID.Right);
            Assert.Equal(new[] { 1, 0 }, new[] { Party.Location.X, Party.Location.Y });
            Assert.Equal(TDir.dRIGHT, Party.Dir);
            Key(KeyID.Down);
            Assert.Equal(new[] { 1, 1 }, new[] { Party.Location.X, Party.Location.Y });
            // From (1,1), the tile one right and one up is the wall at (2,0), drawn grey.
            AssertColor(110, 110, 110, ViewAt(1, -1));
        }

        [Fact]
        public void EditorModeWalksThroughWallsAndDrawsTheEditorSprite()
        {
            NewMap("Yard", "3", "3");
            Key(KeyID.Right);
            Key(KeyID.Wall);
            Key(KeyID.Left);
            // Checking the box redraws at once, so the player's tile shows the editor sprite
            // without any key being pressed.
            RPG.MEEnableCheckBox.Checked = true;
            AssertColor(240, 240, 40, ViewAt(0, 0));
            // In editor mode, the wall painted at (1,0) does not block.
            Key(KeyID.Right);
            Assert.Equal(1, Party.Location.X);
            RPG.MEEnableCheckBox.Checked = false;
            AssertColor(40, 80, 220, ViewAt(0, 0));
        }

        [Fact]
        public void NumpadKeysPaintTheTileUnderThePlayer()
        {
            NewMap("Yard", "2", "2");
            // Each tuple gives the key, the expected image, the tile type and the colour. Each
            // paint replaces the previous one on the same tile (0,0).
            foreach (var paint in new[] { (KeyID.Wall, "Wall", 1, 110, 110, 110), (KeyID.Door, "Door", 2, 160, 60, 20), (KeyID.Roof, "Roof", 1, 170, 40, 40), (KeyID.Dirt, "Dirt", 0, 150, 110, 60) })
            {
                Key(paint.Item1);
                Assert.Equal(paint.Item2, Map.Tiles[0][0].Image);
                Assert.Equal(paint.Item3, Map.Tiles[0][0].TType);
                // The colour is read from Map.Buffer, the map's own drawing, and not from the
                // form's view.
                AssertColor(paint.Item4, paint.Item5, paint.Item6, Map.Buffer.Canvas.Bitmap.GetPixel(20, 20));
            }
        }

        [Fact]
        public void WarpsAreAddedChangedListedAndDeleted()
        {
            NewMap("Yard", "3", "3");
            RPG.MEEnableCheckBox.Checked = true;
            // In editor mode, a second Warp on the same tile replaces the first instead of adding
            // another.
            Warp("Town", "1", "1");
            Warp("Cave", "2", "2");
            TWarp warp = Assert.Single(Map.Warps);
            Assert.Equal("Cave", warp.DestMap);
            Assert.Equal(2, warp.DestLoc.Y);
            Key(KeyID.Right);
            Warp("Town", "1", "1");
            RPG.MEWarpListButtonClick(RPG.MEWarpListButton);
            // The list shows each warp's index, tile and destination, and the new warp at (1,0) is
            // index 1.
            Assert.Equal("[1]: Loc(1,0) Dest: Town (1,1)", LastLine);
            Key(KeyID.Left);
            // An empty name deletes the warp under the player and leaves the other one.
            Warp("", "0", "0");
            warp = Assert.Single(Map.Warps);
            Assert.Equal(1, warp.Loc.X);
            Assert.Equal("Town", warp.DestMap);
            Key(KeyID.Right);
            Warp("", "0", "0");
            Assert.Empty(Map.Warps);
        }

        [Fact]
        public void SteppingOnAWarpLoadsItsMapAtItsPlaceOutsideEditorMode()
        {
            NewMap("Yard", "3", "3");
            Key(KeyID.Right);
            Warp("Town", "1", "1");
            // In editor mode, stepping onto the warp does not load its map.
            RPG.MEEnableCheckBox.Checked = true;
            Key(KeyID.Left);
            Key(KeyID.Right);
            Assert.Equal("Yard", Map.AreaName);
            RPG.MEEnableCheckBox.Checked = false;
            // Outside editor mode, the step loads Town and puts the party at the warp's
            // destination.
            Key(KeyID.Left);
            Key(KeyID.Right);
            Assert.Equal("Town", Map.AreaName);
            Assert.Equal("Area: Town", LastLine);
            Assert.Equal(new[] { 1, 1 }, new[] { Party.Location.X, Party.Location.Y });
            // Town comes from the shipped data in the copied output folder, so these tiles, warps
            // and objects are that file's contents.
            Assert.Equal(new[] { "Wall", "Door", "Roof" }, new[] { Map.Tiles[1][4].Image, Map.Tiles[3][4].Image, Map.Tiles[5][5].Image });
            RPG.MEWarpListButtonClick(RPG.MEWarpListButton);
            Assert.Equal("[0]: Loc(7,7) Dest: Town (1,1)", LastLine);
            RPG.MEObjectListButtonClick(RPG.MEObjectListButton);
            Assert.Equal("[0]: Loc(2,7) Name:Elder Img:NPC1D Action:1 Msg:Welcome to Town!", LastLine);
        }

        [Fact]
        public void SizeThatIsNotANumberAndMapThatDoesNotExistEndInVCLErrors()
        {
            // A size that is not a number raises EConvertError, and loading a missing file raises
            // EFOpenError. Both come straight out of the click handlers.
            Assert.Throws<EConvertError>(() => NewMap("Bad", "x", "3"));
            RPG.MEFileNameEdit.Text = "Nowhere";
            Assert.Throws<EFOpenError>(() => RPG.MELoadButtonClick(RPG.MELoadButton));
        }
    }
}
