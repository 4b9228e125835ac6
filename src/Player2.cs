/*
 * Player two mirrors player one. It is a WORRIOR2 steered with W, A, S, D and fired with
 * LeftControl or Space. Its home cell at (56, 336) is bottom left, facing right. Each Move steps
 * one pixel per held key, releases any key that runs into a wall, and enters the grid or shoots on
 * fire. It animates only while moving, then calls the base Move for wrapping, bullet removal and
 * animation choice.
 */
using SdlDotNet.Audio;
using SdlDotNet.Input;
using System.IO;

namespace WOWReborn 
{
	class Player2 : MobileObject
	{
		#region Variable Declarations
		private Game game;
		private Sound fireSound;
		private Channel fireSoundChannel;
		#endregion

		public Player2(Game game) : base(MobileObjectType.WORRIOR2)
		{
			this.game = game;

			fireSound = new Sound(Path.Combine("sound", "fire.wav"));
			MoveHome();
		}

		public void MoveHome()
		{
			// The home cell sits below the grid, at the opposite corner from player one.
			X = 56;
			Y = 336;
			Direction = MobileObjectDir.FORWARD;
			MobSurface.Animate = false;
			
			if (this.Bullet != null)
			{
				this.Bullet.Death = true;
			}
			// Clearing this player's fire keys keeps a held press from re-entering the grid right
			// after a reset.
			game.SetKeyUnpressed(Key.LeftControl);
			game.SetKeyUnpressed(Key.Space);

			base.Move();
		}

		public void Move()
		{
			int step = 3;

			// From home, fire moves the player up to row 288, the first row inside the grid.
			if (Y == 336)
			{
				if (game.GetKeyState(Key.LeftControl) || game.GetKeyState(Key.Space))
				{ // respawn
					Y = 288;
				}
			}

			if (game.GetKeyState(Key.W))
			{
				Direction = MobileObjectDir.UP;
				// step 3 is passed to CanEnter as the width to test. A failed check releases W, so
				// holding it no longer pushes into the wall.
				if (game.GameLevel.CanEnter(X, Y - 1, step))
				{
					Y -= 1;
				}
				else
				{
					game.SetKeyUnpressed(Key.W);
				}
			} 
			if (game.GetKeyState(Key.S))
			{
				Direction = MobileObjectDir.DOWN;
				if (game.GameLevel.CanEnter(X, Y + 1, step))
				{
					Y += 1;
				}
				else
				{
					game.SetKeyUnpressed(Key.S);
				}
			}
			if (game.GetKeyState(Key.A))
			{
				Direction = MobileObjectDir.BACKWARD;
				if (game.GameLevel.CanEnter(X - 1, Y, step))
				{
					X -= 1;
				}
				else
				{
					game.SetKeyUnpressed(Key.A);
				}
			}
			if (game.GetKeyState(Key.D))
			{
				Direction = MobileObjectDir.FORWARD;
				if (game.GameLevel.CanEnter(X + 1, Y, step))
				{
					X += 1;
				}
				else
				{
					game.SetKeyUnpressed(Key.D);
				}
			}
			if (game.GetKeyState(Key.LeftControl) || game.GetKeyState(Key.Space))
			{
				// A shot only spawns when no bullet exists, so the sound is tied to that same
				// condition.
				if (SettingsGlobal.Get.PlaySound && this.Bullet == null)
				{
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
			// The walk animation follows the four movement keys and freezes on the current frame
			// when none is held.
			if (MobSurface.Animate == false)
			{
				if (game.GetKeyState(Key.D) || game.GetKeyState(Key.A) || game.GetKeyState(Key.S) || game.GetKeyState(Key.W))
				{
					MobSurface.Animate = true;
				}
			}
			if (MobSurface.Animate == true)
			{
				if (!game.GetKeyState(Key.D) && !game.GetKeyState(Key.A) && !game.GetKeyState(Key.S) && !game.GetKeyState(Key.W))
				{
					MobSurface.Animate = false;
				}
			}
		
			base.Move();
		}
	}
}
