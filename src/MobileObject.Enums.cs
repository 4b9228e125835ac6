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
				// Directions 1 and 2 (UP and DOWN in MobileObjectDir) map to FORWARD, and every
				// other value maps to BACKWARD.
				if ((int)Direction == 1 || (int)Direction == 2)
					return (int)MobileObjectDir.FORWARD;
				else
					return (int)MobileObjectDir.BACKWARD;
			}	
		}
	}
}
