/*
 * A projectile that moves Speed pixels per call in its fixed Direction, checking the level with a
 * width of 8. A blocked step sets Death instead of turning. The owning object then drops the
 * Bullet reference on its next Move, which lets it fire again.
 */
namespace WOWReborn 
{
	class Bullet : MobileObject
	{
		public Bullet(int x, int y, MobileObjectDir dir) : base(MobileObjectType.BULLET)
		{
			X = x;
			Y = y;
			Direction = dir;
		}

		public void Intelligence(Level level)
		{
			int width = 8;
			bool turn = false;

			switch (Direction)
			{
				case MobileObjectDir.FORWARD:
					if (level.CanEnter(X + Speed, Y, width))
					{
						X += Speed;
					}
					else
					{
						turn = true;
					}
					break;
				case MobileObjectDir.BACKWARD:
					if (level.CanEnter(X - Speed, Y, width))
					{
						X -= Speed;
					}
					else
					{
						turn = true;
					}
					break;
				case MobileObjectDir.UP:
					if (level.CanEnter(X, Y - Speed, width))
					{
						Y -= Speed;
					}
					else
					{
						turn = true;
					}
					break;
				case MobileObjectDir.DOWN:
					if (level.CanEnter(X, Y + Speed, width))
					{
						Y += Speed;
					}
					else
					{
						turn = true;
					}
					break;
			}
			// Bullets never turn. The owner's KillBullet reads Death and clears its reference, so
			// the bullet disappears without any separate removal step.
			if (turn)
			{
				Death = true;
			}

			Move();
		}
	}
}
