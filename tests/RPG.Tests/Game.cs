using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Vcl;
using RPGcode;
using Xunit;

namespace RPG.Tests
{
    // The program started as Main starts it, with the shipped data in a temporary copy of the output folder.
    public abstract class Game : IDisposable
    {
        /// <summary>
        /// Lazy, so the copy is made once per test run. Every test shares it, and a map one test
        /// saves stays there for later ones.
        /// </summary>
        private static readonly Lazy<string> Folder = new Lazy<string>(() =>
        {
            string folder = Path.Combine(Path.GetTempPath(), "rpg-tests-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                // The base folder's length, cut at its trailing '/', leaves the path from that
                // slash on, which is appended to the copy folder.
                string copy = folder + file.Substring(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/').Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return folder;
        });

        protected readonly TRPG RPG;

        protected Game()
        {
            // Saves and loads by bare file name then read and write the copy, not the output
            // folder.
            Directory.SetCurrentDirectory(Folder.Value);
            Borland.Vcl.Units.Forms.Application.Initialize();
            object form = RPGcode.Units.RPGcode.RPG;
            Borland.Vcl.Units.Forms.Application.CreateForm(TRPG.MetaTRPG.Instance, ref form);
            // The global is set too, because the game code reaches the form through it.
            RPG = RPGcode.Units.RPGcode.RPG = (TRPG)form;
        }

        public void Dispose()
        {
            TCloseAction action = TCloseAction.caFree;
            // The close releases the hot keys, so the next test's form can register them again.
            RPG.RPGClose(RPG, ref action);
            // Cleared so the next test never starts from this test's map.
            RPGcode.Units.RPGcode.Map = null;
        }

        protected static TParty Party => RPGcode.Units.RPGcode.Party;
        protected static TMap Map => RPGcode.Units.RPGcode.Map;
        protected static TKeyID KeyID => RPGcode.Units.RPGcode.KeyID;

        // A key, as the WM_HOTKEY message of the hot key that RPGCreate registered for it.
        protected void Key(int HotKey)
        {
            object message = new TWMHotKey { Msg = 786, HotKey = HotKey };
            TObjectHelper.Dispatch(RPG, ref message);
        }

        /// <summary>
        /// The rich edit's underlying control is a RichTextBox, whose Lines splits the text.
        /// </summary>
        protected static string[] Lines(TRichEdit Edit) => ((RichTextBox)Edit.C).Lines;

        protected string LastLine => Lines(RPG.ConsoleRichEdit).Last();

        protected void NewMap(string Name, string X, string Y)
        {
            RPG.MEFileNameEdit.Text = Name;
            RPG.MESizeXEdit.Text = X;
            RPG.MESizeYEdit.Text = Y;
            RPG.MENewButtonClick(RPG.MENewButton);
        }

        // An object made through the console questions, under the player.
        protected void CreateObject(params string[] Answers)
        {
            RPG.MECreateObjectButtonClick(RPG.MECreateObjectButton);
            foreach (string answer in Answers)
            {
                RPG.ConsoleEdit.Text = answer;
                Key(KeyID.Enter);
            }
        }

        // The colour that the map view shows at the middle of the tile at (X, Y) from the player's.
        protected Color ViewAt(int X, int Y) => RPG.Canvas.Bitmap.GetPixel(260 + 300 + 40 * X, 10 + 300 + 40 * Y);

        protected static void AssertColor(int R, int G, int B, Color Colour) => Assert.Equal(Color.FromArgb(R, G, B).ToArgb(), Colour.ToArgb());
    }
}
