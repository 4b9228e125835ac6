/*
 * This is the shared base for monsters, players and bullets. The constructor picks a sprite sheet
 * by type, builds four walk animations from 48x48 frames, and fills a 12x12 radar square with a
 * colour from the sprite. It then places the object on a random grid cell with a random direction.
 * Intelligence runs one monster step: timed speed-up, invisibility toggling for GARWOR and
 * THORWOR, random shooting, grid-aligned movement and direction changes, and advancing its bullet.
 * Every path ends in Move, which drops a dead bullet, wraps X and matches the animation to
 * Direction. An object holds at most one bullet at a time.
 */
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using System;
using System.Drawing;
using System.IO;

namespace WOWReborn 
{
	partial class MobileObject : IDisposable
	{
		#region Variable Declarations
		private AnimatedSprite mobSprite = new AnimatedSprite();
		private Surface radarSurface;
		private MobileObjectDir direction;
		private MobileObjectType type = MobileObjectType.BURWOR;
		/// <summary>
		/// Pixels per step. It starts at 1, and Intelligence raises it by one at a time up to 4.
		/// </summary>
		private int speed = 1;
		private bool visible = true;
		private bool death = false;
		/// <summary>
		/// Start of the current speed-up interval; it is reset whenever speed increases.
		/// </summary>
		private DateTime timer = DateTime.Now;
		
		/// <summary>
		/// The single live shot. SpawnBullet does nothing while it is set, and KillBullet clears it
		/// once its Death flag is set.
		/// </summary>
		private Bullet bullet;
		#endregion

		#region Properties
		public int X 
		{
			get { return mobSprite.X; }
			set { mobSprite.X = value; }
		}
		public int Y 
		{
			get { return mobSprite.Y; }
			set { mobSprite.Y = value; }
		}
		public int Speed 
		{
			get { return speed; }
			set { speed = value;}
		}
		public bool Visible 
		{
			get { return visible; }
			set { visible = value; }
		}
		public bool Death 
		{
			get { return death; }
			set { death = value; }
		}
		public AnimatedSprite MobSurface 
		{
			get { return mobSprite; }
		}
		public Surface RadarSurface
		{
			get { return radarSurface; }
		}
		public MobileObjectDir Direction 
		{
			get { return direction; }
			set { direction = value; }
		}
		public MobileObjectType Type 
		{
			get { return type; }
		}
		public MobileObjectType NewType 
		{
			get { return type; }
		}
		public Bullet Bullet 
		{
			get { return bullet; }
		}
		#endregion

		public MobileObject(MobileObjectType type)
		{
			this.type = type;

			string pathToSprites = "";
			switch (type)
			{
				case MobileObjectType.BURWOR:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "001.png");
					break;
				case MobileObjectType.GARWOR:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "002.png");
					break;
				case MobileObjectType.THORWOR:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "003.png");
					break;
				case MobileObjectType.WORRIOR1:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "player1.png");
					break;
				case MobileObjectType.WORRIOR2:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "player2.png");
					break;
				case MobileObjectType.WORLUK:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "004.png");
					break;
				case MobileObjectType.WIZARD:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "005.png");
					break;
				case MobileObjectType.BULLET:
					pathToSprites = Path.Combine(SettingsGlobal.Get.ImagePath, "bullet.png");
					break;
			}

			Surface surface = new Surface(pathToSprites);
			SurfaceCollection walkUpSC = new SurfaceCollection();
			// Each walk collection takes 48x48 frames from a different index (0 to 3) of the same
			// sheet. They are named up, right, down and left below.
			walkUpSC.Add(surface, new Size(48, 48), 0);
			SurfaceCollection walkRightSC = new SurfaceCollection();
			walkRightSC.Add(surface, new Size(48, 48), 1);
			SurfaceCollection walkDownSC = new SurfaceCollection();
			walkDownSC.Add(surface, new Size(48, 48), 2);
			SurfaceCollection walkLeftSC = new SurfaceCollection();
			walkLeftSC.Add(surface, new Size(48, 48), 3);
			// The frames are copies, so the sheet itself is freed here.
			surface.Dispose();

			AnimationCollection walkUpAC = new AnimationCollection();
			walkUpAC.Add(walkUpSC, 200.0);
			mobSprite.Animations.Add("WalkUp", walkUpAC);
			AnimationCollection walkRightAC = new AnimationCollection();
			walkRightAC.Add(walkRightSC, 200.0);
			mobSprite.Animations.Add("WalkRight", walkRightAC);
			AnimationCollection walkDownAC = new AnimationCollection();
			walkDownAC.Add(walkDownSC, 200.0);
			mobSprite.Animations.Add("WalkDown", walkDownAC);
			AnimationCollection walkLeftAC = new AnimationCollection();
			walkLeftAC.Add(walkLeftSC, 200.0);
			mobSprite.Animations.Add("WalkLeft", walkLeftAC);

			mobSprite.TransparentColor = Color.Magenta;
			mobSprite.Transparent = true;
			mobSprite.CurrentAnimation = "WalkRight";
			mobSprite.Animate = true;

			// The grid has 48-pixel cells with origin (56, 48). Next(11) gives 0..10, so X is
			// 56..536; Next(6) gives 0..5, so Y is 48..288. For example, 3 gives X = 3*48 + 56 =
			// 200.
			mobSprite.X = GlobalRandom.Get.Next(11) * 48 + 56;
			mobSprite.Y = GlobalRandom.Get.Next(6) * 48 + 48;
			direction = (MobileObjectDir)GlobalRandom.Get.Next(4);

			radarSurface = new Surface(12, 12);
			// The radar colour is the centre pixel (24, 24) of the first right-facing frame.
			radarSurface.Fill(walkRightSC[0].GetPixel(new Point(24, 24)));

			timer = DateTime.Now;
		}
		public void SpawnBullet(int speed)
		{
			// A new shot starts 8 pixels ahead of the owner. For example, facing UP at (200, 144)
			// it starts at (200, 136).
			if (bullet == null)
			{
				switch (direction)
				{
					case MobileObjectDir.FORWARD:
						bullet = new Bullet(X + 8, Y, direction);
						break;
					case MobileObjectDir.BACKWARD:
						bullet = new Bullet(X - 8, Y, direction);
						break;
					case MobileObjectDir.UP:
						bullet = new Bullet(X, Y - 8, direction);
						break;
					case MobileObjectDir.DOWN:
						bullet = new Bullet(X, Y + 8, direction);
						break;
				}
				bullet.Speed = speed;
			}
		}
		private void KillBullet()
		{
			if (bullet != null)
			{
				// The bullet's private death field is readable here because Bullet derives from
				// MobileObject.
				if (bullet.death)
				{
					bullet = null;
				}
			}
		}
		public void Intelligence(Level level)
		{
			bool turn = false;
			bool hidden = false;

			if (speed < 4)
			{
				// TimeSpan.Seconds is only the seconds component, so it matches 7 for the whole
				// second from 7.0 to 7.99 after timer. The first call in that window raises speed
				// and restarts timer, taking speed 1 to 4 in three such intervals.
				if ((DateTime.Now-timer).Seconds == 7)
				{
					timer = DateTime.Now;
					speed++;
				}
			}

			if (type == MobileObjectType.GARWOR || type == MobileObjectType.THORWOR)
			{
				// Each visible step has a 1/400 chance to vanish. hidden stops the reappear check
				// below from undoing that in the same call. An invisible one reappears with a
				// 1/300 chance per step.
				if (GlobalRandom.Get.Next(400) == 0 && visible)
				{
					visible = false;
					hidden = true;
				}
			}
			if (!hidden && (type == MobileObjectType.GARWOR || type == MobileObjectType.THORWOR))
			{
				if (GlobalRandom.Get.Next(300) == 0 && !visible)
				{
					visible = true;
				}
			}

			// At top speed these monsters are forced visible.
			if (speed == 4)
			{
				visible = true;
			}

			// Only visible objects shoot, with a 1/300 chance per step. The bullet moves one pixel
			// per step faster than its owner.
			if (visible && GlobalRandom.Get.Next(300) == 0)
			{
				SpawnBullet(speed + 1);
			}
			
			switch (direction)
			{
				case MobileObjectDir.FORWARD:
					if (level.CanEnter(mobSprite.X + speed, mobSprite.Y))
					{
						mobSprite.X += speed;
					}
					else
					{
						// A blocked move leaves the position unchanged; turn then forces a new
						// direction below.
						turn = true;
					}
					break;
				case MobileObjectDir.BACKWARD:
					if (level.CanEnter(mobSprite.X - speed, mobSprite.Y))
					{
						mobSprite.X -= speed;
					}
					else
					{
						turn = true;
					}
					break;
				case MobileObjectDir.UP:
					if (level.CanEnter(mobSprite.X, mobSprite.Y - speed))
					{
						mobSprite.Y -= speed;
					}
					else
					{
						turn = true;
					}
					break;
				case MobileObjectDir.DOWN:
					if (level.CanEnter(mobSprite.X, mobSprite.Y + speed))
					{
						mobSprite.Y += speed;
					}
					else
					{
						turn = true;
					}
					break;
			}

			// A new random direction is picked when blocked, or with a 1/4 chance when exactly on
			// a cell corner. The position is then snapped down to that cell; for example, X 210
			// gives ((210-56)/48)*48 + 56 = 3*48 + 56 = 200.
			if ((((mobSprite.X - 56) % 48 == 0) && ((mobSprite.Y - 48) % 48 == 0)  && (GlobalRandom.Get.Next(4) == 0)) || turn)
			{
				direction = (MobileObjectDir)GlobalRandom.Get.Next(4);
				mobSprite.X = ((mobSprite.X - 56)/48)*48 + 56;
				mobSprite.Y = ((mobSprite.Y - 48)/48)*48 + 48;
			}
			
			// Moving vertically keeps X on a column. Moving horizontally snaps Y with (Y/48)*48,
			// which matches the row grid because the row origin 48 is a multiple of 48; for
			// example, Y 150 becomes 144.
			if (direction == MobileObjectDir.UP || direction == MobileObjectDir.DOWN)
			{
				if (!turn)
				{
					mobSprite.X = ((mobSprite.X - 56)/48)*48 + 56;
				}
			}
			if (direction == MobileObjectDir.FORWARD || direction == MobileObjectDir.BACKWARD)
			{
				if (!turn)
				{
					mobSprite.Y = (mobSprite.Y/48)*48;
				}
			}

			if (bullet != null)
			{
				// The bullet steps before Move, so a bullet that hit a wall this step is dropped
				// by KillBullet in the same call.
				bullet.Intelligence(level);
			}

			// WORLUK dies at the side edges instead of wrapping. This must run before Move, which
			// would wrap X back inside.
			if (mobSprite.X < 10 && type == MobileObjectType.WORLUK)
			{
				death = true;
			}
			if (mobSprite.X > 582 && type == MobileObjectType.WORLUK)
			{
				death = true;
			}

			Move();
		}

		public void Move()
		{
			KillBullet();

			// X below 10 reappears at 582, and X above 582 reappears at 10.
			if (mobSprite.X < 10)
			{
				mobSprite.X = 582;
			}
			if (mobSprite.X > 582)
			{
				mobSprite.X = 10;
			}

			switch (direction)
			{
				case MobileObjectDir.FORWARD:
					// The animation is reassigned only when the direction has changed.
					if (mobSprite.CurrentAnimation != "WalkRight")
					{
						mobSprite.CurrentAnimation = "WalkRight";
					}
					break;
				case MobileObjectDir.BACKWARD:
					if (mobSprite.CurrentAnimation != "WalkLeft")
					{
						mobSprite.CurrentAnimation = "WalkLeft";
					}
					break;
				case MobileObjectDir.UP:
					if (mobSprite.CurrentAnimation != "WalkUp")
					{
						mobSprite.CurrentAnimation = "WalkUp";
					}
					break;
				case MobileObjectDir.DOWN:
					if (mobSprite.CurrentAnimation != "WalkDown")
					{
						mobSprite.CurrentAnimation = "WalkDown";
					}
					break;
			}
		}

		public static bool Collision(MobileObject ob1, MobileObject ob2) 
		{
			// Each sprite uses a 40x40 box inset 4 pixels inside its 48x48 frame, and two boxes
			// collide unless they are separated on an axis. With ob1.X 100, ob2.X 140 gives 144 <
			// 144, false, so touching boxes collide. ob2.X 141 gives 144 < 145, true, so they
			// miss.
			if ((ob1.X + 44) < ob2.X + 4 || (ob1.X + 4) > ob2.X + 44) 
			{
				return false;
			}
			if ((ob1.Y + 44) < ob2.Y + 4 || (ob1.Y + 4) > ob2.Y + 44) 
			{
				return false;
			}
			return true;
		}
		
		public static int Score(MobileObject mob, bool doubleScore)
		{
			int score = 0;
			// Types not listed, such as BULLET, score 0. doubleScore doubles the result, so a
			// GARWOR is then worth 400.
			switch (mob.Type)
			{
				case MobileObjectType.BURWOR:
					score = 100;
					break;
				case MobileObjectType.GARWOR:
					score = 200;
					break;
				case MobileObjectType.THORWOR:
					score = 500;
					break;
				case MobileObjectType.WORRIOR1:
				case MobileObjectType.WORRIOR2:
				case MobileObjectType.WORLUK:
					score = 1000;
					break;
				case MobileObjectType.WIZARD:
					score = 2500;
					break;
			}
			if (doubleScore)
			{
				score *= 2;
			}
			return score;
		}

		~MobileObject()
		{
			Dispose();
		}

		/// <summary>
		/// Dispose releases the sprite, the radar surface and any bullet, then suppresses
		/// finalization so the finalizer does not repeat this.
		/// </summary>
		public void Dispose()
		{
			if (mobSprite != null)
			{
				mobSprite.Dispose();
			}
			if (radarSurface != null)
			{
				radarSurface.Dispose();
			}
			if (bullet != null)
			{
				bullet.Dispose();
			}
			GC.SuppressFinalize(this);
		}
	}
}
