/*
 * Keeps app-wide settings in one instance reached through Get. Each setter stores its field and
 * saves the value to Properties.Settings.Default at once. Setting Theme also points ImagePath at
 * images/<theme> and reloads three colors from that folder's color.cfg.
 */
using System;
using System.Drawing;
using System.IO;
using WOWReborn.Properties;

namespace WOWReborn
{
	class SettingsGlobal
	{
		static SettingsGlobal instance = new SettingsGlobal();
		
		private Color colorBorder;
		private Color colorBorder2;
		private Color colorDoor;
		private string theme;
		private string imagePath;
		private int lives;
		private int player;
		private bool playSound, playMusic;

		public static SettingsGlobal Get {
			get { return instance; }
		}
		
		public string Theme {
			get { return theme; }
			set { 
				theme = value; 
				Properties.Settings.Default.Theme = value;
				Properties.Settings.Default.Save();
				imagePath = Path.Combine("images", value);
				LoadColorConfig();
			}
		}
		
		public string ImagePath {
			get { return imagePath; }
		}
		
		public int Lives { 
			get { return lives; }
			set { 
				lives = value; 
				Properties.Settings.Default.Lives = value;
				Properties.Settings.Default.Save();
			}
		}
		
		public int Player {
			get { return player; }
			set { 
				player = value;
				Properties.Settings.Default.Player = value;
				Properties.Settings.Default.Save();
			}
		}
		
		public bool PlayMusic {
			get { return playMusic; }
			set { 
				playMusic = value;
				Properties.Settings.Default.PlayMusic = value;
				Properties.Settings.Default.Save();
			}
		}
		
		public bool PlaySound {
			get { return playSound; }
			set { 
				playSound = value;
				Properties.Settings.Default.PlaySound = value;
				Properties.Settings.Default.Save();
			}
		}
		
		public Color ColorBorder {
			get { return colorBorder; }
		}
		
		public Color ColorBorder2 {
			get { return colorBorder2; }
		}
		
		public Color ColorDoor {
			get { return colorDoor; }
		}
		
		private SettingsGlobal()
		{
			// Loading through the setters saves each value straight back, and Theme's setter is
			// what fills ImagePath and the colors.
			Theme = Properties.Settings.Default.Theme;
			Lives = Properties.Settings.Default.Lives;
			Player = Properties.Settings.Default.Player;
			PlaySound = Properties.Settings.Default.PlaySound;
			PlayMusic = Properties.Settings.Default.PlayMusic;
		}

		/// <summary>
		/// Needs at least three lines, each written as "r,g,b". If the file is missing, too short
		/// or holds a bad number, the error goes to the console and the colors not yet parsed keep
		/// their earlier values.
		/// </summary>
		private void LoadColorConfig()
		{
			string[] lines;
			try {
				lines = File.ReadAllLines(ImagePath + "/color.cfg");
				colorBorder = ParseColor(lines[0]);	
				colorBorder2 = ParseColor(lines[1]);	
				colorDoor = ParseColor(lines[2]);	
			}
			catch (Exception ex) {
				Console.WriteLine(ex.Message);
				Console.WriteLine(ex.Source);
			}
		}
		
		/// <summary>
		/// For example, "156,156,255" gives an opaque Color(156,156,255). Parts beyond the third
		/// are ignored, and a number outside 0–255 throws, which LoadColorConfig catches.
		/// </summary>
		private Color ParseColor(string colorStr) {
			int r, g, b;
			string[] colors = colorStr.Split(',');

			r = Convert.ToInt32(colors[0]);
			g = Convert.ToInt32(colors[1]);
			b = Convert.ToInt32(colors[2]);
			
			return Color.FromArgb(r, g, b);
		}
	}
}
