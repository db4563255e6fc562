namespace BririLor
{
/// <summary>
///		Column type for a DirCollection.ToList() method
/// </summary>
public enum TreeListColumn
{
	/// <summary>
	///		Display the folder name
	/// </summary>
	Folder		 = 0,
	/// <summary>
	///		Display the file name
	/// </summary>
	File		 = 1,
	/// <summary>
	///		Display the file extension
	/// </summary>
	Extension	 = 2,
	/// <summary>
	///		Display the folder/file attributes
	/// </summary>
	Attributes	 = 3,
	/// <summary>
	///		Display the folder/file size
	/// </summary>
	Size		 = 4,
	/// <summary>
	///		Display the folder/file creation date
	/// </summary>
	Created		 = 5,
	/// <summary>
	///		Display the folder/file last accessed date
	/// </summary>
	Accessed	 = 6,
	/// <summary>
	///		Display the folder/file last modified date
	/// </summary>
	Modified	 = 7,
	/// <summary>
	///		Display the file checksum (CRC)
	/// </summary>
	CRC			 = 8
}
}
