/*
 * Tests each screen of the game by building it, feeding keys and clicks into SDL's event queue
 * through Drive's steps, and checking the State it asks for when it ends, or the settings and
 * files it leaves behind. Screen wraps Drive.Run for a single screen, and Start runs the whole
 * program through MainClass. Settings live in SettingsGlobal.Get and Properties.Settings.Default,
 * which all tests share, so each test sets the values it depends on before it builds a screen.
 * Tests that write files or change the theme remove or restore them afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SdlDotNet.Graphics;
using SdlDotNet.Input;
using Xunit;
using static WOWReborn.Tests.Drive;
using STATE = WOWReborn.ProgramState.STATE;

namespace WOWReborn.Tests
{
    /// <summary>
    /// One test for each of the game's jobs, through its screens as MainClass runs them.
    /// </summary>
    [Collection("Game")]
    public class JobTests
    {
        [Fact]
        public void Start_ShowsTheMainMenuAndItsQuitEndsTheProgram()
        {
            // Escape then Return quits from the main menu; Start fails if this takes more than
            // Drive's tick limit.
            Start(Press(Key.Escape), Press(Key.Return));

            IntPtr title, icon;
            SDL_WM_GetCaption(out title, out icon);
            Assert.Equal("WoWReborn", Marshal.PtrToStringAnsi(title));
        }

        // Tao.Sdl's own binding takes the strings as its to free, and they are SDL's.
        [DllImport("libSDL-1.2.so.0")]
        static extern void SDL_WM_GetCaption(out IntPtr title, out IntPtr icon);

        [Fact]
        public void MainMenu_DownAndReturnOpenEachItem_EscapeThenReturnQuits()
        {
            // The menu's items from top to bottom; the loop below reaches item i with i presses of
            // Down and then Return, so item 2 gives Down, Down, Return and must give SETTINGS.
            STATE[] items = { STATE.GAMEINFOSCORE, STATE.HIGHSCORE, STATE.SETTINGS, STATE.ABOUT, STATE.QUIT };
            for (int item = 0; item < items.Length; item++)
            {
                // A fresh MainMenu for each item, so the cursor starts on the first item every
                // time.
                Assert.Equal(items[item], Screen(new MainMenu(), Enumerable.Repeat(Press(Key.DownArrow), item).Concat(new[] { Press(Key.Return) }).ToArray()));
            }
            Assert.Equal(STATE.QUIT, Screen(new MainMenu(), Press(Key.Escape), Press(Key.Return)));
        }

        [Fact]
        public void MainMenu_E_OpensTheEditor()
        {
            Assert.Equal(STATE.EDITOR, Screen(new MainMenu(), Press(Key.E)));
        }

        [Fact]
        public void GameInfo_ReturnStartsAGame_EscapeGoesBack()
        {
            Assert.Equal(STATE.GAME, Screen(new GameInfoScore(), Press(Key.Return)));
            Assert.Equal(STATE.MAINMENU, Screen(new GameInfoScore(), Press(Key.Escape)));
        }

        [Fact]
        public void Play_FirstPlayerFiresFromHomeAndWalksOnTheArrows()
        {
            // Player, music and sound are static settings, so both Play tests set all three rather
            // than rely on the test that ran before.
            SettingsGlobal.Get.Player = 1;
            SettingsGlobal.Get.PlayMusic = true;
            SettingsGlobal.Get.PlaySound = true;
            Game game = new Game();
            Player player = PlayUntilMoved<Player>(game, Key.RightControl, Key.LeftArrow, "player1");

            // The level loaded for these settings must be one of the easy files under the level
            // folder.
            Assert.StartsWith(Path.Combine("level", "easy_"), game.GameLevel.Filename);
            // Walking left leaves Y at 288, and X must end between 500 and 535 after the 20 ticks
            // of walking.
            Assert.Equal(288, player.Y);
            Assert.InRange(player.X, 500, 535);
        }

        [Fact]
        public void Play_SecondPlayerFiresFromHomeAndWalksOnWasd()
        {
            SettingsGlobal.Get.Player = 2;
            SettingsGlobal.Get.PlayMusic = false;
            SettingsGlobal.Get.PlaySound = false;
            Player2 player = PlayUntilMoved<Player2>(new Game(), Key.Space, Key.D, "player2");

            Assert.Equal(288, player.Y);
            Assert.InRange(player.X, 57, 90);
        }

        /// <summary>
        /// Loads a game, sends its monster to the far corner, dismisses GET READY, fires, which
        /// brings the warrior out of his home cell, then walks. The fire key must spawn a bullet.
        /// </summary>
        static T PlayUntilMoved<T>(Game game, Key fire, Key walk, string field) where T : MobileObject
        {
            // Filled in by the second step, once the game has finished loading.
            T player = null;
            bool fired = false;
            // The steps wait for loading to end, set up the board and press Return, hold fire
            // until a bullet exists and release it, hold the walk key for 20 ticks and release it,
            // then leave with Escape, which must lead to the main menu.
            Assert.Equal(STATE.MAINMENU, Screen(game,
                () => !Field<bool>(game, "loading"),
                () =>
                {
                    // A step only counts as done when it returns true, so if SDL refuses the
                    // pushed events, this step runs again on the next tick and sets the monster
                    // and player again.
                    MobileObject monster = Field<MobileObject[]>(game, "enemies")[0];
                    monster.X = 56;
                    monster.Y = 48;
                    player = Field<T>(game, field);
                    return Press(Key.Return)();
                },
                Hold(fire),
                () => (fired = player.Bullet != null) && Release(fire)(),
                Hold(walk),
                Ticks(20),
                Release(walk),
                Press(Key.Escape)));
            // Set inside the step's condition, so it is true only if Bullet was non-null on some
            // tick.
            Assert.True(fired);
            return player;
        }

        [Fact]
        public void GameOver_TheLastLifeEntersTheScoreAndReturnShowsTheHighScores()
        {
            SettingsGlobal.Get.Lives = 3;
            SettingsGlobal.Get.Player = 1;
            SettingsGlobal.Get.PlayMusic = false;
            SettingsGlobal.Get.PlaySound = false;
            // A fresh list of 15 zeros replaces the kept scores, so 1234 is the best score and
            // must land first.
            Properties.Settings.Default.Score = new System.Collections.Specialized.StringCollection();
            Properties.Settings.Default.Score.AddRange(Enumerable.Repeat("0", 15).ToArray());
            Game game = new Game();
            Hud hud = null;
            Player player = null;
            // A Wizard takes the last life and vanishes with it; no next map may come over GAME OVER.
            MobileObject wizard = new MobileObject(MobileObjectType.WIZARD);
            // Steps: wait for loading, leave player one with one life and 1234 points at Y 288
            // with the wizard as the only enemy, dismiss GET READY, then hold the wizard on the
            // player every tick until the life is gone, and press Return on the score entry.
            Assert.Equal(STATE.HIGHSCORE, Screen(game,
                () => !Field<bool>(game, "loading"),
                () =>
                {
                    hud = Field<Hud>(game, "hud");
                    hud.Lives1 = 1;
                    hud.ScorePlayer1 = 1234;
                    player = Field<Player>(game, "player1");
                    player.Y = 288;
                    Field<MobileObject[]>(game, "enemies")[0] = wizard;
                    return Press(Key.Return)();
                },
                () =>
                {
                    // Moved onto the player on each tick, so it catches him wherever he walks.
                    wizard.X = player.X;
                    wizard.Y = player.Y;
                    return hud.Lives1 == 0;
                },
                Press(Key.Return)));
            // With all other scores zero, 1234 must be stored at index 0.
            Assert.Equal("1234", Properties.Settings.Default.Score[0]);
        }

        [Fact]
        public void HighScores_ShowTheKeptScoresAndEscapeGoesBack()
        {
            Properties.Settings.Default.Score = new System.Collections.Specialized.StringCollection();
            Properties.Settings.Default.Score.AddRange(Enumerable.Repeat("0", 15).ToArray());
            // The same screen drawn with 15 zero scores and then with 12345 first must differ, so
            // the kept scores are what is drawn.
            byte[] zeros = Shown(new Highscore());
            Properties.Settings.Default.Score[0] = "12345";
            byte[] kept = Shown(new Highscore());

            Assert.NotEqual(zeros, kept);
            Assert.Equal(STATE.MAINMENU, Screen(new Highscore(), Press(Key.Escape)));
        }

        /// <summary>
        /// Runs the screen for one tick and returns the screen's pixels as image bytes, so any
        /// changed pixel changes the array.
        /// </summary>
        static byte[] Shown(ProgramState screen)
        {
            Screen(screen, Ticks(1));
            using (MemoryStream png = new MemoryStream())
            {
                Video.Screen.Bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Bmp);
                return png.ToArray();
            }
        }

        [Fact]
        public void Options_RightChangesEachRowAndKeepsIt()
        {
            SettingsGlobal.Get.Lives = 3;
            SettingsGlobal.Get.Player = 1;
            SettingsGlobal.Get.PlayMusic = false;
            SettingsGlobal.Get.PlaySound = false;
            // Makes images/other a copy of the classic theme, the theme that the Right press below
            // must select, as the asserts expect.
            string other = Path.Combine("images", "other");
            Directory.CreateDirectory(other);
            foreach (string file in Directory.GetFiles(Path.Combine("images", "classic")))
            {
                File.Copy(file, Path.Combine(other, Path.GetFileName(file)), true);
            }
            Settings options = new Settings();
            try
            {
                // Lives start at 3 and each Right moves them on: 3 to 5, 5 to 7, then 7 back to 3.
                // The same Settings object is run each time, so its row stays between runs.
                foreach (int lives in new[] { 5, 7, 3 })
                {
                    Drive.Run(options, Press(Key.RightArrow));
                    Assert.Equal(lives, Properties.Settings.Default.Lives);
                }
                Drive.Run(options, Press(Key.DownArrow), Press(Key.RightArrow));
                Assert.Equal("other", Properties.Settings.Default.Theme);
                Assert.Equal(other, SettingsGlobal.Get.ImagePath);
                // Down and Right on each of the next three rows switch the player to 2 and music
                // and sound on, then Escape leaves.
                Drive.Run(options, Press(Key.DownArrow), Press(Key.RightArrow), Press(Key.DownArrow), Press(Key.RightArrow), Press(Key.DownArrow), Press(Key.RightArrow), Press(Key.Escape));
                Assert.Equal(STATE.MAINMENU, options.State);

                // Reload rereads the stored settings, so these asserts pass only if the screen
                // saved the values and did not just hold them in memory.
                Properties.Settings.Default.Reload();
                Assert.Equal(3, Properties.Settings.Default.Lives);
                Assert.Equal(2, Properties.Settings.Default.Player);
                Assert.True(Properties.Settings.Default.PlayMusic);
                Assert.True(Properties.Settings.Default.PlaySound);
            }
            finally
            {
                // Runs even when an assert fails, so later tests find the classic theme and no
                // images/other folder.
                options.Cleanup();
                SettingsGlobal.Get.Theme = "classic";
                Directory.Delete(other, true);
            }
        }

        [Fact]
        public void About_EscapeOrReturnGoBack()
        {
            Assert.Equal(STATE.MAINMENU, Screen(new About(), Press(Key.Escape)));
            Assert.Equal(STATE.MAINMENU, Screen(new About(), Press(Key.Return)));
        }

        [Fact]
        public void Editor_ClickSwitchesACellAndLeftCtrlSWritesTheLevel()
        {
            // Deleted first, so the text read below can only be what this run wrote.
            string saved = Path.Combine("level", "editor.txt");
            File.Delete(saved);
            Editor editor = new Editor();
            // The centre of cell (2, 1); its first click gives it a wall on its lower edge.
            Screen(editor, Click(56 + 2 * 48 + 24, 48 + 48 + 24), Press(Key.S, ModifierKeys.LeftControl), Press(Key.Escape));

            // After the one click, only the character at index 13 of the 66 written may be 1.
            Assert.Equal(new string('0', 13) + "1" + new string('0', 52), File.ReadAllText(saved));
            Assert.Equal(STATE.MAINMENU, editor.State);
        }

        [Fact]
        public void Screenshot_PrintSavesTheFinishedFrame()
        {
            // Files present before the run are excluded, so Single finds exactly the one
            // screenshot this run added and fails on none or several.
            string[] before = Directory.GetFiles(".", "screenshot_*.png");
            // Print on the main menu, then Escape and Return to end the program.
            Start(Press(Key.Print), Press(Key.Escape), Press(Key.Return));
            string shot = Directory.GetFiles(".", "screenshot_*.png").Except(before).Single();

            using (Bitmap frame = new Bitmap(shot))
            {
                // The size set up by GameFolder.
                Assert.Equal(new Size(640, 480), frame.Size);
                // The main menu's background, images/back.png.
                Assert.Equal(Color.FromArgb(0, 0, 64).ToArgb(), frame.GetPixel(10, 10).ToArgb());
            }
            // Removed, so screenshots do not pile up in the game folder.
            File.Delete(shot);
        }

        /// <summary>
        /// Runs the screen through the steps, unhooks it as MainClass does, and gives the State it
        /// asks for.
        /// </summary>
        static STATE Screen(ProgramState screen, params Func<bool>[] steps)
        {
            try
            {
                // Drive.Run throws if not every step finished; the finally still unhooks the
                // screen, so the next test starts with only its own handlers.
                Drive.Run(screen, steps);
            }
            finally
            {
                screen.Cleanup();
            }
            // Read after Cleanup, so this is the State the screen asked for when it ended.
            return screen.State;
        }
    }
}
