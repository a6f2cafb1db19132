using BobBuilder.Command;
using System;

namespace BobBuilder
{
	/// <summary>
	/// Class <b>CommandEventArgs</b>
	/// is a subclass of <b>EventArgs</b> used for event communication.
	/// </summary>
	class CommandEventArgs	: EventArgs
	{
		#region - - - Properties - - -

		// Command
		public ICommand Command { get; private set; }

		#endregion

		#region - - - Initialization - - -

		/// <summary>
		/// The command can only be set here; handlers read it but cannot replace it.
		/// </summary>
		public CommandEventArgs( ICommand command )
		{
			this.Command = command;
		}

		#endregion
	}
}
