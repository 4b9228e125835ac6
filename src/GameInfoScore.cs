using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using Font = SdlDotNet.Graphics.Font;

namespace WOWReborn
{
	/// <summary>
	/// Game Info Display.
	/// Displays What Shows is worth
	/// </summary>
	class GameInfoScore : ProgramState
	{
		private Surface scoreSurface;

		/// <summary>
		/// Constructor
		/// </summary>
		public GameInfoScore()
		{
			this.State = STATE.GAMEINFOSCORE;
			// The screen shows a prebuilt info.png from the current theme folder, so changing the
			// theme later does not change an instance that already exists.
			scoreSurface = new Surface(Path.Combine(SettingsGlobal.Get.ImagePath, "info.png"));
			Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~GameInfoScore()
		{
			scoreSurface.Dispose();
			this.Dispose();
		}

		private void KeyDown(object sender, KeyboardEventArgs e)
		{
			if (e.Key == Key.Escape) {
				this.State = STATE.MAINMENU;
				return;
			}
			if (e.Key == Key.Return) {
				this.State = STATE.GAME;
				return;
			}
		}

		/// <summary>
		/// Drawing Loop for the Game Info Screen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void Tick(object sender, TickEventArgs e)
		{
			Video.Screen.Blit(scoreSurface);
		}

		/// <summary>
		/// Shows a overview of the monsters and its score
		/// </summary>
		private void Render() 
		{
			Font font = new Font("images/Commodore64.ttf", 20);
			Color[] colors = {SettingsGlobal.Get.ColorBorder, SettingsGlobal.Get.ColorBorder2, SettingsGlobal.Get.ColorDoor};
			
			string[] s = { "       BURWOR",
				"        GAWOR",
				"      THORWOR",
				"      WORRIOR",
				"      WORRIOR",
				"       WORLUK",
				"WIZARD OF WOR"};
			
			MobileObject[] mobs = new MobileObject[7];
			SpriteCollection sc = new SpriteCollection();

			// Each monster row is 60 pixels tall, and its text sits 20 pixels below the sprite's
			// top. Before the last row (the wizard) an extra 60 is added, so the wizard lands at 4
			// + 5*60 + 120 = 424.
			int posY = 4;
			for (int i = 0 ; i < mobs.Length ; i++) {
				// This depends on MobileObjectType values 0..6 being the six monsters in the same
				// order as the labels in s. Index 7, BULLET, is never used.
				mobs[i] = new MobileObject((MobileObjectType)i);
				mobs[i].X = 296;
				mobs[i].Y = posY;
				
				// Text colours cycle through the three theme colours: border, border2, door,
				// border, and so on.
				sc.Add(new TextSprite(s[i], font, colors[i % 3], false, new Point(38, posY + 20)));
				// doubleScore is false, so each row shows its plain points; the Worluk row adds
				// the double-score note.
				string v = MobileObject.Score(mobs[i], false) + "  POINTS";
				if (mobs[i].Type == MobileObjectType.WORLUK)
					v += "\n\nDOUBLE SCORE";
				sc.Add(new TextSprite(v, font, colors[i % 3], false, new Point(392, posY + 20)));
				if (i == mobs.Length - 2)
					posY += 60;
				posY += 60;
			}
			
			int w = 640, h = 480;
			
			// render to System.Drawing.Bitmap.
			Bitmap image = new Bitmap(w, h);
			Graphics g = Graphics.FromImage(image);
			g.SmoothingMode = SmoothingMode.None;
			g.FillRectangle(System.Drawing.Brushes.Black, 0, 0, w, h);
			scoreSurface = new Surface(image);

			for (int i = 0; i < mobs.Length; i++) {
				scoreSurface.Blit(mobs[i].MobSurface);
			}
			scoreSurface.Blit(sc);

			image.Dispose();
		}

		/// <summary>
		/// Stops listening for events
		/// </summary>
		public override void Cleanup()
		{
			Events.KeyboardDown -= new EventHandler<KeyboardEventArgs>(KeyDown);
		}
	}
}
