/*
 * Runs play from loading to game over. The constructor shows a loading text and starts a thread
 * that builds the HUD, level, both players, six enemy slots and the music, then loads the first
 * map and clears the loading flag. Each Tick then moves players and enemies, resolves hits,
 * promotes or replaces dead enemies, advances maps and draws everything. Key presses are kept in a
 * shared array exposed through GetKeyState and SetKeyUnpressed, and Return on an overlay either
 * resumes play or, after game over, switches to the high score screen.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WOWReborn.Properties;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Audio;
using SdlDotNet.Input;
using System.Drawing;
using Font = SdlDotNet.Graphics.Font;
using System.Threading;

namespace WOWReborn
{
    class Game : ProgramState
    {
        private enum OverlayStatus
        {
            NONE,
            READY,
            GAMEOVER
        }

	    /// <summary>
	    /// Indexed directly by the numeric Key value, so every key reaching KeyDown or KeyUp must
	    /// have a value below the array length or the handler throws.
	    /// </summary>
	    private bool[] keyboardField = new bool[323];
        private MusicDictionary music = new MusicDictionary();
	    private Level lvl = null;
        public Level GameLevel
        {
            get { return this.lvl; }
        }
        private Hud hud = null;
        private Player player1;
        private Player2 player2;
        private MobileObject[] enemies;
        /// <summary>
        /// NextMap increments this before choosing a map, so the first map is level 1.
        /// </summary>
        private int levelCounter = 0;

        /// <summary>
        /// Shooting a Worluk sets doubleScoreDungeonNext; NextMap moves it into doubleScoreDungeon
        /// for exactly one map, where it is passed to MobileObject.Score and adds DS to the level
        /// text.
        /// </summary>
        private bool doubleScoreDungeon = false;
        private bool doubleScoreDungeonNext = false;

        private Sound playerdieSound;
        private Sound monsterdieSound;

        private Font overlayFont;
        private TextSprite overlayText;
        /// <summary>
        /// While not NONE, Tick skips movement, collisions and death checks but still draws the
        /// board with the overlay text on top.
        /// </summary>
        private OverlayStatus overlayActive;

        private Thread ressourceLoader;
        /// <summary>
        /// True until LoadRessources finishes; meanwhile Tick draws only the loading text, so it
        /// does not touch the level, HUD, players or enemies before the thread has built them.
        /// </summary>
        private bool loading;

        public Game() 
        {
		    this.State = STATE.GAME;

            overlayFont = new Font("images/Commodore64.ttf", 72);
            overlayText = new TextSprite("LOADING", overlayFont, SettingsGlobal.Get.ColorDoor, false, new Point(72, 170));

            overlayActive = OverlayStatus.NONE;
            loading = true;
            ressourceLoader = new Thread(new ThreadStart(this.LoadRessources));
            ressourceLoader.Start();

            Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);
            Events.KeyboardUp += new EventHandler<KeyboardEventArgs>(KeyUp);
	    }

        void LoadRessources()
        {
            hud = new Hud();
            lvl = new Level();
            player1 = new Player(this);
            player2 = new Player2(this);
            // NextMap fills only the first levelCounter of these six slots.
            enemies = new MobileObject[6];

            hud.Lives1 = SettingsGlobal.Get.Lives;
            // In one-player games Lives2 is 0, so player 2 never moves or is drawn, and the
            // game-over test in Player1Dies and Player2Dies then depends on player 1 alone.
            if (SettingsGlobal.Get.Player == 2)
            {
                hud.Lives2 = SettingsGlobal.Get.Lives;
            }
            else
            {
                hud.Lives2 = 0;
            }
       
            
            playerdieSound = new Sound(Path.Combine("sound", "playerdie.wav"));
            monsterdieSound = new Sound(Path.Combine("sound", "monsterdie.wav"));

            // Music
            if (SettingsGlobal.Get.PlayMusic)
            {
                // Songs are keyed by file name; the first and last names from the listing are kept
                // so the queue can be closed into a loop. With music on, at least one .ogg file
                // must exist, since the names looked up below come only from this loop.
                string currentSongName = "";
                string firstSongName = "";

                foreach (string file in Directory.GetFiles("music", "*.ogg"))
                {
                    currentSongName = new FileInfo(file).Name;
                    if (firstSongName == "")
                    {
                        firstSongName = currentSongName;
                    }
                    music.Add(currentSongName, new Music(file));
                }

                music.CreateQueueList();
                music[currentSongName].QueuedMusic = music[firstSongName]; // close the loop
                music[firstSongName].Play();
                MusicPlayer.EnableMusicFinishedCallback();
            }

            // Every slot starts as a dead Wizard so the array never holds null; slots NextMap
            // leaves untouched stay dead and count as finished in TickCheckDeath.
            for (int i = 0; i < enemies.Length; i++)
            {
                enemies[i] = new MobileObject(MobileObjectType.WIZARD);
                enemies[i].Death = true;
            }
            // NextMap also raises the GET READY overlay, so play starts paused until Return is
            // pressed.
            NextMap();
            loading = false;
        }

        private void KeyDown(object sender, KeyboardEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                State = STATE.MAINMENU;
            }
            // Return dismisses either overlay; after GAME OVER the state is first switched to
            // HIGHSCORE.
            if (overlayActive != OverlayStatus.NONE &&
                e.Key == Key.Return)
            {
                if (overlayActive == OverlayStatus.GAMEOVER)
                {
                    State = STATE.HIGHSCORE;
                }
                this.overlayActive = OverlayStatus.NONE;
            }
            keyboardField[(int)e.Key] = true;
        }

        private void KeyUp(object sender, KeyboardEventArgs e)
        {
            keyboardField[(int)e.Key] = false;
        }

        public bool GetKeyState(Key sdlkey)
        {
            return keyboardField[(int)sdlkey];
        }
        public void SetKeyUnpressed(Key sdlkey)
        {
            keyboardField[(int)sdlkey] = false;
        }

        private void NextMap()
        {
            // Past 98 the counter falls back: 99 is reset to 97, so later maps alternate 97 and
            // 98; 97 passes the Pit test ((97 - 13) % 6 == 0) and 98 loads a hard map.
            levelCounter++;
            overlayText.Text = "GET READY";
            overlayActive = OverlayStatus.READY;
            if (levelCounter == 99)
            {
                levelCounter = 97;
            }

            // A bonus life at maps 4 and 13 goes only to players who still have lives, so a player
            // who is out is not revived.
            if (levelCounter == 4 || levelCounter == 13)
            {
                if (hud.Lives1 > 0)
                {
                    hud.Lives1 += 1;
                }
                if (hud.Lives2 > 0)
                {
                    hud.Lives2 += 1;
                }
            }

            if (doubleScoreDungeonNext)
            {
                doubleScoreDungeon = true;
                doubleScoreDungeonNext = false;
            }
            else
            {
                doubleScoreDungeon = false;
            }

            string[] files;
            // Map 4 is the arena, 13 and every sixth map after it (19, 25, ...) the pit; other
            // maps below 8 draw from easy_* files and the rest from hard_* files.
            if (levelCounter == 4)
            {
                files = new string[] { Path.Combine("level", "arena.txt") };
                hud.LevelText = "Arena";
            }
            else
                if (levelCounter >= 13 && (levelCounter - 13) % 6 == 0)
                {
                    files = new string[] { Path.Combine("level", "the_pit.txt") };
                    hud.LevelText = "The Pit";

                }
                else if (levelCounter < 8)
                {
                    files = Directory.GetFiles("level", "easy_*");

                    hud.LevelText = "Level " + levelCounter;
                }
                else
                {
                    files = Directory.GetFiles("level", "hard_*");

                    hud.LevelText= "Level " + levelCounter;
                }

            // The current map's file, if among the candidates, is removed so the same map is not
            // picked twice in a row; at least one candidate must remain for the random index to
            // hit a file.
            List<string> filesnew = new List<string>();
            filesnew.AddRange(files);
            filesnew.Remove(lvl.Filename);
            lvl.Load(filesnew[GlobalRandom.Get.Next(filesnew.Count)], false);
            if (doubleScoreDungeon)
            {
                hud.LevelText = hud.LevelText + " DS";
            }

            player1.MoveHome();
            player2.MoveHome();
            // Spawns min(6, levelCounter) Burwors: map 1 gets one, map 3 three, map 6 and later
            // all six.
            for (int i = 0;
                 i < enemies.Length && i < levelCounter;
                 i++)
            {
                GenerateEnemie(ref enemies[i], MobileObjectType.BURWOR);
            }
        }

        /// <summary>
        /// Replaces the slot with a fresh object and re-rolls its cell until it overlaps neither
        /// player; a starting position that already overlaps no one is kept. X = 56 + 48 * (0..10)
        /// spans 56 to 536, Y = 48 + 48 * (0..5) spans 48 to 288.
        /// </summary>
        private void GenerateEnemie(ref MobileObject enemie, MobileObjectType type)
        {
            enemie = new MobileObject(type);
            while (MobileObject.Collision(player1, enemie) ||
                   MobileObject.Collision(player2, enemie))
            {
                enemie.X = GlobalRandom.Get.Next(11) * 48 + 56;
                enemie.Y = GlobalRandom.Get.Next(6) * 48 + 48;
            }
        }

        /// <summary>
        /// The game ends only once both players are below one life. Example: one player with Lives1
        /// 1 and Lives2 0 dies, leaving 0 and 0, so GameOver runs.
        /// </summary>
        private void Player1Dies()
        {
            if (SettingsGlobal.Get.PlaySound)
            {
                playerdieSound.Play();
            }
            player1.MoveHome();
            hud.Lives1 -= 1;
            if (hud.Lives1 < 1 && hud.Lives2 < 1)
            {
                GameOver();
            }
        }

        private void Player2Dies()
        {
            if (SettingsGlobal.Get.PlaySound)
            {
                playerdieSound.Play();
            }
            player2.MoveHome();
            hud.Lives2 -= 1;
            if (hud.Lives1 < 1 && hud.Lives2 < 1)
            {
                GameOver();
            }
        }

        /// <summary>
        /// Both scores are submitted whatever the player count; the switch to the high score screen
        /// waits for Return in KeyDown.
        /// </summary>
        private void GameOver()
        {
            Highscore.AddHighscore(hud.ScorePlayer1);
            Highscore.AddHighscore(hud.ScorePlayer2);
            overlayText.Text = "GAME OVER";
            overlayActive = OverlayStatus.GAMEOVER;
        }

        private void TickMovement()
        {
            // Players without lives stay still, while Intelligence is called on every enemy slot,
            // dead or alive.
            if (hud.Lives1 > 0)
            {
                player1.Move();
            }
            if (hud.Lives2 > 0)
            {
                player2.Move();
            }
            for (int i = 0; i < enemies.Length; i++)
            {
                enemies[i].Intelligence(lvl);
            }
            // A Wizard in slot 0 teleports with a 1 in 225 chance per tick to a grid cell,
            // re-rolled until it touches neither player.
            if (enemies[0].Type == MobileObjectType.WIZARD &&
                GlobalRandom.Get.Next(225) == 0)
            {
                enemies[0].X = GlobalRandom.Get.Next(11) * 48 + 56;
                enemies[0].Y = GlobalRandom.Get.Next(6) * 48 + 48;
                while (MobileObject.Collision(player1, enemies[0]) ||
                   MobileObject.Collision(player2, enemies[0]))
                {
                    enemies[0].X = GlobalRandom.Get.Next(11) * 48 + 56;
                    enemies[0].Y = GlobalRandom.Get.Next(6) * 48 + 48;
                }
            }
        }

        /// <summary>
        /// Starts at six and subtracts each slot whose enemy is dead and not promoted. A dead
        /// Burwor becomes a Garwor and a dead Garwor a Thorwor; any other dead type counts as
        /// finished.
        /// </summary>
        private void TickCheckDeath()
        {
            int enemiesAlive = enemies.Length;
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].Death)
                {
                    // Read before GenerateEnemie replaces the object, so the successor inherits
                    // the speed of the enemy it replaces.
                    int speed = enemies[i].Speed;
                    if (enemies[i].Type == MobileObjectType.GARWOR)
                    {
                        GenerateEnemie(ref enemies[i],
                                       MobileObjectType.THORWOR);
                    }
                    else if (enemies[i].Type == MobileObjectType.BURWOR)
                    {
                        GenerateEnemie(ref enemies[i],
                                       MobileObjectType.GARWOR);
                    }
                    else
                    {
                        enemiesAlive--;
                    }
                    enemies[i].Speed = speed;
                }
            }
            // Slot 0 decides what follows: after a Worluk on map 2 or later a Wizard appears with
            // a 1 in 8 chance; after any type but Worluk or Wizard a Worluk appears; otherwise the
            // next map loads. Example: on map 1 the Thorwor in slot 0 dies, a Worluk spawns, and
            // when it dies levelCounter > 1 fails, so map 2 loads.
            if (enemiesAlive == 0)
            {
                if (levelCounter > 1 &&
                    enemies[0].Type == MobileObjectType.WORLUK &&
                    GlobalRandom.Get.Next(8) == 0)
                {
                    GenerateEnemie(ref enemies[0], MobileObjectType.WIZARD);
                    enemies[0].Speed = 4;
                    lvl.OpenDoors(true, false);
                }
                else if (enemies[0].Type != MobileObjectType.WORLUK &&
                         enemies[0].Type != MobileObjectType.WIZARD)
                {
                    GenerateEnemie(ref enemies[0], MobileObjectType.WORLUK);
                    enemies[0].Speed = 4;
                    lvl.OpenDoors(true, false);
                }
                else
                {
                    NextMap();
                }
            }
        }

        private void TickCollision()
        {
            // Every check needs a living enemy, including the player-against-player checks at the
            // end of the loop.
            foreach (MobileObject enemie in enemies)
            {
                if (!enemie.Death)
                {
                    if (MobileObject.Collision(player1, enemie))
                    {
                        // An enemy that touches a player is made visible; a Wizard dies after its
                        // touch or shot costs a player a life.
                        enemie.Visible = true;
                        Player1Dies();
                        if (enemie.Type == MobileObjectType.WIZARD)
                        {
                            enemie.Death = true;
                        }
                    }
                    if (MobileObject.Collision(player2, enemie))
                    {
                        enemie.Visible = true;
                        Player2Dies();
                        if (enemie.Type == MobileObjectType.WIZARD)
                        {
                            enemie.Death = true;
                        }
                    }

                    //Enemie fires at Player
                    if (enemie.Bullet != null &&
                        MobileObject.Collision(enemie.Bullet, player1))
                    {
                        Player1Dies();
                        enemie.Bullet.Death = true;
                        if (enemie.Type == MobileObjectType.WIZARD)
                        {
                            enemie.Death = true;
                        }
                    }
                    if (enemie.Bullet != null &&
                        MobileObject.Collision(enemie.Bullet, player2))
                    {
                        Player2Dies();
                        enemie.Bullet.Death = true;
                        if (enemie.Type == MobileObjectType.WIZARD)
                        {
                            enemie.Death = true;
                        }
                    }

                    //Player 1 shoots enemie
                    if (player1.Bullet != null &&
                        MobileObject.Collision(player1.Bullet, enemie))
                    {
                        if (SettingsGlobal.Get.PlaySound)
                        {
                            monsterdieSound.Play();
                        }
                        // The score uses the current map's double flag, while a Worluk kill only
                        // marks the next map.
                        enemie.Death = true;
                        if (enemie.Type == MobileObjectType.WORLUK)
                        {
                            this.doubleScoreDungeonNext = true;
                        }
                        hud.ScorePlayer1 += MobileObject.Score(enemie, doubleScoreDungeon);
                        player1.Bullet.Death = true;
                    }

                    //Player 2 shoots enemie
                    if (player2.Bullet != null &&
                        MobileObject.Collision(player2.Bullet, enemie))
                    {
                        if (SettingsGlobal.Get.PlaySound)
                        {
                            monsterdieSound.Play();
                        }
                        enemie.Death = true;
                        hud.ScorePlayer2 += MobileObject.Score(enemie, doubleScoreDungeon);
                        if (enemie.Type == MobileObjectType.WORLUK)
                        {
                            doubleScoreDungeonNext = true;
                        }
                        player2.Bullet.Death = true;
                    }

                    //Player 1 shoots player 2
                    if (player1.Bullet != null &&
                        MobileObject.Collision(player1.Bullet, player2))
                    {
                        Player2Dies();
                        player1.Bullet.Death = true;
                        hud.ScorePlayer1 += MobileObject.Score(player2, doubleScoreDungeon);
                    }

                    //Player 2 shoots player 1
                    if (player2.Bullet != null &&
                        MobileObject.Collision(player2.Bullet, player1))
                    {
                        Player1Dies();
                        player2.Bullet.Death = true;
                        hud.ScorePlayer2 += MobileObject.Score(player1, doubleScoreDungeon);
                    }
                }
            }
        }


        public override void Tick(object sender, TickEventArgs e)
        {
            // Until the loader thread finishes, only the LOADING text on black is drawn.
            if (loading)
            {
                Video.Screen.Fill(System.Drawing.Color.Black);
                Video.Screen.Blit(overlayText);
                return;
            }
            // Game logic runs only with no overlay up; drawing below happens either way, so the
            // board stays visible under GET READY and GAME OVER.
            if (overlayActive == OverlayStatus.NONE)
            {
                // Movement
                TickMovement();

                // Collision
                TickCollision();

                // Check death, unless the collisions above ended the game; a Wizard that took the
                // last life would otherwise load the next map over GAME OVER.
                if (overlayActive == OverlayStatus.NONE)
                {
                    TickCheckDeath();
                }
            }

            // Blitting
            Video.Screen.Blit(lvl.LevelSurface);
            hud.Blit();

            // Player
            if (hud.Lives1 > 0)
            {
                Video.Screen.Blit(player1.MobSurface, new Point(player1.X, player1.Y));
            }
            if (player1.Bullet != null)
            {
                Video.Screen.Blit(player1.Bullet.MobSurface, new Point(player1.Bullet.X, player1.Bullet.Y));
            }
            if (hud.Lives2 > 0)
            {
                Video.Screen.Blit(player2.MobSurface, new Point(player2.X, player2.Y));
            }
            if (player2.Bullet != null)
            {
                Video.Screen.Blit(player2.Bullet.MobSurface, new Point(player2.Bullet.X, player2.Bullet.Y));
            }
            // Enemies
            for (int i = 0; i < this.enemies.Length; i++)
            {
                if (!enemies[i].Death)
                {
                    if (enemies[i].Visible)
                    {
                        Video.Screen.Blit(enemies[i].MobSurface, new Point(enemies[i].X, enemies[i].Y));
                    }
                    if (enemies[i].Bullet != null)
                    {
                        Video.Screen.Blit(enemies[i].Bullet.MobSurface, new Point(enemies[i].Bullet.X, enemies[i].Bullet.Y));
                    }
                    // Radar
                    int radar_x = ((enemies[i].X - 56) / 48) * 12 + 254;
                    // Each 48-pixel grid cell maps to a 12-pixel radar cell: X 56 gives radar_x
                    // 254 and X 536 gives (480 / 48) * 12 + 254 = 374; Y 48 gives 358 and Y 288
                    // gives 418.
                    int radar_y = ((enemies[i].Y - 48) / 48) * 12 + 358;
                    Video.Screen.Blit(enemies[i].RadarSurface, new Point(radar_x, radar_y));
                }
            }
            if (overlayActive != OverlayStatus.NONE)
            {
                Video.Screen.Blit(overlayText);
            }
        }

        public override void Cleanup()
        {
            Events.KeyboardDown -= new EventHandler<KeyboardEventArgs>(KeyDown);
            Events.KeyboardUp -= new EventHandler<KeyboardEventArgs>(KeyUp);
        }
    }
}
