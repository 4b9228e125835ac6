/*
 * Lists the program's screens as STATE values and gives subclasses an empty Dispose(bool) to
 * override.
 */
using System;
using SdlDotNet.Core;

namespace WOWReborn
{
	abstract partial class ProgramState : IDisposable
	{        
	public enum STATE {
		QUIT,
		MAINMENU,
		GAMEINFOSCORE, 
		GAME,
        HIGHSCORE,
		EDITOR,
		SETTINGS,
		ABOUT
	};

        protected virtual void Dispose(bool disposing) { }
	}
}
