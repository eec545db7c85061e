/*
 * Tests the in-game console through the form's own handlers and hot-key messages. One test echoes
 * typed lines into ConsoleRichEdit, and another runs the question sequence that creates a map
 * object. A third prints an object's message when the player acts facing it, and a fourth releases
 * hot keys and atoms on close.
 */
using System.Linq;
using Xunit;

namespace RPG.Tests
{
    public class ConsoleTests : Game
    {
        [Fact]
        public void CreateObjectAsksInTheConsoleAndPutsABlockingObjectUnderThePlayer()
        {
            NewMap("Yard", "3", "3");
            Key(KeyID.Right);
            RPG.MECreateObjectButtonClick(RPG.MECreateObjectButton);
            // The button asks only the first question. Each answer is typed into ConsoleEdit and
            // sent with Enter or ConsoleButton.
            Assert.Equal("Object name:", LastLine);
            RPG.ConsoleEdit.Text = "Elder";
            Key(KeyID.Enter);
            Assert.Equal(new[] { "Object name:", "Elder", "Object image:" }, Lines(RPG.ConsoleRichEdit));
            CreateObjectAnswers("NPC1D", "1", "Hi there");
            RPG.MEObjectListButtonClick(RPG.MEObjectListButton);
            Assert.Equal("[0]: Loc(1,0) Name:Elder Img:NPC1D Action:1 Msg:Hi there", LastLine);
            // The object's tile gets type 1. The next two keys show that it blocks: the player
            // steps left to x 0 and cannot step back.
            Assert.Equal(1, Map.Tiles[1][0].TType);
            Key(KeyID.Left);
            Key(KeyID.Right);
            Assert.Equal(0, Party.Location.X);
            AssertColor(40, 200, 80, ViewAt(1, 0));
        }

        /// <summary>
        /// These answers go through ConsoleButton rather than Enter as in Game.CreateObject, so
        /// both ways of sending a line are covered.
        /// </summary>
        private void CreateObjectAnswers(params string[] Answers)
        {
            foreach (string answer in Answers)
            {
                RPG.ConsoleEdit.Text = answer;
                RPG.ConsoleButtonClick(RPG.ConsoleButton);
            }
        }

        [Fact]
        public void ActionFacingATalkingObjectPrintsItsMessage()
        {
            NewMap("Yard", "3", "3");
            CreateObject("Elder", "NPC1D", "1", "Hi there");
            // The object sits at the origin. Right then Left leaves the player at (1,0) facing it,
            // because the blocking tile stops the step back.
            Key(KeyID.Right);
            Key(KeyID.Left);
            Key(KeyID.Ctrl);
            Assert.Equal("Elder: Hi there", LastLine);
            // Button1123 acts the same way that Ctrl does, so the message appears a second time.
            RPG.Button1123Click(RPG.Button1123);
            Assert.Equal(new[] { "Elder: Hi there", "Elder: Hi there" }, Lines(RPG.ConsoleRichEdit).Skip(Lines(RPG.ConsoleRichEdit).Length - 2));
            Key(KeyID.Down);
            Key(KeyID.Ctrl);
            Key(KeyID.Right);
            Key(KeyID.Up);
            Key(KeyID.Up);
            Key(KeyID.Left);
            // This object is created at (1,0) after a walk that includes acting on an empty tile
            // below, which printed nothing. An object whose action is 0 prints nothing when acted
            // on.
            CreateObject("Sign", "NPC1D", "0", "Silent");
            Key(KeyID.Down);
            Key(KeyID.Up);
            Key(KeyID.Ctrl);
            Assert.Equal(2, Lines(RPG.ConsoleRichEdit).Count(line => line.StartsWith("Elder:")));
            Assert.DoesNotContain("Sign: Silent", Lines(RPG.ConsoleRichEdit));
        }

        [Fact]
        public void ConsoleEchoesALineAndIgnoresAnEmptyOne()
        {
            RPG.ConsoleEdit.Text = "hello";
            Key(KeyID.Enter);
            Assert.Equal("hello", LastLine);
            Assert.Equal("", RPG.ConsoleEdit.Text);
            // An empty line is neither echoed nor added.
            Key(KeyID.Enter);
            Assert.Equal(new[] { "hello" }, Lines(RPG.ConsoleRichEdit));
        }

        [Fact]
        public void CloseReleasesTheHotKeysAndAtomsAndDisposesThePartyAndTheMap()
        {
            NewMap("Yard", "3", "3");
            Borland.Vcl.TCloseAction action = Borland.Vcl.TCloseAction.caFree;
            RPG.RPGClose(RPG, ref action);
            Assert.True(Party.Disposed_ && Map.Disposed_);
            // GlobalDeleteAtom returns zero on success, so a nonzero result shows that closing
            // already deleted the atom. Registering key 38 succeeding shows the form no longer
            // holds it, and id 999 is then released again.
            Assert.NotEqual(0, Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)KeyID.Up));
            Assert.Equal(1, Borland.Vcl.Units.Windows.RegisterHotKey(RPG.Handle, 999, 0, 38).Value);
            Borland.Vcl.Units.Windows.UnregisterHotKey(RPG.Handle, 999);
        }
    }
}
