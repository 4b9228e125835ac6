using System;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using WOWReborn.Properties;

namespace WOWReborn
{
	enum MobileObjectDir {
		FORWARD = 0,
		UP = 1,
		DOWN = 2,
		BACKWARD = 3,
	};

	enum MobileObjectType {
		BURWOR = 0, 
		GARWOR = 1,
		THORWOR = 2,
		WORRIOR2 = 3,
		WORRIOR1 = 4,
		WORLUK = 5,
		WIZARD = 6,
		BULLET = 7
	};

	partial class MobileObject : Sprite
	{		
		private MobileObjectType type;

		/// <summary>
		/// Worluk is worth 2500 only when worlukDead is true, otherwise 0. Both Worrior variants
		/// are worth 10. Any type not listed, such as BULLET, scores 0.
		/// </summary>
		public static int Score(MobileObject mob, bool worlukDead)
		{
			switch (mob.Type) {
				case MobileObjectType.BURWOR:
					return 100;
				case MobileObjectType.GARWOR:
					return 200;
				case MobileObjectType.THORWOR:
					return 500;
				case MobileObjectType.WORRIOR1:
				case MobileObjectType.WORRIOR2:
					return 10;
				case MobileObjectType.WORLUK:
					return worlukDead ? 2500 : 0;
				case MobileObjectType.WIZARD:
					return 2500;
				default:
					return 0;
			}
		}

		public int CheckDir {
			get {
				// Directions 1 and 2 (UP and DOWN in MobileObjectDir) map to FORWARD, and every
				// other value maps to BACKWARD.
				if (Direction == 1 || Direction == 2)
					return (int)MobileObjectDir.FORWARD;
				else
					return (int)MobileObjectDir.BACKWARD;
			}	
		}
		
		public MobileObjectType Type {
			get { return type; }
		}
		
		public MobileObject(MobileObjectType type)
		{
			this.type = type;	
		}
		
		public MobileObject Clone() 
		{
			MobileObject obj = new MobileObject(type);
			obj.animFrames = this.animFrames;
			obj.animDirs = this.animDirs;
			obj.animDelay = this.animDelay;
			obj.animDelayCounter = this.animDelayCounter;
			obj.animFrame = this.animFrame;
			obj.animFrameIdle = this.animFrameIdle;
			
			obj.Direction = this.Direction;
			obj.X = this.X;
			obj.Y = this.Y;
			obj.Width = this.Width;
			obj.Height = this.Height;
			obj.OffsetX = this.OffsetX;
			obj.OffsetY = this.OffsetY;
			obj.Alive = this.Alive;
			// The clone gets its own Surface built from image rather than sharing this object's
			// MobSurface.
			obj.MobSurface = new Surface(image);
			return obj;
		}
	}
}
