using System;

namespace BririLor
{
	/// <summary>
	///		Enum describing what to do in case of a problem or event
	/// </summary>
	public enum ResponseAction
	{
		/// <summary>
		///		No response
		/// </summary>
		None		 = 0,
		/// <summary>
		///		Ovewrite the destination file
		/// </summary>
		Overwrite	 = 1,
		/// <summary>
		///		Autorename the destination file
		/// </summary>
		AutoRename	 = 2,
		/// <summary>
		///		Skip the original file
		/// </summary>
		Skip		 = 3,
		/// <summary>
		///		Cancel the operation
		/// </summary>
		Cancel		 = 4
	}
}
