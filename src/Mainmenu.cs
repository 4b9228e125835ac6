/*
 * The main menu draws a background, five text items and a pointer beside the selected item. Its
 * key handler moves the selection within 0..4. On Return it sets State, which MainClass reads
 * after the next Tick to switch screens. E sets EDITOR directly. The handler is subscribed in the
 * constructor and must be removed in Cleanup.
 */
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace WOWReborn 
{
	class MainMenu : ProgramState 
	{
		#region Variable Declarations
		private Surface background;
		private Surface pointer;
		/// <summary>
		/// Index of the highlighted item, from 0 (Game) to 4 (Quit). Tick also uses it to place the
		/// pointer.
		/// </summary>
		private int selection = 0;
		private SpriteCollection textCollection = new SpriteCollection();
		private SdlDotNet.Graphics.Font font;
		#endregion

		public MainMenu() 
		{
			State = STATE.MAINMENU;

			background = new Surface("images/back.png");
			pointer = new Surface("images/pointer.png");
			pointer.TransparentColor = Color.Magenta;
			pointer.Transparent = true;

			font = new SdlDotNet.Graphics.Font("images/BENIGHTE.TTF", 24);
			// Items sit 40 pixels apart from y 260. Tick places the pointer with the same 260 +
			// selection*40, so changing one layout requires changing the other.
			int x = 290, y = 260;
			textCollection.Add(new TextSprite("Game", font, Color.White, new Point(x, y)));
			textCollection.Add(new TextSprite("Highscore", font, Color.White, new Point(x, y + 40)));
			textCollection.Add(new TextSprite("Options", font, Color.White, new Point(x, y + 80)));
			textCollection.Add(new TextSprite("About", font, Color.White, new Point(x, y + 120)));
			textCollection.Add(new TextSprite("Quit", font, Color.White, new Point(x, y + 160)));

			Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);
		}

		void KeyDown(object sender, KeyboardEventArgs e)
		{
			if (e.Key == Key.Escape || e.Key == Key.Q)
			{
				// Escape or Q only moves the pointer to Quit; Return is still needed to leave.
				selection = 4;
			}
			// The level editor has no item; E opens it.
			if (e.Key == Key.E)
			{
				State = STATE.EDITOR;
			}
			if (e.Key == Key.UpArrow)
			{
				selection--;
			}
			if (e.Key == Key.DownArrow)
			{
				selection++;
			}
			// Selection is clamped, not wrapped: Up on Game stays at 0, and Down on Quit stays at
			// 4.
			if (selection < 0)
			{
				selection = 0;
			}
			if (selection > 4)
			{
				selection = 4;
			}

			if (e.Key == Key.Return)
			{
				if (selection == 0)
				{
					State = STATE.GAMEINFOSCORE;
				}
				if (selection == 1)
				{
					State = STATE.HIGHSCORE;
				}
				if (selection == 2)
				{
					State = STATE.SETTINGS;
				}
				if (selection == 3)
				{
					State = STATE.ABOUT;
				}
				if (selection == 4)
				{
					State = STATE.QUIT;
				}
			}
		}

		public override void Tick(object sender, TickEventArgs e) 
		{
			Video.Screen.Blit(background);
			Video.Screen.Blit(textCollection);

			// For example, selection 2 (Options) draws the pointer at (265, 340), 25 pixels left
			// of its text at (290, 340).
			Video.Screen.Blit(pointer, new Point(265, 260 + (selection*40)));
		}

		public override void Cleanup() 
		{
			// A new delegate removes the old one because C# delegate equality compares target and
			// method. Without this, the discarded menu keeps changing State on key presses.
			Events.KeyboardDown -= new EventHandler<KeyboardEventArgs>(KeyDown);
		}
	}
}
