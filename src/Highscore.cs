/*
 * Shows and maintains the persisted high score table. Scores live in one flat string collection,
 * three entries per row, one column each for games with 3, 5 and 7 lives. The constructor formats
 * that collection into text sprites once, Tick redraws them over a background with a Wizard
 * sprite, and the static AddHighscore merges one score into its column and saves the collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using System.Drawing;
using Font = SdlDotNet.Graphics.Font;

namespace WOWReborn
{
    class Highscore : ProgramState
    {
        SpriteCollection textCollection = new SpriteCollection();
        Font font;

        MobileObject wizard;
        private Surface background;
        public Highscore()
        {
            this.State = ProgramState.STATE.HIGHSCORE;

            this.font = new Font( "images/Commodore64.ttf", 18);
            List<string> strScores = new List<string>();
            strScores.Add("           H I G H S C O R E");
            strScores.Add(" ");
            strScores.Add(" ");
            strScores.Add("3 WARRIORS     5 WARRIORS     7 WARRIORS");
            strScores.Add(" ");
            System.Collections.Specialized.StringCollection high = WOWReborn.Properties.Settings.Default.Score;
            // Entries are read row by row, i, i+1 and i+2 being the 3, 5 and 7 lives columns, so
            // the count must be a multiple of three.
            for (int i = 0; i < high.Count; i=i + 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0,10}     {1,10}     {2,10}", high[i], high[i+1], high[i+2]);
                strScores.Add(sb.ToString());
            }
            int fontIncrease = 40;
            int y = 80;
            for (int i = 0; i < strScores.Count; i++)
            {
                textCollection.Add(new TextSprite(strScores[i], this.font, Color.Red, false, new Point(38, y)));
                if (i == 2)
                {
                    fontIncrease = 20;
                }
                y = y + fontIncrease;
            }
            this.wizard = new MobileObject(MobileObjectType.WIZARD);
            this.wizard.X = 130;
            this.wizard.Y = 60;
            this.background = new Surface("images/highscore.png");

            Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);
        }
        private void KeyDown(object sender, KeyboardEventArgs e)
        {
            if (e.Key == Key.Escape || 
                e.Key == Key.Return)
            {
                this.State = ProgramState.STATE.MAINMENU;
            }
        }

        public override void Tick(object sender, TickEventArgs e)
        {
            Video.Screen.Blit(this.background);
            Video.Screen.Blit(this.textCollection);
            Video.Screen.Blit(this.wizard.MobSurface, new Point(wizard.X, wizard.Y));
        }

        public static void AddHighscore(int score)
        {
            System.Collections.Specialized.StringCollection high = Properties.Settings.Default.Score;
            List<int> listhigh3 = new List<int>();
            List<int> listhigh5 = new List<int>();
            List<int> listhigh7 = new List<int>();
            for (int i = 0; i < high.Count; i = i + 3)
            {
                listhigh3.Add(Convert.ToInt32(high[i]));
                listhigh5.Add(Convert.ToInt32(high[i + 1]));
                listhigh7.Add(Convert.ToInt32(high[i + 2]));
            }
            // The score joins the column matching the stored lives count; with any other count it
            // is dropped, yet all columns are still re-sorted and saved.
            if (Properties.Settings.Default.Lives == 3)
            {
                listhigh3.Add(score);
            }

            if (Properties.Settings.Default.Lives == 5)
            {
                listhigh5.Add(score);
            }
            if (Properties.Settings.Default.Lives == 7)
            {
                listhigh7.Add(score);
            }
            // Sort then Reverse gives descending order, and only the first five survive: 100, 80,
            // 60, 40, 20 plus 70 becomes 100, 80, 70, 60, 40.
            listhigh3.Sort();
            listhigh3.Reverse();  

            listhigh5.Sort();
            listhigh5.Reverse(); 

            listhigh7.Sort();
            listhigh7.Reverse(); 
            // Every column needs at least five values here, so the stored collection must hold at
            // least 15 entries.
            for (int i = 0; i < 5;i++)
            {
                high[i * 3] = listhigh3[i].ToString();
                high[i * 3 + 1] = listhigh5[i].ToString();
                high[i * 3 + 2] = listhigh7[i].ToString();
            }
            Properties.Settings.Default.Score = high;
            Properties.Settings.Default.Save();
        }

        public override void Cleanup()
        {
            Events.KeyboardDown -= new EventHandler<KeyboardEventArgs>(KeyDown);
        }
    }
}
