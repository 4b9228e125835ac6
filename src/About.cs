/*
 * Draws an about screen laid out as a BASIC listing. The constructor builds all the text sprites
 * once and subscribes to key presses. Tick repaints the frame and the text on every frame. KeyDown
 * sets State to MAINMENU on Escape or Return. Cleanup must run when leaving so the static event
 * stops calling KeyDown.
 */
using System;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using Font = SdlDotNet.Graphics.Font;

namespace WOWReborn
{
	/// <summary>
	/// Title Screen With Info about the Game.
	/// </summary>
	class About : ProgramState
	{
		private Font font;
		private SpriteCollection textCollection = new SpriteCollection();
		
		/// <summary>
		/// Constructor
		/// </summary>
		public About()
		{
			State = STATE.ABOUT;
			font = new Font("images/Commodore64.ttf", 18);
			string[] text = { "    **** PCPCPCPCPC64 BASIC V2 ****     ",
				" 64K RAM SYSTEM  38911 BASIC BYTES FREE ",
				"READY. ",
				"10 A$=\"Wizard of Wor - Reborn\"",
				"20 B$=\"Jordan Miller\"",
				"30 C$=\"www.jmiller.example\"",
				"40 PRINT A$",
				"50 PRINT \"AUTHOR     \"; B$;",
				"60 PRINT \"PROGRAMMER \"; B$;",
				"70 PRINT \"VISIT      \"; C$;",
				"RUN",
				"Wizard of Wor - Reborn",
				"AUTHOR     Jordan Miller",
				"PROGRAMMER Jordan Miller",
				"VISIT      www.jmiller.example"};

			int textHeight = 40, posY = 42;
			for (int i = 0; i < text.Length; i++) {
				textCollection.Add(new TextSprite(text[i], font, Color.FromArgb(156, 156, 255), false, new Point(38, posY)));
				if(i == 2) textHeight = 20;
				if(i == 9) textHeight = 40;
				if(i == 11) textHeight = 20;
				posY += textHeight;
			}
			
			Events.KeyboardDown +=  new EventHandler<KeyboardEventArgs> (KeyDown);
		}
		
		private void KeyDown(object sender, KeyboardEventArgs e)
		{
			//If user presses escape or return, go back to the main menu
			if (e.Key == Key.Escape || e.Key == Key.Return) {
				State = STATE.MAINMENU;
			}
		}
		
		public override void Tick(object sender, TickEventArgs e)
		{
			// Filling the whole screen first leaves a light border once the darker panel covers
			// the inside, and the text starts at the panel's left edge.
			Video.Screen.Fill(Color.FromArgb(156, 156, 255));
			Video.Screen.Fill(new Rectangle(38, 38, 564, 404), Color.FromArgb(57, 57, 222));
			Video.Screen.Blit(textCollection);
		}
		
		public override void Cleanup()
		{
			Events.KeyboardDown -=  new EventHandler<KeyboardEventArgs> (KeyDown);
		}
	}
}
