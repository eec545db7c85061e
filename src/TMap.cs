/*
 * Loads, renders, edits and saves a tile map for the party to walk on. The constructor builds a
 * map from a .map file, or from sizes typed into the editor fields when the name is "new". It then
 * renders every tile into Buffer with DrawBuffer and composes the visible frame with OutputMap.
 * OutputMap copies a 600-pixel window of Buffer centred on the party into Screen, draws the party
 * and nearby objects over it, and copies Screen onto the form. MoveCharacter, Action and MapEditor
 * change party or tile state and redraw, and MapSave writes fields in exactly the order the
 * constructor reads them.
 */
namespace RPGcode
{
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using System;
    
    public partial class TMap : IDisposable
    {
        /// <summary>
        /// Copy modes for the two-pass sprite draw in OutputMap: the mask is copied first with
        /// SrcAndMode and the sprite over it with SrcPaintMode, the usual raster-operation pair for
        /// a masked sprite.
        /// </summary>
        private const int SrcAndMode = 0x8800C6;
        private const int SrcPaintMode = 0xEE0086;
        /// <summary>
        /// Modes passed to TFileStream: MapSave creates or overwrites its file, the constructor
        /// opens one for reading.
        /// </summary>
        private const ushort FileModeCreate = 0xFFFF;
        private const ushort FileModeOpenRead = 0;
        
        internal string AreaName = null;
        internal RPGcode.TCoord MapSize = new RPGcode.TCoord();
        /// <summary>
        /// Indexed [X][Y], column first, with MapSize.Y entries per column; a TType of 1 blocks
        /// walking unless the map editor is enabled.
        /// </summary>
        internal RPGcode.TTiles[][] Tiles = null;
        /// <summary>
        /// Warps and MapObjects stay null for a "new" map, so every loop over them checks for null
        /// and runs zero times then.
        /// </summary>
        internal RPGcode.TWarp[] Warps = null;
        internal RPGcode.TMapObject[] MapObjects = null;
        /// <summary>
        /// Screen is the 600 by 600 frame OutputMap composes; Buffer holds the whole map
        /// pre-rendered at 40 pixels per tile. Dispose frees both.
        /// </summary>
        internal TBitmap Screen;
        internal TBitmap Buffer;
        /// <summary>
        /// Tile is the 40 by 40 source rectangle for every tile and sprite image, Grid the frame's
        /// own bounds, View where the frame lands on the form and Char the cell where the party is
        /// drawn, 280 pixels in, which is seven tiles from the frame's left and top.
        /// </summary>
        internal TRect Tile = new TRect();
        internal TRect Grid = new TRect();
        internal TRect View = new TRect();
        internal TRect Char = new TRect();
        
        /// <summary>
        /// Set once Dispose has freed the bitmaps, so a second Dispose does nothing.
        /// </summary>
        protected internal bool Disposed_;
        
        /// <summary>
        /// Renders every cell of the map into Buffer; the constructor calls it once, and MapEditor
        /// later repaints single cells the same way.
        /// </summary>
        internal void DrawBuffer()
        {
            TBitmap TempBitmap = new TBitmap();
            TRect Dest = new TRect();
            
            for (int Y = 0; Y <= (MapSize.Y - 1); Y += 1) {
                Dest.Top = (40 * Y);
                Dest.Bottom = (40 * (Y + 1));
                
                for (int X = 0; X <= (MapSize.X - 1); X += 1) {
                    Dest.Left = (40 * X);
                    Dest.Right = (40 * (X + 1));
                    // Each cell reloads its image from disk, named by the tile's Image field.
                    TempBitmap.LoadFromFile("Images\\Tiles\\" + Tiles[X][Y].Image + ".bmp");
                    // With a clear brush the "X, Y" label is written over the tile image without
                    // filling a box behind the text.
                    TempBitmap.Canvas.Brush.Style = TBrushStyle.bsClear;
                    TempBitmap.Canvas.TextOut(0, 0, SysUtils.IntToStr(X) + ", " + SysUtils.IntToStr(Y));
                    Buffer.Canvas.CopyRect(Dest, TempBitmap.Canvas, Tile);
                }
            }
            
            TempBitmap.Free();
        }
        
        /// <summary>
        /// Composes one frame: map background from Buffer, the party sprite at Char, objects within
        /// seven tiles, then the whole frame onto the form at View.
        /// </summary>
        internal void OutputMap()
        {
            int I = 0;
            TBitmap TempBitmap = new TBitmap();
            TBitmap TempBitmapMask = new TBitmap();
            TRect Dest = new TRect();
            TRect Source = new TRect();
            
            // The frame is cleared to black before the map window is copied in.
            Screen.Canvas.Brush.Color = TColor.clBlack;
            Screen.Canvas.FillRect(Grid);
            
            // The source window starts seven tiles up and left of the party, so the party lands at
            // Char; e.g. party at (10, 5) gives Source left 400 - 280 = 120 and top 200 - 280 =
            // -80.
            Source.Left = (RPGcode.Units.RPGcode.Party.Location.X * 40) - Char.Left;
            Source.Top = (RPGcode.Units.RPGcode.Party.Location.Y * 40) - Char.Top;
            Source.Right = Source.Left + Grid.Right;
            Source.Bottom = Source.Top + Grid.Bottom;
            
            Screen.Canvas.CopyRect(Grid, Buffer.Canvas, Source);
            
            // In editor mode the party is shown with the ME sprite; otherwise the sprite follows
            // the facing direction.
            if (RPGcode.Units.RPGcode.RPG.MEEnableCheckBox.Checked == false) {
                string Sprite = "";
                switch (RPGcode.Units.RPGcode.Party.Dir) {
                    case TDir.dLEFT: 
                        Sprite = "CharL";
                        break;
                    case TDir.dUP: 
                        Sprite = "CharU";
                        break;
                    case TDir.dRIGHT: 
                        Sprite = "CharR";
                        break;
                    case TDir.dDOWN: 
                        Sprite = "CharD";
                        break;
                }
                
                TempBitmap.LoadFromFile("Images\\Sprites\\" + Sprite + ".bmp");
                TempBitmapMask.LoadFromFile("Images\\Sprites\\" + Sprite + "Mask.bmp");
            } else {
                TempBitmap.LoadFromFile("Images\\Sprites\\ME.bmp");
                TempBitmapMask.LoadFromFile("Images\\Sprites\\MEMask.bmp");
            }
            
            TempBitmap.Canvas.Brush.Style = TBrushStyle.bsClear;
            TempBitmapMask.Canvas.Brush.Style = TBrushStyle.bsClear;
            TempBitmap.Transparent = true;
            TempBitmapMask.Transparent = true;
            
            // The mask must go down before the sprite; each pass sets CopyMode first because the
            // canvas keeps the last mode.
            Screen.Canvas.CopyMode = SrcAndMode;
            Screen.Canvas.CopyRect(Char, TempBitmapMask.Canvas, Tile);
            Screen.Canvas.CopyMode = SrcPaintMode;
            Screen.Canvas.CopyRect(Char, TempBitmap.Canvas, Tile);
            
            // The seven-tile range matches the 15-tile frame with the party in tile 7; each object
            // in range is drawn with the NPC1D sprite pair.
            for (I = 0; I <= (MapObjects != null ? MapObjects.Length - 1 : -1); I += 1)
                if ((MapObjects[I].Loc.X >= (RPGcode.Units.RPGcode.Party.Location.X - 7)) && (MapObjects[I].Loc.X <= (RPGcode.Units.RPGcode.Party.Location.X + 7)) && (MapObjects[I].Loc.Y >= (RPGcode.Units.RPGcode.Party.Location.Y - 7)) && (MapObjects[I].Loc.Y <= (RPGcode.Units.RPGcode.Party.Location.Y + 7))) {
                    TempBitmap.LoadFromFile("Images\\Sprites\\NPC1D.bmp");
                    TempBitmapMask.LoadFromFile("Images\\Sprites\\NPC1DMask.bmp");
                    
                    // Object position relative to the frame's top-left tile; e.g. party X 10 and
                    // object X 12 give 40 * (12 - 3) = 360, two tiles right of Char.
                    Dest.Left = 40 * (MapObjects[I].Loc.X - (RPGcode.Units.RPGcode.Party.Location.X - 7));
                    Dest.Right = Dest.Left + Tile.Right;
                    Dest.Top = 40 * (MapObjects[I].Loc.Y - (RPGcode.Units.RPGcode.Party.Location.Y - 7));
                    Dest.Bottom = Dest.Top + Tile.Bottom;
                    
                    Screen.Canvas.CopyMode = SrcAndMode;
                    Screen.Canvas.CopyRect(Dest, TempBitmapMask.Canvas, Tile);
                    Screen.Canvas.CopyMode = SrcPaintMode;
                    Screen.Canvas.CopyRect(Dest, TempBitmap.Canvas, Tile);
                }
            
            TempBitmapMask.Free();
            TempBitmap.Free();
            
            // Only this copy makes the new frame visible on the form.
            RPGcode.Units.RPGcode.RPG.Canvas.CopyRect(View, Screen.Canvas, Grid);
        }
        
        /// <summary>
        /// Turns the party, moves it one tile if the target is inside the map and not TType 1 (or
        /// the editor is on), redraws, then follows any warp on the new tile.
        /// </summary>
        internal void MoveCharacter(TDir Dir)
        {
            int I = 0;
            int X = RPGcode.Units.RPGcode.Party.Location.X;
            int Y = RPGcode.Units.RPGcode.Party.Location.Y;
            bool MapEditor_ = RPGcode.Units.RPGcode.RPG.MEEnableCheckBox.Checked;
            
            // Facing is updated even when the step is refused, so a blocked move still turns the
            // sprite.
            RPGcode.Units.RPGcode.Party.Dir = Dir;
            switch (Dir) {
                case TDir.dLEFT: 
                    X = X - 1;
                    break;
                case TDir.dRIGHT: 
                    X = X + 1;
                    break;
                case TDir.dUP: 
                    Y = Y - 1;
                    break;
                case TDir.dDOWN: 
                    Y = Y + 1;
                    break;
            }
            
            if ((X >= 0) && (X < MapSize.X) && (Y >= 0) && (Y < MapSize.Y))
                if ((Tiles[X][Y].TType != 1) || MapEditor_ == true) {
                    RPGcode.Units.RPGcode.Party.Location.X = X;
                    RPGcode.Units.RPGcode.Party.Location.Y = Y;
                }
            
            // The frame is drawn before the warp check, so the step onto a warp tile shows before
            // the next map replaces it.
            OutputMap();
            
            // Warps are ignored in editor mode so tiles can be edited on top of them.
            for (I = 0; I <= (Warps != null ? Warps.Length - 1 : -1); I += 1)
                if ((RPGcode.Units.RPGcode.Party.Location.X == Warps[I].Loc.X) && (RPGcode.Units.RPGcode.Party.Location.Y == Warps[I].Loc.Y) && !MapEditor_) {
                    RPGcode.Units.RPGcode.Party.Map = Warps[I].DestMap;
                    RPGcode.Units.RPGcode.Party.Location = Warps[I].DestLoc;
                    // This map's bitmaps are freed and the global Map replaced by a new TMap,
                    // whose constructor draws the destination; the break stops the loop from
                    // touching this disposed object.
                    Dispose();
                    RPGcode.Units.RPGcode.Map = new TMap("Data\\Maps\\" + RPGcode.Units.RPGcode.Party.Map + ".map");
                    break;
                }
        }
        
        /// <summary>
        /// Acts on the tile the party faces: every object there with Action 1 prints "Name:
        /// CMessage" to the console, and other Action values do nothing.
        /// </summary>
        internal void Action()
        {
            int I = 0;
            int ActX = RPGcode.Units.RPGcode.Party.Location.X;
            int ActY = RPGcode.Units.RPGcode.Party.Location.Y;
            TDir Dir = RPGcode.Units.RPGcode.Party.Dir;
            
            switch (Dir) {
                case TDir.dLEFT: 
                    ActX = ActX - 1;
                    break;
                case TDir.dRIGHT: 
                    ActX = ActX + 1;
                    break;
                case TDir.dUP: 
                    ActY = ActY - 1;
                    break;
                case TDir.dDOWN: 
                    ActY = ActY + 1;
                    break;
            }
            
            for (I = 0; I <= (MapObjects != null ? MapObjects.Length - 1 : -1); I += 1)
                if ((MapObjects[I].Loc.X == ActX) && (MapObjects[I].Loc.Y == ActY)) {
                    switch (MapObjects[I].Action) {
                        case 1: 
                            RPGcode.Units.RPGcode.RPG.ConsoleRichEdit.Lines.Add(MapObjects[I].Name + ": " + MapObjects[I].CMessage);
                            break;
                    }
                }
        }
        
        /// <summary>
        /// Sets the tile under the party to a preset and repaints just that cell; codes 0, 1, 2 and
        /// 4 are handled, and any other code leaves the tile unchanged but still redraws.
        /// </summary>
        internal void MapEditor(int Tile)
        {
            TRect Dest = new TRect();
            int X = RPGcode.Units.RPGcode.Party.Location.X;
            int Y = RPGcode.Units.RPGcode.Party.Location.Y;
            
            // Code 4 draws a roof but uses TType 1, so it blocks walking exactly like a wall.
            switch (Tile) {
                case 0: 
                    Tiles[X][Y].TType = 0;
                    Tiles[X][Y].Image = "Dirt";
                    break;
                case 1: 
                    Tiles[X][Y].TType = 1;
                    Tiles[X][Y].Image = "Wall";
                    break;
                case 2: 
                    Tiles[X][Y].TType = 2;
                    Tiles[X][Y].Image = "Door";
                    break;
                case 4: 
                    Tiles[X][Y].TType = 1;
                    Tiles[X][Y].Image = "Roof";
                    break;
            }
            
            TBitmap TempBitmap = new TBitmap();
            
            Dest.Left = 40 * X;
            Dest.Right = 40 * (X + 1);
            Dest.Top = 40 * Y;
            Dest.Bottom = 40 * (Y + 1);
            
            TempBitmap.LoadFromFile("Images\\Tiles\\" + Tiles[X][Y].Image + ".bmp");
            TempBitmap.Canvas.Brush.Style = TBrushStyle.bsClear;
            TempBitmap.Canvas.TextOut(0, 0, SysUtils.IntToStr(X) + ", " + SysUtils.IntToStr(Y));
            // The parameter named Tile hides the field, so the 40 by 40 source rectangle is read
            // through the global Map instead.
            Buffer.Canvas.CopyRect(Dest, TempBitmap.Canvas, RPGcode.Units.RPGcode.Map.Tile);
            TempBitmap.Free();
            
            OutputMap();
        }
        
        /// <summary>
        /// Writes the map as one list: area name, width, height, tiles, then counted warps and
        /// counted objects; the constructor reads the same sequence.
        /// </summary>
        internal void MapSave(string FileName)
        {
            int X = 0;
            int Y = 0;
            int I = 0;
            // The area name saved is whatever the editor's file-name field holds, and it also
            // replaces this map's AreaName.
            AreaName = RPGcode.Units.RPGcode.RPG.MEFileNameEdit.Text;
            int OutputSize = MapSize.X;
            int OutputSizeY = MapSize.Y;
            // Buffer size for the writer, estimated from the name length and about 5 bytes per
            // tile.
            int FSize = (AreaName != null ? AreaName.Length : 0) + 15 + (OutputSize * OutputSizeY * 5) + 15;
            TFileStream Output = new TFileStream(FileName, FileModeCreate);
            TWriter Writer = new TWriter(Output, FSize);
            
            Writer.WriteListBegin();
            Writer.WriteString(AreaName);
            Writer.WriteInteger(OutputSize);
            Writer.WriteInteger(OutputSizeY);
            
            // Tiles go row by row (Y outer, X inner), Image before TType, matching the
            // constructor's read loop.
            for (Y = 0; Y <= (OutputSizeY - 1); Y += 1)
                for (X = 0; X <= (OutputSize - 1); X += 1) {
                    Writer.WriteString(Tiles[X][Y].Image);
                    Writer.WriteInteger(Tiles[X][Y].TType);
                }
            
            Writer.WriteInteger(Warps != null ? Warps.Length : 0);
            
            for (I = 0; I <= (Warps != null ? Warps.Length - 1 : -1); I += 1) {
                Writer.WriteInteger(Warps[I].Loc.X);
                Writer.WriteInteger(Warps[I].Loc.Y);
                Writer.WriteString(Warps[I].DestMap);
                Writer.WriteInteger(Warps[I].DestLoc.X);
                Writer.WriteInteger(Warps[I].DestLoc.Y);
            }
            
            Writer.WriteInteger(MapObjects != null ? MapObjects.Length : 0);
            
            for (I = 0; I <= (MapObjects != null ? MapObjects.Length - 1 : -1); I += 1) {
                Writer.WriteString(MapObjects[I].Name);
                Writer.WriteString(MapObjects[I].Image);
                Writer.WriteInteger(MapObjects[I].Loc.X);
                Writer.WriteInteger(MapObjects[I].Loc.Y);
                Writer.WriteInteger(MapObjects[I].Action);
                Writer.WriteString(MapObjects[I].CMessage);
            }
            
            Writer.WriteListEnd();
            // The writer is destroyed before the stream because TWriter flushes its buffered bytes
            // to the stream when destroyed.
            Writer.Destroy();
            Output.Destroy();
        }
        
        /// <summary>
        /// Sets up the fixed rectangles, fills MapSize, Tiles, Warps and MapObjects either from the
        /// editor fields ("new") or from the file, then renders Buffer and shows the first frame.
        /// </summary>
        public TMap(string FileName)
        {
            int X = 0;
            int Y = 0;
            int I = 0;
            
            Screen = new TBitmap();
            Buffer = new TBitmap();
            
            Tile.Left = 0;
            Tile.Top = 0;
            Tile.Right = 40;
            Tile.Bottom = 40;
            
            Grid.Left = 0;
            Grid.Top = 0;
            Grid.Right = 600;
            Grid.Bottom = 600;
            
            View.Left = 260;
            View.Top = 10;
            View.Right = View.Left + Grid.Right;
            View.Bottom = View.Top + Grid.Bottom;
            
            Char.Left = 280;
            Char.Top = 280;
            Char.Right = Char.Left + Tile.Right;
            Char.Bottom = Char.Top + Tile.Bottom;
            
            if (FileName == "new") {
                AreaName = RPGcode.Units.RPGcode.RPG.MEFileNameEdit.Text;
                
                // StrToInt raises on text that is not a whole number, and the exception leaves the
                // constructor.
                MapSize.X = SysUtils.StrToInt(RPGcode.Units.RPGcode.RPG.MESizeXEdit.Text);
                MapSize.Y = SysUtils.StrToInt(RPGcode.Units.RPGcode.RPG.MESizeYEdit.Text);
                
                Screen.Width = Grid.Right;
                Screen.Height = Grid.Bottom;
                
                // Buffer covers the whole map, e.g. 20 by 15 tiles gives 800 by 600 pixels.
                Buffer.Width = Tile.Right * MapSize.X;
                Buffer.Height = Tile.Bottom * MapSize.Y;
                
                // A negative size becomes an empty array, and the fill loops below then run zero
                // times.
                Tiles = new RPGcode.TTiles[MapSize.X < 0 ? 0 : MapSize.X][];
                for (X = 0; X <= (MapSize.X - 1); X += 1)
                    Tiles[X] = new RPGcode.TTiles[MapSize.Y < 0 ? 0 : MapSize.Y];
                
                for (Y = 0; Y <= (MapSize.Y - 1); Y += 1)
                    for (X = 0; X <= (MapSize.X - 1); X += 1) {
                        Tiles[X][Y].TType = 0;
                        Tiles[X][Y].Image = "Dirt";
                    }
                
                // A new map starts the party at the top-left tile facing down.
                RPGcode.Units.RPGcode.Party.Location.X = 0;
                RPGcode.Units.RPGcode.Party.Location.Y = 0;
                RPGcode.Units.RPGcode.Party.Dir = TDir.dDOWN;
            } else {
                TFileStream Input = new TFileStream(FileName, FileModeOpenRead);
                TReader Reader = new TReader(Input, 0x4000);
                
                // The finally releases the reader and stream even when a read fails; the exception
                // still propagates, so DrawBuffer and OutputMap are not reached.
                try {
                    Reader.ReadListBegin();
                    AreaName = Reader.ReadString();
                    MapSize.X = Reader.ReadInteger();
                    MapSize.Y = Reader.ReadInteger();
                
                    Screen.Width = Grid.Right;
                    Screen.Height = Grid.Bottom;
                
                    Buffer.Width = Tile.Right * MapSize.X;
                    Buffer.Height = Tile.Bottom * MapSize.Y;
                
                    Tiles = new RPGcode.TTiles[MapSize.X < 0 ? 0 : MapSize.X][];
                    for (X = 0; X <= (MapSize.X - 1); X += 1)
                        Tiles[X] = new RPGcode.TTiles[MapSize.Y < 0 ? 0 : MapSize.Y];
                
                    for (Y = 0; Y <= (MapSize.Y - 1); Y += 1)
                        for (X = 0; X <= (MapSize.X - 1); X += 1) {
                            Tiles[X][Y].Image = Reader.ReadString();
                            Tiles[X][Y].TType = Reader.ReadInteger();
                        }
                
                    // Counts come from the file; a negative count becomes an empty array.
                    int WarpCount = Reader.ReadInteger();
                    Warps = new RPGcode.TWarp[WarpCount < 0 ? 0 : WarpCount];
                
                    for (I = 0; I <= (Warps != null ? Warps.Length - 1 : -1); I += 1) {
                        Warps[I].Loc.X = Reader.ReadInteger();
                        Warps[I].Loc.Y = Reader.ReadInteger();
                        Warps[I].DestMap = Reader.ReadString();
                        Warps[I].DestLoc.X = Reader.ReadInteger();
                        Warps[I].DestLoc.Y = Reader.ReadInteger();
                    }
                
                    int ObjectCount = Reader.ReadInteger();
                    MapObjects = new RPGcode.TMapObject[ObjectCount < 0 ? 0 : ObjectCount];
                
                    for (I = 0; I <= (MapObjects != null ? MapObjects.Length - 1 : -1); I += 1) {
                        MapObjects[I].Name = Reader.ReadString();
                        MapObjects[I].Image = Reader.ReadString();
                        MapObjects[I].Loc.X = Reader.ReadInteger();
                        MapObjects[I].Loc.Y = Reader.ReadInteger();
                        MapObjects[I].Action = Reader.ReadInteger();
                        MapObjects[I].CMessage = Reader.ReadString();
                    }
                
                    Reader.ReadListEnd();
                
                    RPGcode.Units.RPGcode.RPG.ConsoleRichEdit.Lines.Add("Area: " + AreaName);
                } finally {
                    Reader.Destroy();
                    Input.Destroy();
                }
            }
            
            // Buffer must be fully drawn before OutputMap copies from it.
            DrawBuffer();
            OutputMap();
        }
        
        /// <summary>
        /// Frees the two bitmaps once; the Disposed_ flag makes repeat calls harmless.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_) {
                Screen.Free();
                Buffer.Free();
                Disposed_ = true;
            }
        }
        
        /// <summary>
        /// Free, FieldAddress and Dispatch each hand this object to the matching TObjectHelper
        /// routine.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        
        public object FieldAddress(string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }
    
    /// <summary>
    /// A position in tiles, with X as the column and Y as the row.
    /// </summary>
    public struct TCoord
    {
        public int X;
        public int Y;
    }
    
    /// <summary>
    /// One map cell: TType 1 blocks walking in MoveCharacter, and Image names the bitmap under
    /// Images\Tiles.
    /// </summary>
    public struct TTiles
    {
        public int TType;
        public string Image;
    }
    
    /// <summary>
    /// Stepping onto Loc outside the editor loads the map file named by DestMap and places the
    /// party at DestLoc.
    /// </summary>
    public struct TWarp
    {
        public RPGcode.TCoord Loc;
        public string DestMap;
        public RPGcode.TCoord DestLoc;
    }
    
    /// <summary>
    /// A placed object; Action 1 makes Action print Name and CMessage when the party faces it.
    /// </summary>
    public struct TMapObject
    {
        public string Name;
        public string Image;
        public RPGcode.TCoord Loc;
        public int Action;
        public string CMessage;
    }
}
