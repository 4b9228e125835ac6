/*
 * Tests the game rules by loading map strings through temp files into Level, then probing walls,
 * doors, wall editing, MobileObject collision and scoring, and the high score table in the
 * settings. Loaded and Saved round-trip a map through real files, so most checks compare saved
 * text with an expected string. The class sits in the "Game" xUnit collection, so it does not run
 * in parallel with other classes in that collection; the last test writes shared global settings.
 */
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Xunit;

namespace WOWReborn.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: maps and walls, hits and points, the high score table.
    /// </summary>
    [Collection("Game")]
    public class RuleTests
    {
        // Cell (1, 0) has a wall on its right edge, x = 152; cell (3, 2) one on its lower edge,
        // y = 192.
        const string Map = "02000000000" + "00000000000" + "00010000000" + "00000000000" + "00000000000" + "00000000000";

        /// <summary>
        /// Asserts here that Load accepts the file, so a rejected map fails at the helper rather
        /// than at a later check.
        /// </summary>
        static Level Loaded(string map)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, map);
            Level level = new Level();
            Assert.True(level.Load(file, false));
            return level;
        }

        /// <summary>
        /// Saves to a fresh temp file and returns its text, so tests can compare a map as a string.
        /// </summary>
        static string Saved(Level level)
        {
            string file = Path.GetTempFileName();
            Assert.True(level.Save(file));
            return File.ReadAllText(file);
        }

        [Fact]
        public void Level_SaveWritesBackTheLoadedMap_AFailedLoadKeepsTheLastName()
        {
            Level level = Loaded(Map);
            string name = level.Filename;
            Assert.Equal(Map, Saved(level));

            // Four characters are far fewer than Map's 66, so this load must fail and Filename
            // must keep the earlier name.
            string shorter = Path.GetTempFileName();
            File.WriteAllText(shorter, "0123");
            Assert.False(level.Load(shorter, false));
            Assert.Equal(name, level.Filename);
        }

        [Fact]
        public void Level_CanEnter_StopsAtWallsClosedDoorsAndTheMazeEdge()
        {
            Level level = Loaded(Map);
            // Cells are 48 pixels and start at (56, 48), so cell (1, 0) spans x 104 to 152; x =
            // 106 would cross its right wall.
            Assert.True(level.CanEnter(104, 48));
            Assert.False(level.CanEnter(106, 48));
            // Cell (3, 2) spans y 144 to 192, so y = 146 would cross its lower wall.
            Assert.True(level.CanEnter(200, 144));
            Assert.False(level.CanEnter(200, 146));
            // The maze runs from y = 48 to 48 + 6 * 48 = 336; each position here sits one pixel
            // past that top or bottom.
            Assert.False(level.CanEnter(56, 47));
            Assert.False(level.CanEnter(56, 289));

            // The door row leads out on both sides, only once the doors are open.
            Assert.False(level.CanEnter(50, 144));
            Assert.False(level.CanEnter(540, 144));
            level.OpenDoors(true, false);
            Assert.True(level.CanEnter(50, 144));
            Assert.True(level.CanEnter(540, 144));
            // Only the door row opens, so a position six pixels below it still hits the left edge.
            Assert.False(level.CanEnter(50, 150));
        }

        [Fact]
        public void Level_SwitchFieldAtPos_CyclesTheClickedCellsWalls_IgnoresClicksOutside()
        {
            Level level = Loaded(new string('0', 66));
            for (int click = 1; click <= 4; click++)
            {
                // Hits the last cell, (10, 5): one pixel into column 10 and the last pixel of row
                // 5; the final map character then cycles 1, 2, 3, 0.
                level.SwitchFieldAtPos(56 + 10 * 48 + 1, 48 + 5 * 48 + 47);
                Assert.Equal(new string('0', 65) + click % 4, Saved(level));
            }
            // Each click lands at or past the maze's left, bottom or top edge, so the map must
            // stay all zeros.
            level.SwitchFieldAtPos(0, 100);
            level.SwitchFieldAtPos(100, 336);
            level.SwitchFieldAtPos(56 - 30, 100);
            level.SwitchFieldAtPos(100, 48 - 30);
            Assert.Equal(new string('0', 66), Saved(level));
        }

        [Fact]
        public void MobileObject_Collision_NeedsMoreThanTouchingEdges()
        {
            MobileObject a = new MobileObject(MobileObjectType.BURWOR);
            MobileObject b = new MobileObject(MobileObjectType.GARWOR);
            a.X = 100;
            a.Y = 100;
            b.X = 140;
            b.Y = 140;
            // An offset of 40 on each axis still collides, while 41 on either axis does not.
            Assert.True(MobileObject.Collision(a, b));
            b.X = 141;
            Assert.False(MobileObject.Collision(a, b));
            b.X = 140;
            b.Y = 59;
            Assert.False(MobileObject.Collision(a, b));
        }

        [Fact]
        public void MobileObject_Score_DoublesInADoubleScoreDungeon()
        {
            MobileObject worluk = new MobileObject(MobileObjectType.WORLUK);
            Assert.Equal(1000, MobileObject.Score(worluk, false));
            Assert.Equal(2000, MobileObject.Score(worluk, true));
            // A bullet scores nothing, even when the score is doubled.
            Assert.Equal(0, MobileObject.Score(new MobileObject(MobileObjectType.BULLET), true));
        }

        [Fact]
        public void Highscore_AddHighscore_KeepsTheTopFiveOfTheLivesColumnInTheSettings()
        {
            // The table holds fifteen strings, five rows of three; with Lives at 5, scores are
            // expected at index row * 3 + 1.
            SettingsGlobal.Get.Lives = 5;
            Properties.Settings.Default.Score = new StringCollection();
            Properties.Settings.Default.Score.AddRange(Enumerable.Repeat("0", 15).ToArray());
            foreach (int score in new[] { 300, 100, 700, 200, 600, 500 })
            {
                Highscore.AddHighscore(score);
            }

            // Reload drops unsaved changes, so the checks pass only if AddHighscore saved the
            // settings.
            Properties.Settings.Default.Reload();
            StringCollection high = Properties.Settings.Default.Score;
            // Of the six scores, only the lowest, 100, falls out, and the rest are sorted in
            // descending order.
            Assert.Equal(new[] { "700", "600", "500", "300", "200" }, Enumerable.Range(0, 5).Select(row => high[row * 3 + 1]));
            Assert.Equal(10, high.Cast<string>().Count(score => score == "0"));
        }
    }
}
