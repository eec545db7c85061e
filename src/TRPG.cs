/*
 * Drives a role-playing game's form: a side bar with a party summary, one page per character,
 * inventory and equipment grids and a magic tab, plus map editor buttons, a text console and
 * global hot keys for movement and tile painting. All game state lives in static members of
 * RPGcode.Units.RPGcode (Party, Map, CMode, QList, CMessage, KeyID), which the handlers read and
 * replace directly. RPGCreate has to run before the other handlers, because it builds Party, which
 * OutputSideBar and the grid draw handlers index, and it registers the hot keys that WMHotKey
 * dispatches and RPGClose releases. Console input goes from ConsoleButtonClick through
 * ConsolePrompt into MECreateObjectButtonClick, which steps QList through a short run of questions
 * to fill in a new map object. The character page keeps one fixed 22-row list layout, and its row
 * numbers are shared by the list builder, the owner-draw colours, the detail panel, the raise
 * button check and the raise action.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace RPGcode

{
    [TUnitName("RPGcode")]
    public partial class TRPG : TForm
    {
		/// <summary>
		/// Clicking it sets the first character's unassigned XP to a fixed amount (see
		/// AddXPButtonClick), so attribute raises can be tried without playing.
		/// </summary>
		public TButton AddXPButton;
		/// <summary>
		/// Its TabIndex picks the side bar page: 0 is the party summary, 1 to 4 are the pages of
		/// party members 1 to 4, 5 is inventory and equipment, and 6 is magic. OutputSideBar and
		/// the character handlers all read it.
		/// </summary>
		public TTabControl SideBarTabControl;
		public TBevel Bevel1;
		/// <summary>
		/// Member 1 gets a full panel of bevel, image, three bars and a text box. Members 2 to 4
		/// get only a text box with their name, shown only when Party.Members is large enough.
		/// </summary>
		public TRichEdit PartyMember1RichEdit;
		public TRichEdit PartyMember2RichEdit;
		public TRichEdit PartyMember3RichEdit;
		public TRichEdit PartyMember4RichEdit;
		public TBevel PartyBevel;
		public TRichEdit PartyRichEdit;
		public TBevel PartyMember1Bevel;
		public TImage PartyMember1Image;
		public TProgressBar PartyMember1XPProgressBar;
		public TProgressBar PartyMember1HPProgressBar;
		public TProgressBar PartyMember1MPProgressBar;
		/// <summary>
		/// Owner-drawn list with 22 rows in a fixed order, built by OutputCharacterListBox. The row
		/// index is the key used by CharacterListBoxDrawItem, OutputCharacterLBRichEdit,
		/// CheckCharacterRaiseButton and CharacterRaiseButtonClick.
		/// </summary>
		public TListBox CharacterListBox;
		public TBevel CharacterBevel;
		public TImage CharacterImage;
		public TRichEdit CharacterRichEdit;
		public TProgressBar CharacterXPProgressBar;
		public TProgressBar CharacterHPProgressBar;
		public TProgressBar CharacterMPProgressBar;
		/// <summary>
		/// Detail panel under the character list. It shows a class level with its percentage, or an
		/// attribute's spent XP and next cost, for the selected row.
		/// </summary>
		public TRichEdit CharacterLBRichEdit;
		/// <summary>
		/// Kept disabled by OutputSideBar and re-enabled only by CheckCharacterRaiseButton when the
		/// selected row can be raised.
		/// </summary>
		public TButton CharacterRaiseButton;
		/// <summary>
		/// Column 0 holds the row number at zero width, column 1 an item icon and column 2 the name
		/// and type. Cells are painted by InventoryStringGridDrawCell from Party.Inventory.
		/// </summary>
		public TStringGrid InventoryStringGrid;
		/// <summary>
		/// Icons for items of type "Sword". The icon index for each item comes from the "Image" key
		/// in Data\Sword.ini under the item's name.
		/// </summary>
		public TImageList SwordImageList;
		/// <summary>
		/// Six rows, one per equipment slot of the first character, labelled in OutputSideBar and
		/// painted by EquipmentStringGridDrawCell.
		/// </summary>
		public TStringGrid EquipmentStringGrid;
		public TTabSet EquipTabSet;
		/// <summary>
		/// Icons for items of type "Arrows", indexed through Data\Arrows.ini in the same way as the
		/// sword icons.
		/// </summary>
		public TImageList ArrowsImageList;
		public TImageList TilesImageList;
		public TRichEdit ItemInfoRichEdit;
		public TTabSet MagicTabSet;
		public TButton MESaveButton;
		/// <summary>
		/// The map name typed here picks the file Data\Maps\&lt;name&gt;.map for load and save. The
		/// warp button also uses it as the destination map name, and an empty value removes the
		/// warp at the party's spot.
		/// </summary>
		public TEdit MEFileNameEdit;
		public TCheckBox MEEnableCheckBox;
		/// <summary>
		/// Shows the loaded map's width, and the warp button also reads it as the destination X
		/// coordinate. MESizeYEdit plays the same two roles for height and Y.
		/// </summary>
		public TEdit MESizeXEdit;
		public TEdit MESizeYEdit;
		public TButton MELoadButton;
		public TButton MENewButton;
		/// <summary>
		/// Scrolling log of everything typed into the console, the prompts from ConsolePrompt and
		/// the object and warp listings.
		/// </summary>
		public TRichEdit ConsoleRichEdit;
		/// <summary>
		/// Single-line input. Its text is sent by ConsoleButtonClick, which the Enter hot key also
		/// triggers.
		/// </summary>
		public TEdit ConsoleEdit;
		public TButton MEWarpButton;
		public TButton MEWarpListButton;
		public TButton MECreateObjectButton;
		public TButton ConsoleButton;
		public TButton MEObjectListButton;
		/// <summary>
		/// Its click runs Map.Action, the same call the Ctrl hot key makes.
		/// </summary>
		public TButton Button1123;

        /// <summary>
        /// Both constructors only forward to the TForm base and set nothing of their own. Party and
        /// the hot keys are set up in RPGCreate.
        /// </summary>
        public TRPG(System.ComponentModel.Component AOwner) : base(AOwner)
        {
        }

        public TRPG(System.ComponentModel.Component AOwner, System.Int32 Dummy, Borland.Vcl.TCreateMode CreateMode) : base(AOwner, Dummy, CreateMode)
        {
        }

        /// <summary>
        /// Gives 0 for a null array, so a map whose MapObjects or Warps was never allocated behaves
        /// like an empty one. For example, null gives last = -1, the listing loops run zero times,
        /// and Array.Resize to 0 + 1 creates the first element.
        /// </summary>
        private static int ArrayLength(System.Array values)
        {
            return values != null ? values.Length : 0;
        }

        /// <summary>
        /// Ignores the box's checked state and only asks the current map to redraw itself.
        /// </summary>
        public void MEEnableCheckBoxClick(object Sender)
        {
            RPGcode.Units.RPGcode.Map.OutputMap();
        }

        public void MEObjectListButtonClick(object Sender)
        {
            // Prints one console line per map object, in array order, such as "[0]: Loc(3,4)
            // Name:... Img:... Action:2 Msg:...". With no objects, last is -1 and nothing is
            // printed.
            int last = ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) - 1;
            for (int i = 0; i <= last; i++)
                ConsoleRichEdit.Lines.Add("[" + SysUtils.IntToStr(i) + "]: Loc(" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.MapObjects[i].Loc.X) + "," + SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.MapObjects[i].Loc.Y) + ") Name:" + RPGcode.Units.RPGcode.Map.MapObjects[i].Name + " Img:" + RPGcode.Units.RPGcode.Map.MapObjects[i].Image + " Action:" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.MapObjects[i].Action) + " Msg:" + RPGcode.Units.RPGcode.Map.MapObjects[i].CMessage);
        }

        public void ConsoleButtonClick(object Sender)
        {
            // Empty input is ignored completely, so pressing Enter with nothing typed neither logs
            // a line nor answers a pending question.
            if (Borland.Delphi.Units.System.WStrCmp(ConsoleEdit.Text, "") != 0)
            {
                // The typed text is echoed to the log first, so it appears above any prompt that
                // ConsolePrompt prints in reply.
                ConsoleRichEdit.Lines.Add(ConsoleEdit.Text);
                // Text only counts as an answer while a question run is active. With CMode 0 the
                // line is just logged.
                if (RPGcode.Units.RPGcode.CMode != 0)
                    ConsolePrompt(ConsoleEdit.Text, 1);
                // Cleared after the call because the argument is read from ConsoleEdit.Text when
                // ConsolePrompt is called. Clearing first would forward an empty answer.
                ConsoleEdit.Clear();
            }
        }

        /// <summary>
        /// A step machine keyed by QList builds one map object from console answers. Step 0 appends
        /// an empty object and asks the first question. Steps 1 to 3 store the answer just typed
        /// into the newest (last) object and ask the next question. Step 4 stores the last answer,
        /// places the object at the party's spot and ends the run. Trace: click (QList 0→1,
        /// question 1), type a name and press Enter (ConsolePrompt sets CMessage and calls back
        /// here, Name set, QList 2, question 2), and so on until QList 4 resets to 0.
        /// </summary>
        public void MECreateObjectButtonClick(object Sender)
        {
            if (RPGcode.Units.RPGcode.QList == 0)
            {
                // The new object goes at the end of the array. Each later step writes to index
                // length - 1, so nothing else may append to MapObjects while a run is in progress.
                System.Array.Resize(ref RPGcode.Units.RPGcode.Map.MapObjects, ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) + 1);

                // CMode 1 makes ConsoleButtonClick and ConsolePrompt route each typed line back
                // into this method as the answer to the current step.
                RPGcode.Units.RPGcode.CMode = 1;
                RPGcode.Units.RPGcode.QList = 1;
                // QArray is indexed with QList - 1, so steps 1 to 4 use questions 0 to 3 and step
                // 4 asks nothing more.
                ConsolePrompt(ObjectQuestions.QArray[RPGcode.Units.RPGcode.QList - 1], 0);
            }
            else if (RPGcode.Units.RPGcode.QList == 1)
            {
                // CMessage holds the last line typed, which ConsolePrompt stores in Mode 1 just
                // before calling here.
                RPGcode.Units.RPGcode.Map.MapObjects[ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) - 1].Name = RPGcode.Units.RPGcode.CMessage;
                RPGcode.Units.RPGcode.QList = RPGcode.Units.RPGcode.QList + 1;
                ConsolePrompt(ObjectQuestions.QArray[RPGcode.Units.RPGcode.QList - 1], 0);
            }
            else if (RPGcode.Units.RPGcode.QList == 2)
            {
                RPGcode.Units.RPGcode.Map.MapObjects[ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) - 1].Image = RPGcode.Units.RPGcode.CMessage;
                RPGcode.Units.RPGcode.QList = RPGcode.Units.RPGcode.QList + 1;
                ConsolePrompt(ObjectQuestions.QArray[RPGcode.Units.RPGcode.QList - 1], 0);
            }
            else if (RPGcode.Units.RPGcode.QList == 3)
            {
                // The answer is parsed with StrToInt, which raises an error for text that is not a
                // whole number. In that case the QList increment below does not run, and the next
                // answer is taken for this same Action step.
                RPGcode.Units.RPGcode.Map.MapObjects[ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) - 1].Action = SysUtils.StrToInt(RPGcode.Units.RPGcode.CMessage);
                RPGcode.Units.RPGcode.QList = RPGcode.Units.RPGcode.QList + 1;
                ConsolePrompt(ObjectQuestions.QArray[RPGcode.Units.RPGcode.QList - 1], 0);
            }
            else if (RPGcode.Units.RPGcode.QList == 4)
            {
                RPGcode.Units.RPGcode.Map.MapObjects[ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) - 1].CMessage = RPGcode.Units.RPGcode.CMessage;
                // The object's position is not asked for. It is taken from where the party stands
                // when the last answer arrives.
                RPGcode.Units.RPGcode.Map.MapObjects[ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) - 1].Loc.X = RPGcode.Units.RPGcode.Party.Location.X;
                RPGcode.Units.RPGcode.Map.MapObjects[ArrayLength(RPGcode.Units.RPGcode.Map.MapObjects) - 1].Loc.Y = RPGcode.Units.RPGcode.Party.Location.Y;
                // The tile under the new object gets TType 1. Tiles is indexed as [X][Y].
                RPGcode.Units.RPGcode.Map.Tiles[RPGcode.Units.RPGcode.Party.Location.X][RPGcode.Units.RPGcode.Party.Location.Y].TType = 1;
                // Ending the run: CMode 0 makes the console stop forwarding lines, and QList 0
                // lets the next button click start a new object.
                RPGcode.Units.RPGcode.CMode = 0;
                RPGcode.Units.RPGcode.QList = 0;
                RPGcode.Units.RPGcode.Map.OutputMap();
            }
        }

        public void MEWarpListButtonClick(object Sender)
        {
            // Prints one console line per warp, such as "[1]: Loc(2,2) Dest: town (10,5)". With no
            // warps, last is -1 and nothing is printed.
            int last = ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1;
            for (int i = 0; i <= last; i++)
                ConsoleRichEdit.Lines.Add("[" + SysUtils.IntToStr(i) + "]: Loc(" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.Warps[i].Loc.X) + "," + SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.Warps[i].Loc.Y) + ") Dest: " + RPGcode.Units.RPGcode.Map.Warps[i].DestMap + " (" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.Warps[i].DestLoc.X) + "," + SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.Warps[i].DestLoc.Y) + ")");
        }

        /// <summary>
        /// Adds, edits or removes the warp at the party's current tile. If a warp is already there,
        /// an empty map name removes it and a non-empty name overwrites its destination. If none is
        /// there, a new warp is appended, with the destination taken from the map name and the two
        /// size boxes.
        /// </summary>
        public void MEWarpButtonClick(object Sender)
        {
            int last = ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1;
            for (int WarpIndex = 0; WarpIndex <= last; WarpIndex++)
            {
                // Looks for the first warp whose Loc equals the party location. Only that one is
                // acted on, because both branches return right after.
                if (RPGcode.Units.RPGcode.Map.Warps[WarpIndex].Loc.X == RPGcode.Units.RPGcode.Party.Location.X && RPGcode.Units.RPGcode.Map.Warps[WarpIndex].Loc.Y == RPGcode.Units.RPGcode.Party.Location.Y)
                {
                    if (Borland.Delphi.Units.System.WStrCmp(MEFileNameEdit.Text, "") == 0)
                    {
                        // With one warp left, the array is replaced by an empty one rather than
                        // shifted.
                        if (ArrayLength(RPGcode.Units.RPGcode.Map.Warps) == 1)
                        {
                            RPGcode.Units.RPGcode.Map.Warps = new TWarp[0];
                        }
                        else
                        {
                            // Removal keeps the order: every later entry moves one slot down and
                            // the last slot is cut off. Example: warps at (1,1), (2,2), (3,3) with
                            // the party on (2,2) give WarpIndex 1 and lastShift 1, so [2] is
                            // copied into [1] and the resize leaves (1,1), (3,3).
                            int lastShift = ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 2;
                            for (int i = WarpIndex; i <= lastShift; i++)
                            {
                                RPGcode.Units.RPGcode.Map.Warps[i].Loc.X = RPGcode.Units.RPGcode.Map.Warps[i + 1].Loc.X;
                                RPGcode.Units.RPGcode.Map.Warps[i].Loc.Y = RPGcode.Units.RPGcode.Map.Warps[i + 1].Loc.Y;
                                RPGcode.Units.RPGcode.Map.Warps[i].DestMap = RPGcode.Units.RPGcode.Map.Warps[i + 1].DestMap;
                                RPGcode.Units.RPGcode.Map.Warps[i].DestLoc.X = RPGcode.Units.RPGcode.Map.Warps[i + 1].DestLoc.X;
                                RPGcode.Units.RPGcode.Map.Warps[i].DestLoc.Y = RPGcode.Units.RPGcode.Map.Warps[i + 1].DestLoc.Y;
                            }

                            System.Array.Resize(ref RPGcode.Units.RPGcode.Map.Warps, ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1);
                        }
                    }
                    else
                    {
                        RPGcode.Units.RPGcode.Map.Warps[WarpIndex].DestMap = MEFileNameEdit.Text;
                        // The size boxes are reused here as destination coordinates, so they must
                        // hold whole numbers (StrToInt) when a warp is edited or added.
                        RPGcode.Units.RPGcode.Map.Warps[WarpIndex].DestLoc.X = SysUtils.StrToInt(MESizeXEdit.Text);
                        RPGcode.Units.RPGcode.Map.Warps[WarpIndex].DestLoc.Y = SysUtils.StrToInt(MESizeYEdit.Text);
                    }

                    // Returning here keeps an existing warp from also falling through to the
                    // append below, so a tile never gets a second warp from this button.
                    return;
                }
            }

            // Reached only when no warp sits on the party's tile. The new entry is the last
            // element and is filled in field by field.
            System.Array.Resize(ref RPGcode.Units.RPGcode.Map.Warps, ArrayLength(RPGcode.Units.RPGcode.Map.Warps) + 1);
            RPGcode.Units.RPGcode.Map.Warps[ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1].Loc.X = RPGcode.Units.RPGcode.Party.Location.X;
            RPGcode.Units.RPGcode.Map.Warps[ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1].Loc.Y = RPGcode.Units.RPGcode.Party.Location.Y;
            RPGcode.Units.RPGcode.Map.Warps[ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1].DestMap = MEFileNameEdit.Text;
            RPGcode.Units.RPGcode.Map.Warps[ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1].DestLoc.X = SysUtils.StrToInt(MESizeXEdit.Text);
            RPGcode.Units.RPGcode.Map.Warps[ArrayLength(RPGcode.Units.RPGcode.Map.Warps) - 1].DestLoc.Y = SysUtils.StrToInt(MESizeYEdit.Text);
        }

        public void ConsoleRichEditChange(object Sender)
        {
            // Runs on every change of the console log and passes a fixed message and parameters to
            // the control's own window procedure through Perform.
            ConsoleRichEdit.Perform(277, 1, 0);
        }

        public void MENewButtonClick(object Sender)
        {
            // The old map is disposed before the reference is replaced, so only one TMap is held
            // at a time.
            if (RPGcode.Units.RPGcode.Map != null)
                RPGcode.Units.RPGcode.Map.Dispose();
            // Unlike a load, this leaves the size boxes unchanged.
            RPGcode.Units.RPGcode.Map = new TMap("new");
        }

        public void MELoadButtonClick(object Sender)
        {
            if (RPGcode.Units.RPGcode.Map != null)
                RPGcode.Units.RPGcode.Map.Dispose();
            // The path is relative, Data\Maps\<name>.map, with no executable folder in front,
            // unlike the ini and bitmap paths elsewhere here.
            RPGcode.Units.RPGcode.Map = new TMap(@"Data\Maps\" + MEFileNameEdit.Text + ".map");
            // The loaded map's size is copied into the size boxes, which the warp button then
            // reads as destination coordinates.
            MESizeXEdit.Text = SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.MapSize.X);
            MESizeYEdit.Text = SysUtils.IntToStr(RPGcode.Units.RPGcode.Map.MapSize.Y);
        }

        public void MESaveButtonClick(object Sender)
        {
            // Uses the same path pattern as MELoadButtonClick, so a map saved under a name can be
            // loaded back with that name.
            RPGcode.Units.RPGcode.Map.MapSave(@"Data\Maps\" + MEFileNameEdit.Text + ".map");
        }

        public void FormKeyDown(object Sender, ref ushort Key, TShiftState Shift)
        {
        }

        public void InventoryStringGridMouseUp(
            object Sender,
            TMouseButton Button,
            TShiftState Shift,
            int X,
            int Y
        ) {
        }

        public void InventoryStringGridMouseDown(
            object Sender,
            TMouseButton Button,
            TShiftState Shift,
            int X,
            int Y
        ) {
        }

        public void EquipTabSetClick(object Sender)
        {
            // OutputSideBar reads EquipTabSet.TabIndex on the inventory page to choose between the
            // inventory-only layout and the equipment-plus-inventory layout.
            OutputSideBar();
        }

        public void EquipTabSetChange(object Sender, int NewTab, ref bool AllowChange)
        {
        }

        /// <summary>
        /// Paints one inventory cell. ARow indexes Party.Inventory directly. Column 1 draws an icon
        /// from the image list that matches the item type, column 2 writes the name over the type,
        /// and column 0 is left alone because OutputSideBar gives it zero width.
        /// </summary>
        public void InventoryStringGridDrawCell(
            object Sender,
            int ACol,
            int ARow,
            TRect Rect,
            TGridDrawState State
            ) {
            TIniFile tmpIni = null;
            TItem tmpItem = RPGcode.Units.RPGcode.Party.Inventory[ARow];
            if (ACol == 1)
            {
                // Item types are matched exactly with WStrCmp. A type other than "Sword" or
                // "Arrows" gets no icon in column 1.
                if (Borland.Delphi.Units.System.WStrCmp(tmpItem.ItemType, "Sword") == 0)
                {
                    // The ini file is opened once per painted cell and sits next to the
                    // executable. Its section is the item's name, and a missing "Image" key gives
                    // icon 0.
                    tmpIni = new TIniFile(
                        SysUtils.ExtractFilePath(Borland.Vcl.Units.Forms.Application.ExeName)
                        + @"Data\Sword.ini"
                    );
                    SwordImageList.Draw(
                        (Sender as TStringGrid).Canvas,
                        Rect.Left,
                        Rect.Top,
                        tmpIni.ReadInteger(tmpItem.Name, "Image", 0),
                        true
                    );
                }

                // This is a separate if, not an else. Since one ItemType cannot equal both
                // strings, at most one TIniFile is created, and the single Destroy at the end
                // frees it.
                if (Borland.Delphi.Units.System.WStrCmp(tmpItem.ItemType, "Arrows") == 0)
                {
                    tmpIni = new TIniFile(
                        SysUtils.ExtractFilePath(Borland.Vcl.Units.Forms.Application.ExeName)
                        + @"Data\Arrows.ini"
                    );
                    ArrowsImageList.Draw(
                        (Sender as TStringGrid).Canvas,
                        Rect.Left,
                        Rect.Top,
                        tmpIni.ReadInteger(tmpItem.Name, "Image", 0),
                        true
                    );
                }
            }
            else if (ACol == 2)
            {
                // The second line is drawn 15 pixels lower, so the row height has to fit two lines
                // of text.
                InventoryStringGrid.Canvas.TextOut(Rect.Left + 2, Rect.Top, tmpItem.Name);
                InventoryStringGrid.Canvas.TextOut(Rect.Left + 2, Rect.Top + 15, tmpItem.ItemType);
            }

            // tmpIni stays null for column 2 and for unmatched types, so it is destroyed only when
            // one was created.
            if (tmpIni != null)
                tmpIni.Destroy();
        }

        /// <summary>
        /// Paints one cell of the equipment grid for the first party member only, whatever
        /// character tab was last shown. Icon and text drawing work as in
        /// InventoryStringGridDrawCell.
        /// </summary>
        public void EquipmentStringGridDrawCell(
            object Sender,
            int ACol,
            int ARow,
            TRect Rect,
            TGridDrawState State
            ) {
            TIniFile tmpIni = null;
            TEquipment tmpEqp = RPGcode.Units.RPGcode.Party.Character[0].Equipment;
            // The row order RHand, LHand, Head, Body, Arms, Legs has to match the labels that
            // OutputSideBar puts in column 0. For example, ARow 3 picks Body.
            TItem tmpItem = new[] { tmpEqp.RHand, tmpEqp.LHand, tmpEqp.Head, tmpEqp.Body, tmpEqp.Arms, tmpEqp.Legs }[ARow];
            if (ACol == 1)
            {
                if (Borland.Delphi.Units.System.WStrCmp(tmpItem.ItemType, "Sword") == 0)
                {
                    tmpIni = new TIniFile(
                        SysUtils.ExtractFilePath(Borland.Vcl.Units.Forms.Application.ExeName)
                        + @"Data\Sword.ini"
                    );
                    SwordImageList.Draw(
                        (Sender as TStringGrid).Canvas,
                        Rect.Left,
                        Rect.Top,
                        tmpIni.ReadInteger(tmpItem.Name, "Image", 0),
                        true
                    );
                }

                if (Borland.Delphi.Units.System.WStrCmp(tmpItem.ItemType, "Arrows") == 0)
                {
                    tmpIni = new TIniFile(
                        SysUtils.ExtractFilePath(Borland.Vcl.Units.Forms.Application.ExeName)
                        + @"Data\Arrows.ini"
                    );
                    ArrowsImageList.Draw(
                        (Sender as TStringGrid).Canvas,
                        Rect.Left,
                        Rect.Top,
                        tmpIni.ReadInteger(tmpItem.Name, "Image", 0),
                        true
                    );
                }
            }
            else if (ACol == 2)
            {
                EquipmentStringGrid.Canvas.TextOut(Rect.Left + 2, Rect.Top, tmpItem.Name);
                EquipmentStringGrid.Canvas.TextOut(Rect.Left + 2, Rect.Top + 15, tmpItem.ItemType);
            }

            if (tmpIni != null)
                tmpIni.Destroy();
        }

        /// <summary>
        /// Applies a raise to the character of the current tab (tab 1 is Character[0]) for the
        /// selected list row. Class rows 2 to 7 set that class field to 1. Attribute rows 11 to 21
        /// replace the attribute with the value NextAttributeLevelXP returns for its current value.
        /// Afterwards the list, the detail panel and the button state are rebuilt.
        /// </summary>
        public void CharacterRaiseButtonClick(object Sender)
        {
            int SI = SideBarTabControl.TabIndex;
            TChar tmpChar = RPGcode.Units.RPGcode.Party.Character[SI - 1];
            int II = CharacterListBox.ItemIndex;
            switch (II)
            {
                case 2:
                    tmpChar.Knight = 1;
                    // OutputSideBar clears and refills the list box, which loses the selection, so
                    // the saved row index II is put back straight after.
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                case 3:
                    tmpChar.Ninja = 1;
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                case 4:
                    tmpChar.Archer = 1;
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                case 5:
                    tmpChar.Thief = 1;
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                case 6:
                    tmpChar.White = 1;
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                case 7:
                    tmpChar.Black = 1;
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                case 11:
                    tmpChar.HP = tmpChar.NextAttributeLevelXP(tmpChar.HP);
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                case 12:
                    tmpChar.MP = tmpChar.NextAttributeLevelXP(tmpChar.MP);
                    OutputSideBar();
                    CharacterListBox.ItemIndex = II;
                    break;
                // From here to row 21, the side bar is not redrawn. Only the refresh after the
                // switch updates the list, the detail panel and the button, so the header bars and
                // text of this character stay as they were.
                case 13:
                    tmpChar.Strength = tmpChar.NextAttributeLevelXP(tmpChar.Strength);
                    break;
                case 14:
                    tmpChar.Coordination = tmpChar.NextAttributeLevelXP(tmpChar.Coordination);
                    break;
                case 15:
                    tmpChar.Focus = tmpChar.NextAttributeLevelXP(tmpChar.Focus);
                    break;
                case 16:
                    tmpChar.Agility = tmpChar.NextAttributeLevelXP(tmpChar.Agility);
                    break;
                case 17:
                    tmpChar.Quickness = tmpChar.NextAttributeLevelXP(tmpChar.Quickness);
                    break;
                case 18:
                    tmpChar.RFire = tmpChar.NextAttributeLevelXP(tmpChar.RFire);
                    break;
                case 19:
                    tmpChar.RIce = tmpChar.NextAttributeLevelXP(tmpChar.RIce);
                    break;
                case 20:
                    tmpChar.RLightning = tmpChar.NextAttributeLevelXP(tmpChar.RLightning);
                    break;
                case 21:
                    tmpChar.REarth = tmpChar.NextAttributeLevelXP(tmpChar.REarth);
                    break;
            }

            // The list is rebuilt before the detail and button checks so that they read the
            // updated values. OutputCharacterListBox keeps the current selection across its Clear.
            OutputCharacterListBox(SI);
            OutputCharacterLBRichEdit(II, SI);
            CheckCharacterRaiseButton(II, SI);
        }

        /// <summary>
        /// Owner-draw for the character list. Rows are coloured by their fixed index: heading rows
        /// 0, 1 and 8 to 10 are bold on silver, the selected row is yellow, class rows 2 to 7 are
        /// money green and attribute rows from 11 up are sky blue. The text is then drawn with tab
        /// stops so the values line up.
        /// </summary>
        public void CharacterListBoxDrawItem(
            TWinControl Control,
            int Index,
            TRect Rect,
            TOwnerDrawState State
            ) {
            TCanvas ListCanvas;
            // Tab positions in pixels handed to TabbedTextOut. The "\t" in each "Label:\tvalue"
            // string moves the value to a stop, so values form a column.
            var tabs = new[] { 0, 100 };
            {
                ListCanvas = CharacterListBox.Canvas;
                // Heading rows are tested first, so they keep their own look even when selected
                // and never get the yellow highlight.
                if (Index == 0 || Index == 1 || (Index >= 8 && Index <= 10))
                {
                    ListCanvas.Brush.Color = TColor.clSilver;
                    ListCanvas.Font.Style = TFontStyles.fsBold;
                    // Rows 1 and 10 hold the unassigned levels and unassigned XP, and get green
                    // text. The other heading rows get maroon.
                    if (Index == 1 || Index == 10)
                        ListCanvas.Font.Color = TColor.clGreen;
                    else
                        ListCanvas.Font.Color = TColor.clMaroon;
                }
                else if (Index == CharacterListBox.ItemIndex)
                {
                    ListCanvas.Brush.Color = TColor.clYellow;
                    ListCanvas.Font.Color = TColor.clBlack;
                }
                else if (Index >= 2 && Index <= 7)
                {
                    ListCanvas.Brush.Color = TColor.clMoneyGreen;
                }
                else if (Index >= 11)
                {
                    ListCanvas.Brush.Color = TColor.clSkyBlue;
                }

                ListCanvas.Brush.Style = TBrushStyle.bsSolid;
                // The whole item rectangle is filled with the chosen brush before the text is
                // drawn, which paints over anything left from an earlier draw of that row.
                ListCanvas.FillRect(Rect);
                string itemText = CharacterListBox.Items.get_Strings(Index);
                // The length passed is the string's character count, or 0 when the item text is
                // null.
                Borland.Vcl.Units.Windows.TabbedTextOut(
                    CharacterListBox.Canvas.Handle,
                    Rect.Left + 2,
                    Rect.Top,
                    itemText,
                    itemText != null ? itemText.Length : 0,
                    2,
                    tabs,
                    0
                );
            }
        }

        /// <summary>
        /// A selection change rebuilds the list, the detail panel and the raise button for the
        /// current tab's character, and calls nothing else.
        /// </summary>
        public void CharacterListBoxClick(object Sender)
        {
            int SI = SideBarTabControl.TabIndex;
            int II = CharacterListBox.ItemIndex;
            OutputCharacterListBox(SI);
            OutputCharacterLBRichEdit(II, SI);
            CheckCharacterRaiseButton(II, SI);
        }

        public void SideBarTabControlChange(object Sender)
        {
            OutputSideBar();
        }

        public void Button2Click(object Sender)
        {
            // Builds a fresh item and puts it in RHand of the shared Character, then calls Output.
            // EquipSwordButtonClick writes the same slot, so whichever runs last sets it.
            TItem tmpItem = new TItem();
            tmpItem.Name = "Bronze Bow";
            tmpItem.ItemType = "Bow";
            RPGcode.Units.RPGcode.Character.RHand = tmpItem;
            Borland.Delphi.Units.System.Output();
        }

        public void Button1123Click(object Sender)
        {
            // The same call the Ctrl hot key makes in WMHotKey.
            RPGcode.Units.RPGcode.Map.Action();
        }

        public void EquipShieldButtonClick(object Sender)
        {
            // Same pattern as Button2Click, but for the LHand slot.
            TItem tmpItem = new TItem();
            tmpItem.Name = "Bronze Shield";
            tmpItem.ItemType = "Shield";
            RPGcode.Units.RPGcode.Character.LHand = tmpItem;
            Borland.Delphi.Units.System.Output();
        }

        public void EquipSwordButtonClick(object Sender)
        {
            TItem tmpItem = new TItem();
            tmpItem.Name = "Bronze Sword";
            tmpItem.ItemType = "Sword";
            RPGcode.Units.RPGcode.Character.RHand = tmpItem;
            Borland.Delphi.Units.System.Output();
        }

        /// <summary>
        /// Creates Party from SaveGame before OutputSideBar, because the side bar reads Party
        /// straight away. Then, for each of ten keys, it turns a shortcut value into a key code
        /// with ShortCutToKey, gets a global atom to use as a unique hot key id, stores that id in
        /// KeyID and registers the hot key on this form's window. Windows hot keys are system-wide
        /// while registered, and WMHotKey receives them.
        /// </summary>
        public void RPGCreate(object Sender)
        {
            ushort Key = 0;
            TShiftState Shift = default(TShiftState);
            RPGcode.Units.RPGcode.Party = new TParty(RPGcode.Units.RPGcode.SaveGame);
            OutputSideBar();
            // Key and Shift are reused for every conversion. Only Key is passed on, and the Shift
            // result is discarded.
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)13, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Enter = Borland.Vcl.Units.Windows.GlobalAddAtom("ENTER");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Enter, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)17, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Ctrl = Borland.Vcl.Units.Windows.GlobalAddAtom("CTRL");
            // This is the only registration with modifier value 2. All the others pass 0.
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Ctrl, 2, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)38, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Up = Borland.Vcl.Units.Windows.GlobalAddAtom("UP");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Up, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)40, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Down = Borland.Vcl.Units.Windows.GlobalAddAtom("DOWN");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Down, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)37, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Left = Borland.Vcl.Units.Windows.GlobalAddAtom("LEFT");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Left, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)39, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Right = Borland.Vcl.Units.Windows.GlobalAddAtom("RIGHT");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Right, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)96, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Dirt = Borland.Vcl.Units.Windows.GlobalAddAtom("DIRT");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Dirt, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)97, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Wall = Borland.Vcl.Units.Windows.GlobalAddAtom("WALL");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Wall, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)99, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Door = Borland.Vcl.Units.Windows.GlobalAddAtom("DOOR");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Door, 0, Key);
            Borland.Vcl.Units.Menus.ShortCutToKey((TShortCut)100, ref Key, ref Shift);
            RPGcode.Units.RPGcode.KeyID.Roof = Borland.Vcl.Units.Windows.GlobalAddAtom("ROOF");
            Borland.Vcl.Units.Windows.RegisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Roof, 0, Key);
        }

        /// <summary>
        /// Releases what RPGCreate set up: each hot key is unregistered by its stored id and then
        /// its atom is deleted, and after that Party and Map are disposed if present. Any key added
        /// to RPGCreate needs a matching pair of lines here, or it stays registered after the form
        /// closes.
        /// </summary>
        public void RPGClose(object Sender, ref TCloseAction Action)
        {
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Enter);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Ctrl);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Up);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Down);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Left);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Right);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Dirt);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Wall);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Door);
            Borland.Vcl.Units.Windows.UnregisterHotKey(Handle, RPGcode.Units.RPGcode.KeyID.Roof);
            // The atom is deleted only after its hot key is unregistered, so the id stays valid
            // for UnregisterHotKey.
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Enter);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Ctrl);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Up);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Down);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Left);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Right);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Dirt);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Wall);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Door);
            Borland.Vcl.Units.Windows.GlobalDeleteAtom((ushort)RPGcode.Units.RPGcode.KeyID.Roof);
            if (RPGcode.Units.RPGcode.Party != null)
                RPGcode.Units.RPGcode.Party.Dispose();
            if (RPGcode.Units.RPGcode.Map != null)
                RPGcode.Units.RPGcode.Map.Dispose();
        }

        /// <summary>
        /// Receives the message number given in the attribute and compares the hot key id against
        /// the ids stored in KeyID. Ids with no match are ignored.
        /// </summary>
        [MessageMethod(786)]
        public virtual void WMHotKey(ref TWMHotKey Msg)
        {
            if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Enter)
            {
                // Enter works like clicking the console button, so typed answers can be sent
                // without the mouse.
                ConsoleButtonClick(null);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Ctrl)
            {
                RPGcode.Units.RPGcode.Map.Action();
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Up)
            {
                // The four arrow keys each pass their own direction to Map.MoveCharacter.
                RPGcode.Units.RPGcode.Map.MoveCharacter(TDir.dUP);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Down)
            {
                RPGcode.Units.RPGcode.Map.MoveCharacter(TDir.dDOWN);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Left)
            {
                RPGcode.Units.RPGcode.Map.MoveCharacter(TDir.dLEFT);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Right)
            {
                RPGcode.Units.RPGcode.Map.MoveCharacter(TDir.dRIGHT);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Dirt)
            {
                // The four editor keys pass codes 0, 1, 2 and 4 to Map.MapEditor. No key here
                // sends 3.
                RPGcode.Units.RPGcode.Map.MapEditor(0);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Wall)
            {
                RPGcode.Units.RPGcode.Map.MapEditor(1);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Door)
            {
                RPGcode.Units.RPGcode.Map.MapEditor(2);
            }
            else if (Msg.HotKey == RPGcode.Units.RPGcode.KeyID.Roof)
            {
                RPGcode.Units.RPGcode.Map.MapEditor(4);
            }
        }

        /// <summary>
        /// Rebuilds the side bar for the current tab. It first hides every control of every page
        /// and then shows and fills only those for SI, so a control shown by one page never stays
        /// visible on another. Any SI outside 0 to 6 leaves all of them hidden.
        /// </summary>
        public void OutputSideBar()
        {
            int SI = SideBarTabControl.TabIndex;
            int LevelXP;
            PartyBevel.Visible = false;
            PartyRichEdit.Visible = false;
            PartyMember1Bevel.Visible = false;
            PartyMember1HPProgressBar.Visible = false;
            PartyMember1MPProgressBar.Visible = false;
            PartyMember1XPProgressBar.Visible = false;
            PartyMember1Image.Visible = false;
            PartyMember1RichEdit.Visible = false;
            PartyMember2RichEdit.Visible = false;
            PartyMember3RichEdit.Visible = false;
            PartyMember4RichEdit.Visible = false;
            CharacterBevel.Visible = false;
            CharacterHPProgressBar.Visible = false;
            CharacterMPProgressBar.Visible = false;
            CharacterXPProgressBar.Visible = false;
            CharacterImage.Visible = false;
            CharacterRichEdit.Visible = false;
            CharacterListBox.Visible = false;
            CharacterLBRichEdit.Visible = false;
            CharacterRaiseButton.Visible = false;
            EquipTabSet.Visible = false;
            EquipmentStringGrid.Visible = false;
            InventoryStringGrid.Visible = false;
            ItemInfoRichEdit.Visible = false;
            MagicTabSet.Visible = false;
            switch (SI)
            {
                // Party summary: gold, then a full panel for the first member and name-only boxes
                // for members 2 to 4.
                case 0:
                    PartyBevel.Visible = true;
                    PartyRichEdit.Visible = true;
                    PartyRichEdit.Clear();
                    PartyRichEdit.Lines.Add(
                        "Gold: " + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Gold)
                    );
                    PartyMember1Bevel.Visible = true;
                    PartyMember1HPProgressBar.Visible = true;
                    PartyMember1MPProgressBar.Visible = true;
                    PartyMember1XPProgressBar.Visible = true;
                    PartyMember1Image.Visible = true;
                    PartyMember1RichEdit.Visible = true;
                    PartyMember1RichEdit.Clear();
                    // Each bar gets its own fixed value through SendMessage before its position is
                    // set. The same three values are used for the character page bars below.
                    Borland.Vcl.Units.Windows.SendMessage(
                        PartyMember1HPProgressBar.Handle,
                        1033,
                        0,
                        255
                    );
                    // HP bar percentage is HPQ / HP * 100, rounded. For example, HPQ 45 and HP 60
                    // give 75.
                    PartyMember1HPProgressBar.Position = ((int)(System.Math.Round(
                        (double)RPGcode.Units.RPGcode.Party.Character[0].Attributes.HPQ
                            / RPGcode.Units.RPGcode.Party.Character[0].Attributes.HP
                            * 100
                    )));
                    Borland.Vcl.Units.Windows.SendMessage(
                        PartyMember1MPProgressBar.Handle,
                        1033,
                        0,
                        16711680
                    );
                    // MP bar percentage is divided by MP + 0.0001, so an MP of 0 still gives a
                    // finite result of 0. For example, MPQ 10 and MP 20 give 49.99975, which
                    // rounds to 50.
                    PartyMember1MPProgressBar.Position = ((int)(System.Math.Round(
                        RPGcode.Units.RPGcode.Party.Character[0].Attributes.MPQ
                            / (RPGcode.Units.RPGcode.Party.Character[0].Attributes.MP + 0.0001)
                            * 100
                    )));
                    // XP needed for the next level is taken as 100 × (Level + 1)². For example,
                    // Level 2 gives 900.
                    LevelXP =
                    100 * (RPGcode.Units.RPGcode.Party.Character[0].Levels.Level + 1) * (RPGcode.Units.RPGcode.Party.Character[0].Levels.Level + 1);
                    Borland.Vcl.Units.Windows.SendMessage(
                        PartyMember1XPProgressBar.Handle,
                        1033,
                        0,
                        0
                    );
                    // XP bar shows the progress through the current level: (LevelXP - ToNextLevel)
                    // / LevelXP * 100. For example, 900 and 300 give 600 / 900 * 100 = 66.7, which
                    // rounds to 67.
                    PartyMember1XPProgressBar.Position = ((int)(System.Math.Round(
                        (double)(LevelXP - RPGcode.Units.RPGcode.Party.Character[0].XP.ToNextLevel)
                        / LevelXP
                        * 100
                    )));
                    // Portrait bitmap Images\CP<n>.bmp in the executable's folder, where n is
                    // CharInfo.Image.
                    PartyMember1Image.Picture.LoadFromFile(
                        SysUtils.ExtractFilePath(Borland.Vcl.Units.Forms.Application.ExeName)
                        + @"Images\CP"
                        + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].CharInfo.Image)
                        + ".bmp"
                    );
                    // Attributes set before Lines.Add apply to the text added next, so the HP/MP
                    // line is added blue and bold.
                    PartyMember1RichEdit.SelAttributes.Color = TColor.clBlue;
                    PartyMember1RichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    PartyMember1RichEdit.Lines.Add(
                        "HP: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].Attributes.HPQ)
                            + "/"
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].Attributes.HP)
                            + "   MP: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].Attributes.MPQ)
                            + "/"
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].Attributes.MP)
                    );
                    PartyMember1RichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    PartyMember1RichEdit.Lines.Add(
                        Borland.Delphi.Units.System.ShortStringToString(RPGcode.Units.RPGcode.Party.Character[0].CharInfo.Name)
                    );
                    PartyMember1RichEdit.Lines.Add(
                        RPGcode.Units.RPGcode.Party.Character[0].CharInfo.ChClass
                            + " / "
                            + RPGcode.Units.RPGcode.Party.Character[0].CharInfo.ChSubClass
                    );
                    PartyMember1RichEdit.Lines.Add(
                        "Level " + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].Levels.Level)
                    );
                    PartyMember1RichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].XP.ToNextLevel)
                    );
                    // After all lines are added, the first characters are selected again, as many
                    // as "HP: x/y" is long, and turned red, so only the HP part is red and the MP
                    // part stays blue. For example, HPQ 45 and HP 60 give "HP: 45/60", 9
                    // characters.
                    PartyMember1RichEdit.SelStart = 0;
                    PartyMember1RichEdit.SelLength =
                        ("HP: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].Attributes.HPQ)
                            + "/"
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[0].Attributes.HP))
                            .Length;
                    PartyMember1RichEdit.SelAttributes.Color = TColor.clRed;
                    // The ifs are nested, so member N's box is shown only when Members is at least
                    // N, up to 4.
                    if (RPGcode.Units.RPGcode.Party.Members >= 2)
                    {
                        PartyMember2RichEdit.Visible = true;
                        PartyMember2RichEdit.Clear();
                        PartyMember2RichEdit.Lines.Add(
                            Borland.Delphi.Units.System.ShortStringToString(
                                RPGcode.Units.RPGcode.Party.Character[1].CharInfo.Name
                            )
                        );
                        if (RPGcode.Units.RPGcode.Party.Members >= 3)
                        {
                            PartyMember3RichEdit.Visible = true;
                            PartyMember3RichEdit.Clear();
                            PartyMember3RichEdit.Lines.Add(
                                Borland.Delphi.Units.System.ShortStringToString(
                                    RPGcode.Units.RPGcode.Party.Character[2].CharInfo.Name
                                )
                            );
                            if (RPGcode.Units.RPGcode.Party.Members == 4)
                            {
                                PartyMember4RichEdit.Visible = true;
                                PartyMember4RichEdit.Clear();
                                PartyMember4RichEdit.Lines.Add(
                                    Borland.Delphi.Units.System.ShortStringToString(
                                        RPGcode.Units.RPGcode.Party.Character[3].CharInfo.Name
                                    )
                                );
                            }
                        }
                    }

                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                    // A tab past the current party size shows an empty page, because the hide-all
                    // step above already ran.
                    if (SI <= RPGcode.Units.RPGcode.Party.Members)
                    {
                        // Places the character box at (5, 30). The list, detail panel and button
                        // positions below are set absolutely here.
                        MoveCharacterBox(5, 30);
                        CharacterBevel.Visible = true;
                        CharacterHPProgressBar.Visible = true;
                        CharacterMPProgressBar.Visible = true;
                        CharacterXPProgressBar.Visible = true;
                        CharacterImage.Visible = true;
                        CharacterRichEdit.Visible = true;
                        CharacterRichEdit.Clear();
                        Borland.Vcl.Units.Windows.SendMessage(
                            CharacterHPProgressBar.Handle,
                            1033,
                            0,
                            255
                        );
                        // The bar calculations from here to the XP bar match the party summary,
                        // with the tab's member Character[SI - 1] in place of Character[0].
                        CharacterHPProgressBar.Position = ((int)(System.Math.Round(
                            (double)RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.HPQ
                                / RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.HP
                                * 100
                        )));
                        Borland.Vcl.Units.Windows.SendMessage(
                            CharacterMPProgressBar.Handle,
                            1033,
                            0,
                            16711680
                        );
                        CharacterMPProgressBar.Position = ((int)(System.Math.Round(
                            RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.MPQ
                                / (RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.MP + 0.0001)
                                * 100
                        )));
                        LevelXP =
                        100
                            * (RPGcode.Units.RPGcode.Party.Character[SI - 1].Levels.Level + 1)
                            * (RPGcode.Units.RPGcode.Party.Character[SI - 1].Levels.Level + 1);
                        Borland.Vcl.Units.Windows.SendMessage(
                            CharacterXPProgressBar.Handle,
                            1033,
                            0,
                            0
                        );
                        CharacterXPProgressBar.Position = ((int)(System.Math.Round(
                            (double)(LevelXP - RPGcode.Units.RPGcode.Party.Character[SI - 1].XP.ToNextLevel)
                            / LevelXP
                            * 100
                        )));
                        CharacterImage.Picture.LoadFromFile(
                            SysUtils.ExtractFilePath(
                                Borland.Vcl.Units.Forms.Application.ExeName
                            )
                                + @"Images\CP"
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].CharInfo.Image
                                )
                                + ".bmp"
                        );
                        CharacterRichEdit.SelAttributes.Color = TColor.clBlue;
                        CharacterRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                        CharacterRichEdit.Lines.Add(
                            "HP: "
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.HPQ
                                )
                                + "/"
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.HP
                                )
                                + "   MP: "
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.MPQ
                                )
                                + "/"
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.MP
                                )
                        );
                        CharacterRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                        CharacterRichEdit.Lines.Add(
                            Borland.Delphi.Units.System.ShortStringToString(
                                RPGcode.Units.RPGcode.Party.Character[SI - 1].CharInfo.Name
                            )
                        );
                        CharacterRichEdit.Lines.Add(
                            RPGcode.Units.RPGcode.Party.Character[SI - 1].CharInfo.ChClass
                                + " / "
                                + RPGcode.Units.RPGcode.Party.Character[SI - 1].CharInfo.ChSubClass
                        );
                        CharacterRichEdit.Lines.Add(
                            "Level "
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].Levels.Level
                                )
                        );
                        CharacterRichEdit.Lines.Add(
                            "To Next Level: "
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].XP.ToNextLevel
                                )
                        );
                        CharacterRichEdit.SelStart = 0;
                        CharacterRichEdit.SelLength =
                            ("HP: "
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.HPQ
                                )
                                + "/"
                                + SysUtils.IntToStr(
                                    RPGcode.Units.RPGcode.Party.Character[SI - 1].Attributes.HP
                                ))
                                .Length;
                        CharacterRichEdit.SelAttributes.Color = TColor.clRed;
                        CharacterListBox.Left = 5;
                        CharacterListBox.Top = 160;
                        CharacterListBox.Height = 290;
                        CharacterListBox.Visible = true;
                        // After Clear the list has no selection. OutputCharacterLBRichEdit only
                        // writes text for rows 2 to 7 and 11 to 21, so the detail panel starts
                        // empty.
                        CharacterListBox.Clear();
                        OutputCharacterListBox(SI);
                        CharacterLBRichEdit.Left = 5;
                        CharacterLBRichEdit.Top = 450;
                        CharacterLBRichEdit.Height = 45;
                        CharacterLBRichEdit.Visible = true;
                        CharacterLBRichEdit.Clear();
                        OutputCharacterLBRichEdit(CharacterListBox.ItemIndex, SI);
                        CharacterRaiseButton.Left = 200;
                        CharacterRaiseButton.Top = 450;
                        CharacterRaiseButton.Height = 45;
                        CharacterRaiseButton.Visible = true;
                        // The raise button always starts disabled here. It is enabled only once
                        // CheckCharacterRaiseButton runs after the user picks a row.
                        CharacterRaiseButton.Enabled = false;
                    }

                    break;
                case 5:
                    EquipTabSet.Left = 5;
                    EquipTabSet.Top = 25;
                    EquipTabSet.Visible = true;
                    // Equipment tab 0 shows only the inventory at full height (300). Any other tab
                    // stacks the equipment grid over a shorter inventory (190 each).
                    if (EquipTabSet.TabIndex == 0)
                    {
                        InventoryStringGrid.Left = 5;
                        InventoryStringGrid.Top = 45;
                        InventoryStringGrid.Height = 300;
                        InventoryStringGrid.Visible = true;
                        ItemInfoRichEdit.Left = 5;
                        ItemInfoRichEdit.Top = 500;
                        ItemInfoRichEdit.Height = 100;
                        ItemInfoRichEdit.Visible = true;
                        // Inventory grid is set to a fixed 100 rows. Column 0 gets zero width but
                        // still holds the row number "0" to "99", written by the loop below.
                        InventoryStringGrid.RowCount = 100;
                        InventoryStringGrid.set_ColWidths(0, 0);
                        InventoryStringGrid.set_ColWidths(1, 30);
                        InventoryStringGrid.set_ColWidths(2, 186);
                        int II = 0;
                        // A do-while from 0 that stops when II reaches 100, so it writes exactly
                        // rows 0 to 99.
                        do
                        {
                            InventoryStringGrid.set_Cells(0, II, SysUtils.IntToStr(II));
                            II = II + 1;
                        } while (II != 100);
                    }
                    else
                    {
                        EquipmentStringGrid.Left = 5;
                        EquipmentStringGrid.Top = 45;
                        EquipmentStringGrid.Height = 190;
                        EquipmentStringGrid.Visible = true;
                        InventoryStringGrid.Left = 5;
                        InventoryStringGrid.Top = 240;
                        InventoryStringGrid.Height = 190;
                        InventoryStringGrid.Visible = true;
                        ItemInfoRichEdit.Left = 5;
                        ItemInfoRichEdit.Top = 500;
                        ItemInfoRichEdit.Height = 100;
                        ItemInfoRichEdit.Visible = true;
                        // Six rows whose labels in column 0 must stay in the same order as the
                        // slot array in EquipmentStringGridDrawCell.
                        EquipmentStringGrid.RowCount = 6;
                        EquipmentStringGrid.set_ColWidths(0, 60);
                        EquipmentStringGrid.set_ColWidths(1, 30);
                        EquipmentStringGrid.set_ColWidths(2, 126);
                        EquipmentStringGrid.set_Cells(0, 0, "RHand");
                        EquipmentStringGrid.set_Cells(0, 1, "LHand");
                        EquipmentStringGrid.set_Cells(0, 2, "Head");
                        EquipmentStringGrid.set_Cells(0, 3, "Body");
                        EquipmentStringGrid.set_Cells(0, 4, "Arms");
                        EquipmentStringGrid.set_Cells(0, 5, "Legs");
                        InventoryStringGrid.RowCount = 100;
                        InventoryStringGrid.set_ColWidths(0, 0);
                        InventoryStringGrid.set_ColWidths(1, 30);
                        InventoryStringGrid.set_ColWidths(2, 186);
                        int II = 0;
                        do
                        {
                            InventoryStringGrid.set_Cells(0, II, SysUtils.IntToStr(II));
                            II = II + 1;
                        } while (II != 100);
                    }

                    break;
                case 6:
                    // The magic page only shows its tab set at (5, 25). Nothing else is filled in.
                    MagicTabSet.Left = 5;
                    MagicTabSet.Top = 25;
                    MagicTabSet.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Refills the character list for character number i, where i is 1-based like the side bar
        /// tab, so it reads Character[i - 1]. It adds 22 rows in a fixed order: 0 Level, 1
        /// unassigned levels, 2 to 7 the six classes, 8 to 10 XP totals, 11 HP, 12 MP, 13 to 17 the
        /// five stats and 18 to 21 the four resistances. Changing this order means changing every
        /// switch and range keyed on these indexes.
        /// </summary>
        public void OutputCharacterListBox(int i)
        {
            TStrings Items;
            // The selection is saved before Clear and put back at the end, so a refresh of the
            // values keeps the row the user picked.
            int OldIndex = CharacterListBox.ItemIndex;
            CharacterListBox.Clear();
            Items = CharacterListBox.Items;
            Items.Add(
                "Level:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Levels.Level)
            );
            Items.Add(
                "Unassigned Levels:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].LUnassigned)
            );
            Items.Add(
                "Knight:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Knight)
            );
            Items.Add(
                "Ninja:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Ninja)
            );
            Items.Add(
                "Archer:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Archer)
            );
            Items.Add(
                "Thief:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Thief)
            );
            Items.Add(
                "White:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].White)
            );
            Items.Add(
                "Black:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Black)
            );
            Items.Add(
                "Total XP:\t" + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].XP.Total)
            );
            Items.Add(
                "XP to Level:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].XP.ToNextLevel)
            );
            Items.Add(
                "Unassigned XP:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].XPUnassigned)
            );
            Items.Add(
                "HP:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.HP)
            );
            Items.Add(
                "MP:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.MP)
            );
            Items.Add(
                "Strength:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.Strength)
            );
            Items.Add(
                "Coordination:\t"
                    + SysUtils.IntToStr(
                        RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.Coordination
                    )
            );
            Items.Add(
                "Focus:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.Focus)
            );
            Items.Add(
                "Agility:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.Agility)
            );
            Items.Add(
                "Quickness:\t"
                    + SysUtils.IntToStr(
                        RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.Quickness
                    )
            );
            Items.Add(
                "RFire:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.RFire)
            );
            Items.Add(
                "RIce:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.RIce)
            );
            Items.Add(
                "RLightning:\t"
                    + SysUtils.IntToStr(
                        RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.RLightning
                    )
            );
            Items.Add(
                "REarth:\t"
                    + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Attributes.REarth)
            );
            CharacterListBox.ItemIndex = OldIndex;
        }

        /// <summary>
        /// Fills the detail panel for list row Index of character number i. Class rows 2 to 7 show
        /// a bold "[group / class]" heading and then the class level with LevelPercent of that
        /// class level against the overall level. Attribute rows 11 to 21 show the XP already in
        /// the attribute and what NextAttributeLevelXP gives for it. Any other index, such as a
        /// heading row or no selection, leaves the panel empty.
        /// </summary>
        public void OutputCharacterLBRichEdit(int Index, int i)
        {
            CharacterLBRichEdit.Clear();
            switch (Index)
            {
                case 2:
                    // Bold is set before the heading line and reset to the default style after it,
                    // so only the heading is bold.
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Fighter / Knight]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "Level: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Knight)
                            + "   ["
                            + RPGcode.Units.RPGcode.Party.Character[i - 1].LevelPercent(
                    RPGcode.Units.RPGcode.Party.Character[i - 1].Knight, RPGcode.Units.RPGcode.Party.Character[i - 1].Levels.Level
                            )
                            + "%]"
                    );
                    break;
                case 3:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Fighter / Ninja]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "Level: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Ninja)
                            + "   ["
                            + RPGcode.Units.RPGcode.Party.Character[i - 1].LevelPercent(
                    RPGcode.Units.RPGcode.Party.Character[i - 1].Ninja, RPGcode.Units.RPGcode.Party.Character[i - 1].Levels.Level
                            )
                            + "%]"
                    );
                    break;
                case 4:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Expert / Archer]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "Level: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Archer)
                            + "   ["
                            + RPGcode.Units.RPGcode.Party.Character[i - 1].LevelPercent(
                    RPGcode.Units.RPGcode.Party.Character[i - 1].Archer, RPGcode.Units.RPGcode.Party.Character[i - 1].Levels.Level
                            )
                            + "%]"
                    );
                    break;
                case 5:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Expert / Thief]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "Level: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Thief)
                            + "   ["
                            + RPGcode.Units.RPGcode.Party.Character[i - 1].LevelPercent(
                    RPGcode.Units.RPGcode.Party.Character[i - 1].Thief, RPGcode.Units.RPGcode.Party.Character[i - 1].Levels.Level
                            )
                            + "%]"
                    );
                    break;
                case 6:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Mage / White]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "Level: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].White)
                            + "   ["
                            + RPGcode.Units.RPGcode.Party.Character[i - 1].LevelPercent(
                    RPGcode.Units.RPGcode.Party.Character[i - 1].White, RPGcode.Units.RPGcode.Party.Character[i - 1].Levels.Level
                            )
                            + "%]"
                    );
                    break;
                case 7:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Mage / Black]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "Level: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Black)
                            + "   ["
                            + RPGcode.Units.RPGcode.Party.Character[i - 1].LevelPercent(
                    RPGcode.Units.RPGcode.Party.Character[i - 1].Black, RPGcode.Units.RPGcode.Party.Character[i - 1].Levels.Level
                            )
                            + "%]"
                    );
                    break;
                case 11:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[HP]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    // For attribute rows, the stored value is shown as XP spent, and the next cost
                    // comes from passing that same value to NextAttributeLevelXP. This is the same
                    // function the raise action uses to set the new value.
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].HP)
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].HP
                                )
                            )
                    );
                    break;
                case 12:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[MP]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].MP)
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].MP
                                )
                            )
                    );
                    break;
                case 13:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Strength]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].Strength
                            )
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].Strength
                                )
                            )
                    );
                    break;
                case 14:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Coordination]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].Coordination
                            )
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].Coordination
                                )
                            )
                    );
                    break;
                case 15:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Focus]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Focus)
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].Focus
                                )
                            )
                    );
                    break;
                case 16:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Agility]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].Agility)
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].Agility
                                )
                            )
                    );
                    break;
                case 17:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Quickness]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].Quickness
                            )
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].Quickness
                                )
                            )
                    );
                    break;
                case 18:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Resistance: Fire]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].RFire)
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].RFire
                                )
                            )
                    );
                    break;
                case 19:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Resistance: Ice]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].RIce)
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].RIce
                                )
                            )
                    );
                    break;
                case 20:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Resistance: Lightning]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].RLightning
                            )
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].RLightning
                                )
                            )
                    );
                    break;
                case 21:
                    CharacterLBRichEdit.SelAttributes.Style = TFontStyles.fsBold;
                    CharacterLBRichEdit.Lines.Add("[Resistance: Earth]");
                    CharacterLBRichEdit.SelAttributes.Style = default(TFontStyles);
                    CharacterLBRichEdit.Lines.Add(
                        "XP Spent: "
                            + SysUtils.IntToStr(RPGcode.Units.RPGcode.Party.Character[i - 1].REarth)
                    );
                    CharacterLBRichEdit.Lines.Add(
                        "To Next Level: "
                            + SysUtils.IntToStr(
                                RPGcode.Units.RPGcode.Party.Character[i - 1].NextAttributeLevelXP(
                                    RPGcode.Units.RPGcode.Party.Character[i - 1].REarth
                                )
                            )
                    );
                    break;
            }
        }

        /// <summary>
        /// Decides whether the raise button is enabled for list row II of character number TI
        /// (1-based). It starts disabled. Class rows 2 to 7 need at least one unassigned level.
        /// Attribute rows 11 to 21 need unassigned XP at least equal to NextAttributeLevelXP of the
        /// attribute's current value. Rows 0, 1, 8 to 10 and no selection keep it disabled.
        /// </summary>
        public void CheckCharacterRaiseButton(int II, int TI)
        {
            CharacterRaiseButton.Enabled = false;
            if (II >= 2 && II <= 7)
            {
                if (RPGcode.Units.RPGcode.Party.Character[TI - 1].LUnassigned >= 1) CharacterRaiseButton.Enabled = true;
            }
            else
            {
                {
                    var tmpChar = RPGcode.Units.RPGcode.Party.Character[TI - 1];
                    switch (II)
                    {
                        case 11:
                            // The negated "<" means the button is enabled when XPUnassigned >=
                            // cost. For example, 1000 unassigned and a cost of 250 enable it, and
                            // exactly 250 enables it too.
                            if ( !(tmpChar.XPUnassigned < tmpChar.NextAttributeLevelXP(tmpChar.HP)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 12:
                            if ( !(tmpChar.XPUnassigned < tmpChar.NextAttributeLevelXP(tmpChar.MP)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 13:
                            if ( !(tmpChar.XPUnassigned
                                    < tmpChar.NextAttributeLevelXP(tmpChar.Strength)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 14:
                            if ( !(tmpChar.XPUnassigned
                                    < tmpChar.NextAttributeLevelXP(tmpChar.Coordination)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 15:
                            if ( !(tmpChar.XPUnassigned < tmpChar.NextAttributeLevelXP(tmpChar.Focus)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 16:
                            if ( !(tmpChar.XPUnassigned < tmpChar.NextAttributeLevelXP(tmpChar.Agility)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 17:
                            if ( !(tmpChar.XPUnassigned
                                    < tmpChar.NextAttributeLevelXP(tmpChar.Quickness)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 18:
                            if ( !(tmpChar.XPUnassigned < tmpChar.NextAttributeLevelXP(tmpChar.RFire)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 19:
                            if ( !(tmpChar.XPUnassigned < tmpChar.NextAttributeLevelXP(tmpChar.RIce)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 20:
                            if ( !(tmpChar.XPUnassigned
                                    < tmpChar.NextAttributeLevelXP(tmpChar.RLightning)) ) CharacterRaiseButton.Enabled = true;
                            break;
                        case 21:
                            if ( !(tmpChar.XPUnassigned < tmpChar.NextAttributeLevelXP(tmpChar.REarth)) ) CharacterRaiseButton.Enabled = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the character header group as one block, with each control at a fixed offset from
        /// (X, Y). The call MoveCharacterBox(5, 30) puts the bevel at (5, 30), the HP bar at (10,
        /// 35), the MP bar at (10, 50), the image at (10, 70), the text at (65, 70) and the XP bar
        /// at (65, 140).
        /// </summary>
        public void MoveCharacterBox(int X, int Y)
        {
            CharacterBevel.Left = X;
            CharacterBevel.Top = Y;
            CharacterHPProgressBar.Left = X + 5;
            CharacterHPProgressBar.Top = Y + 5;
            CharacterMPProgressBar.Left = X + 5;
            CharacterMPProgressBar.Top = Y + 20;
            CharacterXPProgressBar.Left = X + 60;
            CharacterXPProgressBar.Top = Y + 110;
            CharacterImage.Left = X + 5;
            CharacterImage.Top = Y + 40;
            CharacterRichEdit.Left = X + 60;
            CharacterRichEdit.Top = Y + 40;
        }

        public void AddXPButtonClick(object Sender)
        {
            // Sets the value rather than adding to it, so repeated clicks leave it at 1000. The
            // side bar is then redrawn to show it.
            RPGcode.Units.RPGcode.Party.Character[0].XPUnassigned = 1000;
            OutputSideBar();
        }

        public void OutputItemInfoRichEdit(int Item)
        {
            // Clears the item info box and writes only the two labels "Name:" and "Type:".
            ItemInfoRichEdit.Clear();
            ItemInfoRichEdit.Lines.Add("Name:");
            ItemInfoRichEdit.Lines.Add("Type:");
        }

        public void EquipmentStringGridClick(object Sender)
        {
        }

        /// <summary>
        /// Two-way console helper. Mode 0 prints a question and puts focus in the input box so the
        /// answer can be typed and sent with Enter. Mode 1 receives a typed answer, stores it in
        /// CMessage and, while the object question run is active (CMode 1), calls
        /// MECreateObjectButtonClick to use it. Any other mode does nothing.
        /// </summary>
        public void ConsolePrompt(string Msg, int Mode)
        {
            switch (Mode)
            {
                case 0:
                    ConsoleRichEdit.Lines.Add(Msg);
                    ConsoleEdit.SetFocus();
                    break;
                case 1:
                    // CMessage is set before the call because MECreateObjectButtonClick reads the
                    // answer from it and not from a parameter.
                    RPGcode.Units.RPGcode.CMessage = Msg;
                    if (RPGcode.Units.RPGcode.CMode == 1) MECreateObjectButtonClick(null);
                    break;
            }
        }
    }
}
