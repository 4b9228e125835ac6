/*
 * Holds both players' scores, lives and a level label, and draws them straight onto Video.Screen
 * each time Blit is called, so anything blitted later covers them. The constructor loads the font
 * and cuts one 48×48 life icon from each player sprite sheet. Callers set the scores, lives and
 * LevelText through the properties and then call Blit. The score text sprites are rebuilt only
 * when a score differs from the value they last showed.
 */
using System.Drawing;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using System.IO;
using System.Text;

namespace WOWReborn
{
    class Hud
    {
        /// <summary>
        /// ScorePlayer1 reads and writes the right-hand score, shown at x 518, while ScorePlayer2
        /// maps to the left-hand one.
        /// </summary>
        public int ScorePlayer1
        {
            get
            {
                return this.scoreR;
            }
            set
            {
                this.scoreR = value;
            }
        }

        public int ScorePlayer2
        {
            get
            {
                return this.scoreL;
            }
            set
            {
                this.scoreL = value;
            }
        }

        /// <summary>
        /// Lives1 maps to the right-hand icons and Lives2 to the left-hand ones, matching the score
        /// properties.
        /// </summary>
        public int Lives1
        {
            get { return livesR; }
            set { livesR = value; }
        }

        public int Lives2
        {
            get { return livesL; }
            set { livesL = value; }
        }

        /// <summary>
        /// Setting this changes the text sprite directly, so the new label shows on the next Blit
        /// with no change check.
        /// </summary>
        public string LevelText
        {
            set { levelText.Text = value; }
            get { return levelText.Text; }
        }


        private SdlDotNet.Graphics.Font font;
        private TextSprite scoreTextL;
        private TextSprite scoreTextR;
        /// <summary>
        /// The old values hold what each text sprite last showed; Blit compares against them to
        /// skip rebuilding unchanged text.
        /// </summary>
        private int scoreL, scoreR, oldScoreL, oldScoreR;

        private Surface playerLLiveSurf;
        private Surface playerRLiveSurf;
        private int livesL, livesR;

        private TextSprite levelText;

        public Hud()
        {
            font = new SdlDotNet.Graphics.Font("images/Commodore64.ttf", 18);
            
            // The score positions sit inside the black score boxes that Level.Render cuts out at
            // (20, 396) and (500, 396).
            scoreTextL = new TextSprite("0", font, SettingsGlobal.Get.ColorBorder, false, new Point(38, 402));
            scoreTextR = new TextSprite("0", font, SettingsGlobal.Get.ColorBorder2, false, new Point(518, 402));
            levelText = new TextSprite("0", font, SettingsGlobal.Get.ColorBorder2, false, new Point(260, 340));
            
            playerLLiveSurf = new Surface(Path.Combine(SettingsGlobal.Get.ImagePath, "player2.png"));
            // Each sheet is cut down to one 48×48 frame, and magenta pixels in it are then skipped
            // when it is blitted.
            playerLLiveSurf = playerLLiveSurf.CreateSurfaceFromClipRectangle(new Rectangle(0, 48, 48, 48));
            playerLLiveSurf.TransparentColor = Color.Magenta;
            playerLLiveSurf.Transparent = true;

            playerRLiveSurf = new Surface(Path.Combine(SettingsGlobal.Get.ImagePath, "player1.png"));
            playerRLiveSurf = playerRLiveSurf.CreateSurfaceFromClipRectangle(new Rectangle(0, 144, 48, 48));
            playerRLiveSurf.TransparentColor = Color.Magenta;
            playerRLiveSurf.Transparent = true;

            scoreL = 0;
            // -1 never equals the starting score of 0, so the first Blit formats both texts.
            oldScoreL = -1;

            scoreR = 0;
            oldScoreR = -1;
        }

        public void Blit()
        {
            StringBuilder sb = new StringBuilder();
            if (scoreL != oldScoreL)
            {
                oldScoreL = scoreL;
                // {0,7} pads the number on the left to seven characters, so 120 becomes four
                // spaces then 120, and the digits stay right-aligned in the box.
                sb.AppendFormat("{0,7}", scoreL);
                scoreTextL.Text = sb.ToString();
                // Clearing the builder lets the right score reuse it.
                sb.Length = 0;
            }

            if (scoreR != oldScoreR)
            {
                oldScoreR = scoreR;
                sb.AppendFormat("{0,7}", scoreR);
                scoreTextR.Text = sb.ToString();
                sb.Length = 0;
            }

            
            Video.Screen.Blit(scoreTextL);
            Video.Screen.Blit(scoreTextR);
            Video.Screen.Blit(levelText);

            // The checks stack, so the number of icons drawn is lives minus one, at most six. For
            // example, 3 lives pass only the > 2 and > 1 tests and draw icons at y 288 and 336,
            // while 1 or fewer draws none. The y positions skip 144 to 192, the band Level leaves
            // open for the side door.
            if (livesL > 6)
            {
                Video.Screen.Blit(playerLLiveSurf, new Point(8, 48));
            }
            if (livesL > 5)
            {
                Video.Screen.Blit(playerLLiveSurf, new Point(8, 96));
            }
            if (livesL > 4)
            {
                Video.Screen.Blit(playerLLiveSurf, new Point(8, 192));
            }
            if (livesL > 3)
            {
                Video.Screen.Blit(playerLLiveSurf, new Point(8, 240));
            }
            if (livesL > 2)
            {
                Video.Screen.Blit(playerLLiveSurf, new Point(8, 288));
            }
            if (livesL > 1)
            {
                Video.Screen.Blit(playerLLiveSurf, new Point(8, 336));
            }

            // The right player's icons stack the same way at x 584, outside the arena's right
            // wall.
            if (livesR > 6)
            {
                Video.Screen.Blit(playerRLiveSurf, new Point(584, 48));
            }
            if (livesR > 5)
            {
                Video.Screen.Blit(playerRLiveSurf, new Point(584, 96));
            }
            if (livesR > 4)
            {
                Video.Screen.Blit(playerRLiveSurf, new Point(584, 192));
            }
            if (livesR > 3)
            {
                Video.Screen.Blit(playerRLiveSurf, new Point(584, 240));
            }
            if (livesR > 2)
            {
                Video.Screen.Blit(playerRLiveSurf, new Point(584, 288));
            }
            if (livesR > 1)
            {
                Video.Screen.Blit(playerRLiveSurf, new Point(584, 336));
            }
        }
    }
}
