using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using SdlDotNet.Audio;

namespace WOWReborn
{
	/// <summary>
	/// Title Screen right after the game was loaded.
	/// </summary>
	class MainMenu : Menu
	{
		enum MainMenuItems {
			GAME,
			HIGHCORE,
			EDITOR,
			SETTINGS,
			ABOUT,
			QUIT
		};
		
		/// <summary>
		/// EDITOR and SETTINGS are never added, so their cases below cannot be reached from this
		/// menu.
		/// </summary>
		public MainMenu(string logo) : base(logo)
		{
			AddMenuItem("   PLAY GAME", (int)MainMenuItems.GAME);
			AddMenuItem("   HIGHSCORE", (int)MainMenuItems.HIGHCORE);
			AddMenuItem("   ABOUT", (int)MainMenuItems.ABOUT);
			AddMenuItem("   EXIT", (int)MainMenuItems.QUIT);
		}
		
		/// <summary>
		/// The index is the MainMenuItems value passed to AddMenuItem, not the item's position in
		/// the list.
		/// </summary>
		protected override void OnAccpted(int index) 
		{
			switch (index) {
				case (int) MainMenuItems.GAME:
					State = STATE.GAMEINFOSCORE;
					break;
				case (int) MainMenuItems.HIGHCORE:
                    State = STATE.HIGHSCORE;
                    break;
				case (int) MainMenuItems.EDITOR:
					State = STATE.EDITOR;
					break;
				case (int) MainMenuItems.SETTINGS:
					State = STATE.SETTINGS;
					break;
				case (int) MainMenuItems.ABOUT:
					State = STATE.ABOUT;
					break;
				case (int) MainMenuItems.QUIT:
					State = STATE.QUIT;
					break;
			}
		}
	}
}
