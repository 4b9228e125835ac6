/*
 * ProgramState is the abstract base for every screen. MainClass calls Tick once per frame and
 * reads State to spot a requested switch. It then calls Cleanup and Dispose before dropping the
 * screen.
 */
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using System;

namespace WOWReborn 
{
	abstract partial class ProgramState : IDisposable
	{
		#region Variable Declarations
		private STATE state;
		#endregion

		public abstract void Tick(object sender, TickEventArgs e);
		public abstract void Cleanup();
		#region Properties
		public STATE State
		{
			get { return state; }
			set { state = value; }
		}
		#endregion
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
