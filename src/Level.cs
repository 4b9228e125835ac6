/*
 * Stores an 11 by 6 grid of cell codes that place inner walls in the arena, loads and saves it as
 * 66 ASCII digits, and draws the whole playfield into a 640×480 Surface. Code 1 puts a wall on a
 * cell's bottom edge, 2 on its right edge and 3 on both, while 0 is empty. Cell (i, j) covers x
 * 56+48i to 104+48i and y 48+48j to 96+48j, and Render, SwitchFieldAtPos and Collision all rely on
 * that mapping. LevelSurface stays null until Load, OpenDoors or Render runs. CanEnter tests a
 * 48×48 box against the outer walls, the side doors and every cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using SdlDotNet.Graphics;

namespace WOWReborn
{
    class Level
    {
        public Surface LevelSurface
        {
            get { return levelSurface; }
        }

        public string Filename
        {
            get { return filename; }
        }

        /// <summary>
        /// Indexed [column, row]; every loop here keeps columns below 11 and rows below 6.
        /// </summary>
        int[,] field = new int[11, 6];
        int sizeX = 48;
        int sizeY = 48;
        string filename;
        Surface levelSurface;

        SolidBrush brBorder;
        SolidBrush brDoor;
        SolidBrush brBorder2;

        /// <summary>
        /// Shared by CanEnter and Render: closed doors block the side openings and are drawn as
        /// bars.
        /// </summary>
        private bool doorsOpen;

        public Level()
        {
            brBorder = new SolidBrush(Color.Blue);
            brBorder2 = new SolidBrush(Color.Yellow);
            brDoor = new SolidBrush(Color.Red);
            doorsOpen = false;
        }

        public bool Load(String level, bool grid)
        {
            // Doors are reset to closed before reading. If the read fails, Render is not called,
            // so the surface does not show the change.
            doorsOpen = false;

            try
            {
                using (BinaryReader reader = new BinaryReader(File.Open(level, FileMode.Open)))
                {
                    for (int j = 0; j < 6; j++)
                    {
                        for (int i = 0; i < 11; i++)
                        {
                            // Bytes are read row by row, 11 per row, and subtracting 48 turns the
                            // ASCII digits '0' to '3' into 0 to 3. A file shorter than 66 bytes
                            // makes ReadByte throw, and bytes after the 66th are ignored.
                            field[i, j] = reader.ReadByte() - 48;
                        }
                    }
                }
                // The brushes are rebuilt from the current settings on each load, so changed
                // colours take effect in the Render that follows.
                brBorder = new SolidBrush(SettingsGlobal.Get.ColorBorder);
                brBorder2 = new SolidBrush(SettingsGlobal.Get.ColorBorder2);
                brDoor = new SolidBrush(SettingsGlobal.Get.ColorDoor);
                Render(grid);
            } catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                Console.WriteLine(exp.Source);
                return false;
            }
            // Filename changes only after the read and the render both succeed.
            filename = level;
            return true;
        }

        public bool Save(String level)
        {
            try
            {
                // The file is created or truncated, then written in the same row-by-row order that
                // Load reads. Convert.ToByte throws for a sum outside 0 to 255, and the catch
                // turns that into false.
                BinaryWriter writer = new BinaryWriter(File.Open(level, FileMode.Create));
                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        // Adding 48 turns the value back into its ASCII digit, the reverse of
                        // Load.
                        writer.Write(Convert.ToByte(field[i, j] + 48));
                    }
                }
                writer.Close();
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                Console.WriteLine(exp.Source);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The click is shifted by 56 pixels to the left and 48 up; for example, a click at (200,
        /// 150) picks cell (3, 2). Each click moves the cell through 0, 1, 2, 3 and back to 0.
        /// </summary>
        public void SwitchFieldAtPos(int x, int y)
        {
            // Math.Floor keeps clicks left of or above the grid negative. For example, x = 50
            // gives floor(-6/48) = -1, which the bounds check rejects, whereas an integer cast
            // would round toward zero and give cell 0.
            x = (int)(Math.Floor((x + 56d - 112d) / sizeX));
            y = (int)(Math.Floor((y + 48d - 96d) / sizeY));
            if (x < 0 || x >= 11 || y < 0 || y >= 6)
            {
                return;
            }

            // The change is only in memory: call Render or OpenDoors to see it and Save to keep
            // it.
            field[x, y]++;
            if (field[x, y] == 4)
            {
                field[x, y] = 0;
            }
        }

        public void OpenDoors(bool open, bool grid)
        {
            // Render runs right away so the door bars appear or vanish in LevelSurface.
            doorsOpen = open;
            Render(grid);
        }

        public bool CanEnter(int dx, int dy) 
        {
            // A one-pixel border lets a box graze a wall by one pixel before it counts as a hit.
            return CanEnter(dx, dy, 1);
        }

        /// <summary>
        /// dx and dy are the top-left of a 48×48 box. Left of x 56 or right of x 536 the box is in
        /// a side opening, allowed only when the doors are open and dy lies from 144 to 144 plus
        /// collisionBorder. With border 1, dy 145 passes but 146 fails. Inside the arena, dy must
        /// stay from 48 to 288, so the box bottom reaches at most 336; then every cell is tested.
        /// </summary>
        public bool CanEnter(int dx, int dy, int collisionBorder)
        {
            if (dy < 144 && dx < 56)
            {
                return false;
            }
            if (dy > 144 + collisionBorder && dx < 56)
            {
                return false;
            }
            if (!doorsOpen && dx < 56)
            {
                return false;
            }

            if (dy < 144 && dx > 536)
            {
                return false;
            }
            if (dy > 144 + collisionBorder && dx > 536)
            {
                return false;
            }
            if (!doorsOpen && dx > 536)
            {
                return false;
            }
            
            if(dy < 48)
            {
                return false;
            }

            if (dy > 288)
            {
                return false;
            }

            // The first cell whose wall is touched ends the search, and Collision returns at once
            // for empty cells.
            for (int i = 0; i < 11; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (Collision(dx, dy, i, j, collisionBorder))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Both flags start true so that a cell with one wall is judged by that wall alone: for
        /// code 1 the right-wall flag stays true, so the result equals touchesBottomWall.
        /// </summary>
        private bool Collision(int x, int y, int fieldIndexX, int fieldIndexY, int collisionBorder)
        {
            if (field[fieldIndexX, fieldIndexY] == 0)
            {
                return false;
            }

            bool touchesBottomWall = true;
            
            if (field[fieldIndexX, fieldIndexY] == 1 || field[fieldIndexX, fieldIndexY] == 3)
            {
                // The bottom wall is the line y = 96+48j spanning x 56+48i to 104+48i. The box
                // touches it when the box overlaps both that span and the line by more than
                // collisionBorder. For example, in cell (0, 0) with border 1, a box at (60, 48)
                // gives 48+47 = 95 < 96 and misses, but at (60, 49) neither test clears it, so it
                // touches.
                int fieldXval = 56 + fieldIndexX * sizeX;
                int fieldYval = 96 + fieldIndexY * sizeY;
                if (x + sizeX - collisionBorder < fieldXval || x + collisionBorder > fieldXval + sizeX)
                {
                    touchesBottomWall = false;
                }
                if (y + sizeY - collisionBorder < fieldYval || y + collisionBorder > fieldYval)
                {
                    touchesBottomWall = false;
                }
            }

            bool touchesRightWall = true;
            
            if (field[fieldIndexX, fieldIndexY] == 2 || field[fieldIndexX, fieldIndexY] == 3)
            {
                // The right wall is the line x = 104+48i from y 48+48j to 96+48j, tested the same
                // way with the axes swapped.
                int fieldXval = 104 + fieldIndexX * sizeX;
                int fieldYval = 48 + fieldIndexY * sizeY;
                if (x + sizeX - collisionBorder < fieldXval || x + collisionBorder > fieldXval)
                {
                    touchesRightWall = false;
                }
                if (y + sizeY - collisionBorder < fieldYval || y + collisionBorder > fieldYval + sizeY)
                {
                    touchesRightWall = false;
                }
            }

            // For code 3 either wall is enough: exactly one hit returns here, two hits fall
            // through to the final true, and no hit returns false below.
            if (field[fieldIndexX, fieldIndexY] == 3)
            {
                if (touchesRightWall && !touchesBottomWall || !touchesRightWall && touchesBottomWall)
                {
                    return true;
                }
            }
            
            if (!touchesBottomWall || !touchesRightWall)
            {
                return false;
            }
            
            return true;
        }

        public void Render(bool grid)
        {
            // Everything is drawn onto a GDI+ bitmap first, which is converted to an SDL Surface
            // at the end.
            int width = 640;
            int height = 480;
            Bitmap bm = new Bitmap(width, height);
            Graphics render = Graphics.FromImage(bm);
            render.SmoothingMode = SmoothingMode.None;
            Brush brush = new SolidBrush(Color.FromArgb(255, 0, 183, 239));
            Brush brush2 = new SolidBrush(Color.FromArgb(255, 78, 125, 165));
            render.FillRectangle(Brushes.Black, 0, 0, width, height);

            if (grid)
            {
                // Each column has 6 rows, so flipping per cell ends the column on the colour it
                // started with. The extra flip after each column offsets the next one and gives a
                // checkerboard. The second rectangle repeats the pattern at 12 pixels per cell as
                // a small map at (254, 358).
                bool doToogle = true;

                // Here j counts columns and i counts rows, the reverse of the shape loop below.
                for (int j = 0; j < 11; j++)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        if (doToogle)
                        {
                            render.FillRectangle(brush, 56 + j * sizeX, 48 + i * sizeY, sizeX, sizeY);
                            render.FillRectangle(brush, 254 + j * 12, 358 + i * 12, 12, 12);
                        }
                        else
                        {
                            render.FillRectangle(brush2, 56 + j * sizeX, 48 + i * sizeY, sizeX, sizeY);
                            render.FillRectangle(brush2, 254 + j * 12, 358 + i * 12, 12, 12);
                        }
                        doToogle = !doToogle;
                    }
                    doToogle = !doToogle;
                }
            }

            //Shapes
            for (int i = 0; i < 11; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (field[i, j] == 1 || field[i, j] == 3)
                    {
                        // Walls are 4 pixels thick, centred on the cell edge, and 4 pixels longer
                        // than the cell so that neighbouring walls meet at the corners.
                        render.FillRectangle(brBorder, 56 + i * sizeX - 2, 96 + j * sizeY - 2, sizeX + 4, 4);
                    }
                    if (field[i, j] == 2 || field[i, j] == 3)
                    {
                        render.FillRectangle(brBorder, 104 + i * sizeX - 2, 48 + j * sizeY - 2, 4, sizeY + 4);
                    }
                }
            }

            //Borders
            render.FillRectangle(brBorder, 56, 46, 528, 4);
            render.FillRectangle(brBorder, 56, 334, 528, 4);

            // The side walls leave y 144 to 192 open, which is where CanEnter lets a box pass. The
            // door bars below fill that gap only while the doors are closed.
            render.FillRectangle(brBorder, 54, 48, 4, 96);
            render.FillRectangle(brBorder, 54, 192, 4, 144);
            render.FillRectangle(brBorder, 582, 48, 4, 96);
            render.FillRectangle(brBorder, 582, 192, 4, 144);

            render.FillRectangle(brBorder, 54, 336, 4, 48);
            render.FillRectangle(brBorder, 102, 336, 4, 48);
            render.FillRectangle(brBorder, 56, 384, 48, 4);
            render.FillRectangle(brBorder, 534, 336, 4, 48);
            render.FillRectangle(brBorder, 582, 336, 4, 48);
            render.FillRectangle(brBorder, 536, 384, 48, 4);

            // Short horizontal lines frame the corridors that lead out of the side openings from x
            // 8 and x 584.
            render.FillRectangle(brBorder, 8, 142, 48, 4);
            render.FillRectangle(brBorder, 8, 190, 48, 4);
            render.FillRectangle(brBorder, 584, 142, 48, 4);
            render.FillRectangle(brBorder, 584, 190, 48, 4);

            if (!doorsOpen)
            {
                render.FillRectangle(brDoor, 54, 144, 4, 48);
                render.FillRectangle(brDoor, 582, 144, 4, 48);
            }

            // A frame goes around the small map area at (254, 358).
            render.FillRectangle(brBorder, 250, 358, 4, 72);
            render.FillRectangle(brBorder, 386, 358, 4, 72);
            render.FillRectangle(brBorder, 254, 354, 132, 4);
            render.FillRectangle(brBorder, 254, 430, 132, 4);

            // Filled blocks with black centres form the score boxes where Hud places its text. The
            // right one uses the second border colour, like the right score text.
            render.FillRectangle(brBorder, 8, 384, 144, 48);
            render.FillRectangle(Brushes.Black, 20, 396, 120, 24);

            render.FillRectangle(brBorder2, 488, 384, 144, 48);
            render.FillRectangle(Brushes.Black, 500, 396, 120, 24);

            // Only the GDI+ objects made in this call are released; the wall brushes stay for the
            // next render.
            render.Dispose();
            brush2.Dispose();
            brush.Dispose();
            // The Surface is made from the bitmap before the bitmap is disposed, so the bitmap
            // must not be disposed before this point. The last render's Surface is freed first.
            if (levelSurface != null)
            {
                levelSurface.Dispose();
            }
            levelSurface = new Surface(bm);
            bm.Dispose();
        }
    }
}
