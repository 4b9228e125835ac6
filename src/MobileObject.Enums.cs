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

	partial class MobileObject
	{		
		public int CheckDir {
			get {
				// UP and DOWN map to FORWARD, and every other direction maps to BACKWARD.
				if (Direction == MobileObjectDir.UP || Direction == MobileObjectDir.DOWN)
					return (int)MobileObjectDir.FORWARD;
				else
					return (int)MobileObjectDir.BACKWARD;
			}	
		}
	}
}
