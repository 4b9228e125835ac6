/*
 * Main creates MainClass. It opens a 640x480 window, hooks SDL tick, quit and key-down events at
 * 50 frames per second, and runs the event loop. Each tick draws through the current ProgramState,
 * then compares its State with the remembered one; on a change the old screen is cleaned up and
 * disposed, and the matching new screen is built with its own key-repeat setting. A screenshot
 * request is saved only after the screen update, so the file holds the finished frame.
 */
using SdlDotNet.Audio;
using SdlDotNet.Graphics;
using SdlDotNet.Core;
using SdlDotNet.Input;
using System;
using System.Drawing;
using STATE = WOWReborn.ProgramState.STATE;

namespace WOWReborn 
{
	static class Program
	{
		#region Variable Declarations
		[STAThread]
		static void Main()
		{
			new MainClass();
		}
	    #endregion
	}

	public class MainClass 
	{
		#region Variable Declarations
		private ProgramState programState;
		/// <summary>
		/// Mirrors programState.State. It starts at MAINMENU, so the first SwitchGameState builds
		/// the main menu.
		/// </summary>
		private STATE gameState = STATE.MAINMENU;
		private Surface screen;
		private bool makeScreenshot = false;
		#endregion

		public MainClass() 
		{
			screen = Video.SetVideoMode(640, 480);
			Video.WindowCaption = "WoWReborn";
			Video.WindowIcon();
			screen.Fill(new Rectangle(new Point(0, 0), screen.Size), Color.Black);

			Events.Fps = 50;
			Events.Tick += new EventHandler<TickEventArgs>(Tick);
			Events.Quit += new EventHandler<QuitEventArgs>(Quit);

			Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);

			Keyboard.EnableKeyRepeat(50, 10);
			// Tick calls programState without a null check, so the first screen must exist before
			// Events.Run starts delivering ticks.
			SwitchGameState();

			Events.Run();
		}

		void KeyDown(object sender, KeyboardEventArgs e)
		{
			if (e.Key == Key.Print)
			{
				makeScreenshot = true;
			}
		}

		void Tick(object sender, TickEventArgs e) 
		{
			programState.Tick(sender, e);

			// A screen asks for a switch by setting its own State. The change is picked up after
			// that screen has drawn, and the new screen first draws on the next tick.
			if (programState.State != gameState) 
			{
				gameState = programState.State;
				SwitchGameState();
			}

			screen.Update();

			if (makeScreenshot)
			{
				makeScreenshot = false;
				// ToFileTime counts 100-nanosecond intervals, so successive screenshots get
				// different names.
				screen.Bitmap.Save("screenshot_" + DateTime.Now.ToFileTime() + ".png", System.Drawing.Imaging.ImageFormat.Png);
			}
		}

		void SwitchGameState() 
		{
			if (programState != null)
			{
				// Cleanup lets the old screen unsubscribe its handlers before the next one
				// subscribes. Otherwise both screens would react to the same keys.
				programState.Cleanup();
				programState.Dispose();
				programState = null;
			}
			switch (gameState) 
			{
				// QUIT builds no new screen, so programState stays null here.
				case STATE.QUIT:
					Events.QuitApplication();
					break;
				case STATE.MAINMENU:
					Keyboard.KeyRepeat = false;
					programState = new MainMenu();
					break;
				case STATE.GAMEINFOSCORE:
					Keyboard.KeyRepeat = false;
					programState = new GameInfoScore();
					break;
				case STATE.GAME:
					// Game and Editor keep key repeat on (50, 10) for held movement keys.
					// Menu-style screens turn it off, so one press moves a selection only once.
					Keyboard.KeyRepeat = true;
					Keyboard.EnableKeyRepeat(50, 10);
					programState = new Game();
					break;
				case STATE.EDITOR:
					Keyboard.KeyRepeat = true;
					Keyboard.EnableKeyRepeat(50, 10);
					programState = new Editor();
					break;
				case STATE.HIGHSCORE:
					Keyboard.KeyRepeat = false;
					programState = new Highscore();
					break;
				case STATE.SETTINGS:
					Keyboard.KeyRepeat = false;
					programState = new Settings();
					break;
				case STATE.ABOUT:
					Keyboard.KeyRepeat = false;
					programState = new About();
					break;
			}
		}

		void Quit(object sender, QuitEventArgs e)
		{
			Events.QuitApplication();
		}
	}
}
