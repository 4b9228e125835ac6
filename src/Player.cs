/*
 * Player one is a WORRIOR1 steered with the arrow keys and fired with RightControl or Keypad0. Key
 * states are read from and cleared in Game. It starts in a home cell below the grid, facing left.
 * Move replaces the monster logic: one pixel per held key per call, a key that hits a wall is
 * released, fire enters the grid from home or shoots, and the walk animation runs only while a
 * direction key is held. It finishes with the base Move.
 */
using SdlDotNet.Audio;
using SdlDotNet.Input;
using System.IO;

namespace WOWReborn 
{
	class Player : MobileObject
	{
		#region Variable Declarations
		private Game game;
		private Sound fireSound;
		private Channel fireSoundChannel;
		#endregion

		public Player(Game game) : base(MobileObjectType.WORRIOR1)
		{
			this.game = game;

			fireSound = new Sound(Path.Combine("sound", "fire.wav"));
			MoveHome();
		}

		public void MoveHome()
		{
			// Y 336 is one row below the lowest grid row (288) that random placement uses.
			X = 536;
			Y = 336;
			Direction = MobileObjectDir.BACKWARD;
			MobSurface.Animate = false;

			// Marking the old shot dead lets the next base Move drop it.
			if (this.Bullet != null)
			{
				this.Bullet.Death = true;
			}
			// Clearing the fire keys stops a press held before the reset from at once entering the
			// grid or firing.
			game.SetKeyUnpressed(Key.RightControl);
			game.SetKeyUnpressed(Key.Keypad0);

			base.Move();
		}

		public void Move()
		{
			int step = 3;
			
			// A fire press while at home jumps the player up 48 pixels onto grid row 288.
			if (Y == 336)
			{
				if (game.GetKeyState(Key.RightControl) || game.GetKeyState(Key.Keypad0))
				{ // respawn
					Y = 288;
				}
			}

			// Keys are checked in the order up, down, left, right. With two held, both moves
			// apply, and the later key sets Direction.
			if (game.GetKeyState(Key.UpArrow))
			{
				Direction = MobileObjectDir.UP;
				if (game.GameLevel.CanEnter(X, Y - 1, step))
				{
					Y -= 1;
				}
				else
				{
					// A blocked key is marked released, so the player stops until the key is
					// reported down again.
					game.SetKeyUnpressed(Key.UpArrow);
				}
			} 
			if (game.GetKeyState(Key.DownArrow))
			{
				Direction = MobileObjectDir.DOWN;
				if (game.GameLevel.CanEnter(X, Y + 1, step))
				{
					Y += 1;
				}
				else
				{
					game.SetKeyUnpressed(Key.DownArrow);
				}
			}
			if (game.GetKeyState(Key.LeftArrow))
			{
				Direction = MobileObjectDir.BACKWARD;
				if (game.GameLevel.CanEnter(X - 1, Y, step))
				{
					X -= 1;
				}
				else
				{
					game.SetKeyUnpressed(Key.LeftArrow);
				}
			}
			if (game.GetKeyState(Key.RightArrow))
			{
				Direction = MobileObjectDir.FORWARD;
				if (game.GameLevel.CanEnter(X + 1, Y, step))
				{
					X += 1;
				}
				else
				{
					game.SetKeyUnpressed(Key.RightArrow);
				}
			}
			if (game.GetKeyState(Key.RightControl) || game.GetKeyState(Key.Keypad0))
			{
				if (SettingsGlobal.Get.PlaySound && this.Bullet == null)
				{
					// The sound plays only when a shot will actually spawn and the previous fire
					// sound has finished.
					if (fireSoundChannel == null || !fireSoundChannel.IsPlaying())
					{
						fireSoundChannel = fireSound.Play();
					}
				}
				SpawnBullet(Speed+1);
			}
			if (this.Bullet != null)
			{
				this.Bullet.Intelligence(game.GameLevel);
			}
			if (MobSurface.Animate == false)
			{
				if (game.GetKeyState(Key.RightArrow) || game.GetKeyState(Key.LeftArrow) || game.GetKeyState(Key.DownArrow) || game.GetKeyState(Key.UpArrow))
				{
					MobSurface.Animate = true;
				}
			}
			if (MobSurface.Animate == true)
			{
				if (!game.GetKeyState(Key.RightArrow) && !game.GetKeyState(Key.LeftArrow) && !game.GetKeyState(Key.DownArrow) && !game.GetKeyState(Key.UpArrow))
				{
					MobSurface.Animate = false;
				}
			}

			base.Move();
		}
	}
}
