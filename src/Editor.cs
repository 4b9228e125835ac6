/*
 * Edits a level by mouse: each primary click toggles the field under the cursor and re-renders the
 * level surface, which Tick blits every frame. Ctrl+S saves to level/editor.txt, and Escape or Q
 * returns to the main menu.
 */
using System;
using WOWReborn.Properties;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;

namespace WOWReborn
{
    class Editor : ProgramState
    {
        Level lvl;
        public Editor()
        {
            State = ProgramState.STATE.EDITOR;
            Events.MouseButtonDown += new EventHandler<MouseButtonEventArgs>(MouseDown);
            Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);
            lvl = new Level();
            lvl.Render(true);
        }

        private void KeyDown(object sender, KeyboardEventArgs e)
        {
            if (e.Key == Key.Escape ||
                e.Key == Key.Q)
            {
                State = ProgramState.STATE.MAINMENU;
            }
            // Only the left Control key is tested, so right Control with S does not save.
            if (e.Key == Key.S && (e.Mod & ModifierKeys.LeftControl) != 0)
            {
                lvl.Save("level/editor.txt");
                Video.WindowCaption = "WOWReborn - Saved";
            }
        }

        private void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Button == MouseButton.PrimaryButton)
            {
                lvl.SwitchFieldAtPos(e.X, e.Y);
                // Tick only blits the stored surface, so without this re-render the toggled field
                // would not appear.
                lvl.Render(true);
            }
        }

        public override void Tick(object sender, TickEventArgs e)
        {
            Video.Screen.Blit(lvl.LevelSurface);
        }

        public override void Cleanup()
        {
            // Removing a newly created delegate works because delegates with the same target and
            // method compare equal.
            Events.KeyboardDown -= new EventHandler<KeyboardEventArgs>(KeyDown);
            Events.MouseButtonDown -= new EventHandler<MouseButtonEventArgs>(MouseDown);
        }
    }
}
