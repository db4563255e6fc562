namespace BririLor
{
	/// <summary>
	///		Some options for a DirCollection.ToList() method
	/// </summary>
	public enum TreeListOptions
	{
		/// <summary>
		///		No options
		/// </summary>
		None = 0,
		/// <summary>
		///		Inc the subfolders
		/// </summary>
		SubFolders = 1,
		/// <summary>
		///		Show the relative paths only
		/// </summary>
		RelativePaths = 2,
		/// <summary>
		///		Show the paths
		/// </summary>
		ShowPath = 4,
		/// <summary>
		///		Show the totals
		/// </summary>
		ShowTotals = 8,
		/// <summary>
		///		Show the subtotals
		/// </summary>
		ShowSubTotals = 16,
		/// <summary>
		///		Use uppercase for output
		/// </summary>
		UpperCase = 32,
		/// <summary>
		///		Use indent for output
		/// </summary>
		Indent = 64,
		/// <summary>
		///		No file extension
		/// </summary>
		NoFileExension = 128,
		/// <summary>
		///		No folder names
		/// </summary>
		NoFolderNames = 256,
	}
}
