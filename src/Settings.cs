/*
 * Lets the player change the global game settings on a menu screen. Up and Down move a row
 * selection, Left and Right change the selected row's value in SettingsGlobal and refresh its red
 * value sprite, and Return or Escape go back to the main menu. Themes are the subdirectories of
 * images, matched against the stored theme once in the constructor. Tick draws the background,
 * labels, values and a pointer beside the selected row.
 */
using System;
using System.Collections.Generic;
using WOWReborn.Properties;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using System.Drawing;
using Font = SdlDotNet.Graphics.Font;
using System.IO;

namespace WOWReborn
{
    class Settings : ProgramState
    {
        private Surface background;
        private Surface pointer;
        private SpriteCollection textCollection = new SpriteCollection();
        private SpriteCollection textCollectionValues = new SpriteCollection();
        /// <summary>
        /// Row index 0 to 5 in label order: Lives, Style, Player, Music, Sound, Back.
        /// </summary>
        private int selection;
        private Font font;

        TextSprite spriteLives;
        TextSprite spriteTheme;
        TextSprite spritePlayer;
        TextSprite spriteMusic;
        TextSprite spriteSound;

        int themeSelection;
        private List<string> themes = new List<string>();

        public Settings()
        {
            this.State = ProgramState.STATE.SETTINGS;
            this.background = new Surface("images/back.png");
            this.pointer = new Surface("images/pointer.png");
            this.pointer.TransparentColor = Color.Magenta;
            this.pointer.Transparent = true;
            this.font = new Font("images/BENIGHTE.TTF", 24);

            // Labels sit at x 200 and values at x 300, rows 40 pixels apart from y 180; Tick
            // places the pointer on the same spacing.
            int x = 200;
            int y = 180;

            textCollection.Add(new TextSprite("Lives", this.font, Color.White, new Point(x, y)));
            textCollection.Add(new TextSprite("Style", this.font, Color.White, new Point(x, y + 40)));
            textCollection.Add(new TextSprite("Player", this.font, Color.White, new Point(x, y + 80)));
            textCollection.Add(new TextSprite("Music", this.font, Color.White, new Point(x, y + 120)));
            textCollection.Add(new TextSprite("Sound", this.font, Color.White, new Point(x, y + 160)));
            textCollection.Add(new TextSprite("Back", this.font, Color.White, new Point(x, y + 200)));

            x = 300;
            spriteLives = new TextSprite(SettingsGlobal.Get.Lives.ToString(), this.font, Color.Red, new Point(x, y));
            spriteTheme = new TextSprite(SettingsGlobal.Get.Theme, this.font, Color.Red, new Point(x, y + 40));
            spritePlayer = new TextSprite(SettingsGlobal.Get.Player.ToString(), this.font, Color.Red, new Point(x, y + 80));
            spriteMusic = new TextSprite(SettingsGlobal.Get.PlayMusic.ToString(), this.font, Color.Red, new Point(x, y + 120));
            spriteSound = new TextSprite(SettingsGlobal.Get.PlaySound.ToString(), this.font, Color.Red, new Point(x, y + 160));
            textCollectionValues.Add(spriteLives);
            textCollectionValues.Add(spriteTheme);
            textCollectionValues.Add(spritePlayer);
            textCollectionValues.Add(spriteMusic);
            textCollectionValues.Add(spriteSound);
            // Each subdirectory of images is offered as a theme, under the folder's own name.
            foreach (string dir in Directory.GetDirectories("images"))
            {
                this.themes.Add(Path.GetFileName(dir));
            }
            // If the stored theme matches no directory, themeSelection stays 0 and the theme
            // changes only on the first Left/Right press, counting from the first directory.
            for (int i = 0; i < this.themes.Count; i++)
            {
                if (SettingsGlobal.Get.Theme == themes[i])
                {
                    this.themeSelection = i;
                    break;
                }
            }

            Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);
        }

        private void KeyDown(object sender, KeyboardEventArgs e)
        {
            // Return leaves from any row, not only from Back.
            if (e.Key == Key.Escape ||
                e.Key == Key.Return)
            {
                State = ProgramState.STATE.MAINMENU;
            }
            if (e.Key == Key.UpArrow)
            {
                selection--;
            }
            if (e.Key == Key.DownArrow)
            {
                selection++;
            }
            // Selection is clamped, not wrapped, so Up on the first row and Down on Back do
            // nothing.
            if (selection < 0)
            {
                selection = 0;
            }
            if (selection > 5)
            {
                selection = 5;
            }

            // Each row but Style also refreshes its sprite when other keys are pressed, which is
            // harmless because the value is unchanged.
            if (selection == 0)
            {
                // Lives cycles 3, 5, 7 in steps of two with wrap-around: Left at 3 gives 1, which
                // becomes 7; Right at 7 gives 9, which becomes 3. These match the 3, 5 and 7 lives
                // columns of the high score table.
                if (e.Key == Key.LeftArrow)
                {
                    SettingsGlobal.Get.Lives -= 2;
                }
                if (e.Key == Key.RightArrow)
                {
                    SettingsGlobal.Get.Lives += 2;
                }
                if (SettingsGlobal.Get.Lives < 3)
                {
                    SettingsGlobal.Get.Lives = 7;
                }
                if (SettingsGlobal.Get.Lives > 7)
                {
                    SettingsGlobal.Get.Lives = 3;
                }
                spriteLives.Text = SettingsGlobal.Get.Lives.ToString();
            }
            // themeSelection wraps at both ends of the theme list; with no subdirectories in
            // images the list is empty, the index stays -1 or wraps to 0 and the lookup below
            // throws.
            if (selection == 1)
            {
                if (e.Key == Key.LeftArrow)
                {
                    themeSelection--;
                }
                if (e.Key == Key.RightArrow)
                {
                    themeSelection++;
                }
                if (themeSelection < 0)
                {
                    themeSelection = themes.Count - 1;
                }
                if (themeSelection > themes.Count - 1)
                {
                    themeSelection = 0;
                }
                // The theme is stored only on Left or Right, so other keys on this row never write
                // it.
                if (e.Key == Key.LeftArrow || e.Key == Key.RightArrow)
                {
                    spriteTheme.Text = themes[themeSelection];
                    SettingsGlobal.Get.Theme = themes[themeSelection];
                }
            }
            // The player count toggles between 1 and 2: Right at 2 gives 3, which wraps to 1, and
            // Left at 1 gives 0, which wraps to 2.
            if (selection == 2)
            {
                if (e.Key == Key.LeftArrow)
                {
                    SettingsGlobal.Get.Player -= 1;
                }
                if (e.Key == Key.RightArrow)
                {
                    SettingsGlobal.Get.Player += 1;
                }
                if (SettingsGlobal.Get.Player < 1)
                {
                    SettingsGlobal.Get.Player = 2;
                }
                if (SettingsGlobal.Get.Player > 2)
                {
                    SettingsGlobal.Get.Player = 1;
                }
                spritePlayer.Text = SettingsGlobal.Get.Player.ToString();
            }
            if (selection == 3)
            {
                // Either arrow flips the flag.
                if (e.Key == Key.LeftArrow ||
                    e.Key == Key.RightArrow)
                {
                    SettingsGlobal.Get.PlayMusic = !SettingsGlobal.Get.PlayMusic;
                }
                spriteMusic.Text = SettingsGlobal.Get.PlayMusic.ToString();
            }
            if (selection == 4)
            {
                if (e.Key == Key.LeftArrow ||
                    e.Key == Key.RightArrow)
                {
                    SettingsGlobal.Get.PlaySound = !SettingsGlobal.Get.PlaySound;
                }
                spriteSound.Text = SettingsGlobal.Get.PlaySound.ToString();
            }
            if (e.Key == Key.Return && selection == 5)
            {
                State = ProgramState.STATE.MAINMENU;
            }
        }

        public override void Tick(object sender, TickEventArgs e)
        {
            Video.Screen.Blit(this.background);
            Video.Screen.Blit(this.textCollection);
            Video.Screen.Blit(this.textCollectionValues);
            // Pointer y is 180 + 40 * selection, lining up with the selected label; x 175 puts it
            // left of the labels at 200.
            Video.Screen.Blit(this.pointer, new Point(175, 180 + selection * 40));
        }

        public override void Cleanup()
        {
            Events.KeyboardDown -= new EventHandler<KeyboardEventArgs>(KeyDown);
        }
    }
}
