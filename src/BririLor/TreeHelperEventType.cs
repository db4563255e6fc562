using System;

namespace BririLor
{
/// <summary>
///		Type of event for a TreeHelper event
/// </summary>
public enum TreeHelperEventType
{
	/// <summary>
	///		New subfolder has been created
	/// </summary>
	NewFolder        = 0,
	/// <summary>
	///		End of the last subfolder
	/// </summary>
	EndFolder        = 1,
	/// <summary>
	///		New file has been copied (copy move) or moved (move only)
	/// </summary>
	NewFile          = 2,
	/// <summary>
	///		General progression of an action
	/// </summary>
	Progression      = 3,
	/// <summary>
	///		Progression of the current file
	/// </summary>
	FileProgression  = 4,
	/// <summary>
	///		File already exists
	/// </summary>
	FileExists		= 5, 
	/// <summary>
	///		Folder already exists
	/// </summary>
	FolderExists	= 6,
	/// <summary>
	///		CRC calculation for the current file
	/// </summary>
	CRCFile			= 7,
	/// <summary>
	///		End to a folder delete
	/// </summary>
	OnFolderDelete	= 8,
	/// <summary>
	///		End of a file delete
	/// </summary>
	OnFileDelete	= 9
}
}
