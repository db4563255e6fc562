/*
 * Integer-backed enumerations naming response actions, tree helper event kinds, tree list columns
 * and tree list options; every member has an explicit value, so casts to and from int stay fixed.
 */
namespace EzStamp
{
    public enum ResponseAction : int
    {
        None = 0,
        Overwrite = 1,
        AutoRename = 2,
        Skip = 3,
        Cancel = 4
    }

    public enum TreeHelperEventType : int
    {
        NewFolder = 0,
        EndFolder = 1,
        NewFile = 2,
        Progression = 3,
        FileProgression = 4,
        FileExists = 5,
        FolderExists = 6,
        CRCFile = 7,
        OnFolderDelete = 8,
        OnFileDelete = 9
    }

    public enum TreeListColumn : int
    {
        Folder = 0,
        File = 1,                   
        Extension = 2,
        Attributes = 3,
        Size = 4,
        Created = 5,
        Accessed = 6,
        Modified = 7,
        CRC = 8,
    }

    /// <summary>
    /// Each value except None is a distinct power of two, so options combine with bitwise OR; for
    /// example, SubFolders | ShowTotals gives 9.
    /// </summary>
    public enum TreeListOptions : int
    {
        None = 0,
        SubFolders = 1,
        RelativePaths = 2,
        ShowPath = 4,
        ShowTotals = 8,
        ShowSubTotals = 16,
        UpperCase = 32,
        Indent = 64,
        NoFileExension = 128,
        NoFolderNames = 256,
    }
}
