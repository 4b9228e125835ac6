using System;
using SdlDotNet.Core;

namespace WOWReborn
{
	enum STATE {
		QUIT,
		MAINMENU,
		GAMEINFOSCORE, 
		GAME,
        HIGHSCORE,
		EDITOR,
		SETTINGS,
		ABOUT
	};

	abstract class ProgramState : IDisposable
	{        
		private STATE state;
		
		/// <summary>
		/// Setting State to a different value from the constructor's is how a screen asks to be
		/// switched away from.
		/// </summary>
		public STATE State {
			get { return state; }
			set { state = value; }
		}
		
		public abstract void Tick(object sender, TickEventArgs e);
		
        protected virtual void Dispose(bool disposing) { }
		
		public virtual void Cleanup()
		{
		}
		
		/// <summary>
		/// Always calls Dispose(false).
		/// </summary>
		public void Dispose()
		{
            Dispose(false);
        }
	}
}
