/*
 * Clears an installation out of the executable folder and validates an update package against the
 * sizes and CRCs its core data file lists, showing progress on the setup form. OnPrepareRemove
 * walks the top level of m_sExePath with a DirHelper and deletes folders and files through a
 * TreeHelper. That TreeHelper's callbacks land in TreeEvents, where m_eSetupState decides which
 * items survive. ValidatePackage extracts the package's entries into a temporary folder, reads the
 * core data file into m_pfPatchFile, and compares each listed blob with its extracted file. Both
 * paths call Application.DoEvents so the form keeps responding, react to m_bCancel, and report
 * failures by throwing Exception with text built from Constants.
 */
namespace BririLor
{
    using System;
    using System.Collections.Generic;

    using System.Windows.Forms;
    using System.IO;
    using System.Security;
    using System.Net.Sockets;
    using System.Runtime.InteropServices.ComTypes;

    using SPCtrls;

    using Xceed.Ftp;
    using Xceed.Zip;
    using Xceed.FileSystem;
    
    using WshShell = global::IWshRuntimeLibrary.IWshShell_Class;

    public partial class Setup1 : System.Windows.Forms.Form 
    {
        #region Private_Constants

        #endregion

        #region Private_Members
        //----------------------------------------------------------------------
        //
        //	Private_Members
        //
        //----------------------------------------------------------------------
        private System.Windows.Forms.Label  m_lblStatus;
        /// <summary>
        /// Disabled by ValidatePackage once validation starts.
        /// </summary>
        private System.Windows.Forms.Button m_btnCancel;

        /// <summary>
        /// Names of top-level folders under m_sExePath that OnPrepareRemove deletes; any other
        /// top-level folder is left alone.
        /// </summary>
        private List<String> m_lstMasterFiles;
        
        /// <summary>
        /// While true, OnClose cancels every attempt to close the form.
        /// </summary>
        private bool m_bExiting;

        /// <summary>
        /// Filled by ValidatePackage from the core data file; BlobNames, BlobSizes and BlobCRC are
        /// read at the same index, so they must have at least as many entries as BlobNames.
        /// </summary>
        private Structures.PatchFile m_pfPatchFile;
        
        /// <summary>
        /// Created by OnPrepareRemove and wired to TreeEvents, then reused for each TreeDelete in
        /// that method.
        /// </summary>
        private TreeHelper m_TH;

        /// <summary>
        /// Removal mode read by OnPrepareRemove and TreeEvents: FinalKeep preserves the database
        /// folder, the application folder and the setup executable, while FinalRemove only changes
        /// the status text.
        /// </summary>
        private SetupState m_eSetupState;

        /// <summary>
        /// ValidatePackage writes DirDB here and reads DirApplication, PNBK and PNCK.
        /// </summary>
        private AppSettings m_asSettings;

        /// <summary>
        /// Root folder for removal, for locating the database folder and for the temporary
        /// extraction folder.
        /// </summary>
        private String m_sExePath;

        /// <summary>
        /// Polled between steps of ValidatePackage and on each TreeHelper callback; once set,
        /// validation throws and tree deletes are told to cancel.
        /// </summary>
        private bool m_bCancel;

        /// <summary>
        /// Chooses which folder holds the database and must match the package's Trial flag.
        /// </summary>
        private bool m_bTrial;

        /// <summary>
        /// Receives the upper-case, extension-less names of database files found by
        /// ValidatePackage; items are only appended here.
        /// </summary>
        List<String> m_LstInvalid;
        #endregion

        #region Private_Methods
        //----------------------------------------------------------------------
        //
        //	Private_Methods
        //
        //----------------------------------------------------------------------
        private Constants.UpdateType StringToUpdateType(String Str)
        {
            // Upper-casing first makes the match case-insensitive, provided each name constant is
            // itself upper case; a null Str throws NullReferenceException here. Comparisons are
            // exact, so a name with a trailing space matches nothing and reaches the exception,
            // which carries the upper-cased text.
            Str = Str.ToUpperInvariant();

            // The first equal constant wins, so if two constants shared a value only the earlier
            // type could ever be returned.
            if (Str.Equals(Constants.AppFilesName))
                return Constants.UpdateType.AppFiles;
            else if (Str.Equals(Constants.AppName))
                return Constants.UpdateType.Application;
            else if (Str.Equals(Constants.DealersName))
                return Constants.UpdateType.Dealers;
            else if (Str.Equals(Constants.FlagsName))
                return Constants.UpdateType.Flags;
            else if (Str.Equals(Constants.HelpFilesName))
                return Constants.UpdateType.HelpFiles;
            else if (Str.Equals(Constants.MasterDataName))
                return Constants.UpdateType.MasterData;
            else if (Str.Equals(Constants.ProfilesName))
                return Constants.UpdateType.Profiles;
            else if (Str.Equals(Constants.SQLName))
                return Constants.UpdateType.SQL;
            else if (Str.Equals(Constants.WorkDataName))
                return Constants.UpdateType.WorkData;
            else if (Str.Equals(Constants.XceedName))
                return Constants.UpdateType.Xceed;
            else if (Str.Equals(Constants.GlyphsName))
                return Constants.UpdateType.Glyphs;
            else if (Str.Equals(Constants.Extra01Name))
                return Constants.UpdateType.Extra01;
            else if (Str.Equals(Constants.Extra02Name))
                return Constants.UpdateType.Extra02;
            else if (Str.Equals(Constants.Extra03Name))
                return Constants.UpdateType.Extra03;
            else if (Str.Equals(Constants.Extra04Name))
                return Constants.UpdateType.Extra04;
            else if (Str.Equals(Constants.Extra05Name))
                return Constants.UpdateType.Extra05;
            else if (Str.Equals(Constants.Extra06Name))
                return Constants.UpdateType.Extra06;
            else if (Str.Equals(Constants.Extra07Name))
                return Constants.UpdateType.Extra07;
            else if (Str.Equals(Constants.Extra08Name))
                return Constants.UpdateType.Extra08;
            else if (Str.Equals(Constants.Extra09Name))
                return Constants.UpdateType.Extra09;
            else if (Str.Equals(Constants.Extra10Name))
                return Constants.UpdateType.Extra10;
            else if (Str.Equals(Constants.Extra11Name))
                return Constants.UpdateType.Extra11;
            else if (Str.Equals(Constants.Extra12Name))
                return Constants.UpdateType.Extra12;
            else if (Str.Equals(Constants.Extra13Name))
                return Constants.UpdateType.Extra13;
            else if (Str.Equals(Constants.Extra14Name))
                return Constants.UpdateType.Extra14;
            else if (Str.Equals(Constants.Extra15Name))
                return Constants.UpdateType.Extra15;
            else if (Str.Equals(Constants.Extra16Name))
                return Constants.UpdateType.Extra16;
            else if (Str.Equals(Constants.Extra17Name))
                return Constants.UpdateType.Extra17;
            else if (Str.Equals(Constants.Extra18Name))
                return Constants.UpdateType.Extra18;
            else if (Str.Equals(Constants.Extra19Name))
                return Constants.UpdateType.Extra19;
            else if (Str.Equals(Constants.Extra20Name))
                return Constants.UpdateType.Extra20;
            else if (Str.Equals(Constants.Extra21Name))
                return Constants.UpdateType.Extra21;
            else if (Str.Equals(Constants.Extra22Name))
                return Constants.UpdateType.Extra22;
            else if (Str.Equals(Constants.Extra23Name))
                return Constants.UpdateType.Extra23;
            else if (Str.Equals(Constants.Extra24Name))
                return Constants.UpdateType.Extra24;
            else if (Str.Equals(Constants.Extra25Name))
                return Constants.UpdateType.Extra25;
            else if (Str.Equals(Constants.Extra26Name))
                return Constants.UpdateType.Extra26;
            else if (Str.Equals(Constants.Extra27Name))
                return Constants.UpdateType.Extra27;
            else if (Str.Equals(Constants.Extra28Name))
                return Constants.UpdateType.Extra28;
            else if (Str.Equals(Constants.Extra29Name))
                return Constants.UpdateType.Extra29;
            else if (Str.Equals(Constants.Extra30Name))
                return Constants.UpdateType.Extra30;
            else
                throw new Exception(Constants.ErrInvalidPkgType + Str);
        }

        /// <summary>
        /// Deletes the previous installation from m_sExePath: listed master folders, top-level
        /// files, keep-tagged folders and files with the MySQLPidExt extension in the app-files
        /// folder, the crypt-data folder, and then the app-files folder if it is empty. A failed
        /// delete throws, and whatever was removed before it stays removed.
        /// </summary>
        private void OnPrepareRemove()
        {

            DirHelper DH;

            // Only the top level of m_sExePath is listed here; contents of subfolders are handled
            // by TreeDelete.
            DH = new DirHelper(m_sExePath);
            if (!DH.LoadDirectory())
                throw new Exception(DH.ErrorMessage);

            // Returning here skips every later step, including the app-files and crypt-data
            // cleanup, and m_TH is not created.
            if (DH.TotalEntries == 0)
                return;

            m_lblStatus.Text = Constants.SetupMsgPrepareRemove;
            m_TH = new TreeHelper(0, false);
            m_TH.SetAttrFilter(true, true, true, true);
            // Routing callbacks to TreeEvents makes the cancel flag and the FinalKeep rules apply
            // to every TreeDelete below.
            m_TH.TreeHelperEvent += new TreeHelper.TreeHelperEventDelegate(TreeEvents);

            for (int index = 0; index < DH.TotalEntries; index++)
            {
                // A folder is removed only when its name is in m_lstMasterFiles; other top-level
                // folders are kept.
                if (DH.IsFolder(index)) 
                {
                    if (Common.ListIndexOf(m_lstMasterFiles, DH.GetName(index)) >= 0)
                    {
                        // Contents are cleared first because the folder itself can only be removed
                        // once it is empty; in FinalKeep TreeEvents stops the database and
                        // application folders from being deleted during this call.
                        if (!m_TH.TreeDelete(DH.GetFullName(index), new Structures.FilterList(), true))
                            throw new Exception(m_TH.ErrorMessage);

                        // The upper-cased name is compared, so this matches regardless of the
                        // folder name's case provided DBName and AppName are upper case.
                        if (DH.GetName(index).ToUpperInvariant().Equals(Constants.DBName) || DH.GetName(index).ToUpperInvariant().Equals(Constants.AppName))
                        {
                            // TreeEvents kept the database or application folder whole in
                            // FinalKeep, so it is left in place.
                            if (m_eSetupState == SetupState.FinalKeep)
                                continue; // Must be kept

                            if (!SafeRmDir(DH.GetFullName(index)))
                                throw new Exception(Constants.ErrRemovedFailed + DH.GetFullName(index));
                        }
                        else
                        {
                            if (!SafeRmDir(DH.GetFullName(index)))
                                throw new Exception(Constants.ErrRemovedFailed + DH.GetFullName(index));
                        }
                        
                       
                    }
                }
                else
                {
                    // All top-level files are deleted, except that FinalKeep spares the setup
                    // executable by name; outside FinalKeep both branches behave the same.
                    if (m_eSetupState == SetupState.FinalKeep)
                    {
                        if (DH.GetName(index).ToUpperInvariant().Equals(Constants.SetupExeName))
                            continue;

                        if (!SafeFileDelete(DH.GetFullName(index)))
                            throw new Exception(Constants.ErrRemovedFailedFile + DH.GetFullName(index));
                    }
                    else
                    {
                        if (!SafeFileDelete(DH.GetFullName(index)))
                            throw new Exception(Constants.ErrRemovedFailedFile + DH.GetFullName(index));
                    }
                }
            }

            // AppFiles
            DH.PathName = Path.Combine(m_sExePath, Constants.AppFilesName);
            // The same DirHelper is repointed at the app-files folder, so LoadDirectory must run
            // again before its entries are read.
            if(Directory.Exists(DH.PathName))
            {
                if (!DH.LoadDirectory())
                    throw new Exception(DH.ErrorMessage);

                for (int index = 0; index < DH.TotalEntries; index++)
                {
                    // Ordinal StartsWith makes the keep-tag prefix case-sensitive; matching
                    // folders are emptied with TreeDelete and then removed.
                    if (DH.IsFolder(index) && DH.GetName(index).StartsWith(Constants.AppFilesKeepTag, StringComparison.Ordinal))
                    {
                        if (!m_TH.TreeDelete(DH.GetFullName(index), new Structures.FilterList(), true))
                            throw new Exception(m_TH.ErrorMessage);

                        if (!SafeRmDir(DH.GetFullName(index)))
                            throw new Exception(Constants.ErrRemovedFailed + DH.GetFullName(index));
                    }

                    if (!DH.IsFolder(index))
                    {
                        // Only files whose upper-cased extension equals MySQLPidExt are deleted;
                        // other files in the app-files folder stay.
                        if (Path.GetExtension(DH.GetName(index)).ToUpperInvariant().Equals(Constants.MySQLPidExt))
                        {
                            if (!SafeFileDelete(DH.GetFullName(index)))
                                throw new Exception(Constants.ErrRemovedFailedFile + DH.GetFullName(index));
                        }
                    }
                }
            }

            // Crypt files
            DH.PathName = Path.Combine(m_sExePath, Constants.AppFilesName, Constants.CryptDataName);
            // The crypt-data folder is cleared and removed whole, whatever m_eSetupState is.
            if (Directory.Exists(DH.PathName))
            {
                if (!m_TH.TreeDelete(DH.PathName, new Structures.FilterList(), true))
                    throw new Exception(m_TH.ErrorMessage);

                if (!SafeRmDir(DH.PathName))
                    throw new Exception(Constants.ErrRemovedFailed + DH.PathName);
            }

            // Empty AppFiles
            DH.PathName = Path.Combine(m_sExePath, Constants.AppFilesName);
            // Reloaded so that TotalEntries reflects the deletions above; the app-files folder is
            // removed only when nothing is left in it.
            if (Directory.Exists(DH.PathName))
            {
                if (!DH.LoadDirectory())
                    throw new Exception(DH.ErrorMessage);
                if (DH.TotalEntries == 0)
                    if (!SafeRmDir(DH.PathName))
                        throw new Exception(Constants.ErrRemovedFailed + DH.PathName);

            }

             DH.PathName = Path.Combine(m_sExePath, Constants.AppFilesName);
             if (Directory.Exists(DH.PathName))
             {
                 if (!DH.LoadDirectory())
                     throw new Exception(DH.ErrorMessage);
                 if (DH.TotalEntries == 0)
                     if (!SafeRmDir(DH.PathName))
                         throw new Exception(Constants.ErrRemovedFailed + DH.PathName);

             }

        }

        /// <summary>
        /// The package must exist, hold the core data file and at least one other file with no
        /// folders under the app-files path, and every blob the core file lists must be present
        /// with the recorded size and CRC. On success the extracted files stay in the temporary
        /// folder; on any exception, including a cancel, that folder is cleared and removed and the
        /// exception is rethrown.
        /// </summary>
        public void ValidatePackage()
        {
            String    Target;

            // The catch block clears and removes this folder whichever step failed, including
            // steps before it is created.
            Target = Path.Combine(m_sExePath, Constants.TempDirName);
            try
            {
                // Get DB name
                if (m_bTrial) {
                    #region PRO_ONLY
                    // A trial install keeps its database in the application folder, a full install
                    // in the database folder.
                    m_asSettings.DirDB = Path.Combine(m_sExePath, Constants.AppName);
                    #endregion
                } else
                    m_asSettings.DirDB = Path.Combine(m_sExePath, Constants.DBName);

                // Ensure DB present
                DirHelper DHDB = new DirHelper(m_asSettings.DirDB);
                // If the database folder is missing, no names are collected and validation
                // continues.
                if (Directory.Exists(m_asSettings.DirDB))
                {
                    DHDB.OnlyFiles = true;
                    DHDB.FileFilter = Constants.DBMask;
                    if (!DHDB.LoadDirectory())
                        throw new Exception(DHDB.ErrorMessage);

                    // For example, matching files named a.x and B.y would add A and B.
                    for (int index = 0; index < DHDB.TotalFiles; index++)
                        m_LstInvalid.Add(DHDB.GetNameNoExt(index).ToUpperInvariant());
                }
                // The file-only filter is reset because the same DirHelper is reused below to list
                // archive entries, which must include folders so that they can be rejected.
                DHDB.OnlyFiles = false;
                DHDB.FileFilter = String.Empty;

                // The loops below still read m_bCancel; DoEvents lets the disabled button repaint.
                m_btnCancel.Enabled = false;
                Application.DoEvents();


                //
                // Check data files integrity
                //

                String PackagePath = Path.Combine(m_asSettings.DirApplication, Constants.MasterDataName);
                // The package is looked for in the application folder from settings, not under
                // m_sExePath.
                if (!File.Exists(PackagePath))
                {
                    throw new Exception(
                        Constants.ErrPackageNotFound
                        + Path.GetFileName(PackagePath)
                        + Constants.ErrPackageNotFoundEx
                        );
                }

                // Prep tmp directory
                if (!Common.CreateDirectory(Target))
                    throw new Exception(Constants.ErrCreateDir + Target);

                //
                // Zip Open
                //
                Xceed.FileSystem.DiskFile fDisk = new Xceed.FileSystem.DiskFile(PackagePath);
                ZipArchive zDatabase = new ZipArchive(fDisk);

                // Get file list in archive
                if (!DHDB.LoadDirectory(
                    Constants.AppFilesName + Constants.PathDelimiterString,
                    zDatabase,
                    fDisk
                    ))
                    throw new Exception(DHDB.ErrorMessage);

                // One DirectoryItem is reused and filled by ref on each pass.
                DirHelper.DirectoryItem Item = new DirHelper.DirectoryItem();
                bool bFoundCore = false;
                int IgnoreCount = 0;

                // Every entry is extracted into Target; the core data file only sets bFoundCore,
                // and each other entry is counted in IgnoreCount.
                for (int index = 0; index < DHDB.TotalEntries; index++)
                {

                    if (m_bCancel)
                        throw new Exception(Constants.SetupCancelQuery);
                    
                    DHDB.GetDirectoryItem(index, ref Item);

                    m_lblStatus.Text = Constants.SetupMsgExtractingInfo + Item.Name + Constants.StatusMsgTrailer;
                    Application.DoEvents();

                    // A folder entry aborts validation, so the listed part of the package must be
                    // flat.
                    if (Item.Folder)
                            throw new Exception(Constants.ErrUnpackFolderInPack);

                    #region IS_PRO_ONLY
                    // The name is compared ignoring case, so the core file is found whatever its
                    // case in the archive.
                    if (String.Compare(Constants.CoreDatFile, Item.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bFoundCore = true;
                        ExtractFileFromPackage(Item.Name, Target, zDatabase, fDisk);
                    }
                    else
                    #endregion
                    {
                        ExtractFileFromPackage(Item.Name, Target, zDatabase, fDisk);
                        IgnoreCount++;
                    }
                }

                if (!bFoundCore)
                    throw new Exception(Constants.ErrCoreFileNotFound);

                // Example: a package holding only the core data file passes the check above but
                // fails here with IgnoreCount 0.
                if (IgnoreCount == 0)
                    throw new Exception(Constants.ErrPackageInvalid); 
                
                if (m_bCancel)
                    throw new Exception(Constants.SetupCancelQuery);
                //
                // Read From CoreDatFile and Check
                //

                m_lblStatus.Text = Constants.SetupMsgReadingCoreDat;
                Application.DoEvents();

                String SPatchPath = Path.Combine(Target, Constants.CoreDatFile);
                // ReadPatchFile fills m_pfPatchFile by ref using the PNBK and PNCK settings; a
                // false return stops validation.
                if (!Common.ReadPatchFile(ref m_pfPatchFile, SPatchPath, m_asSettings.PNBK, m_asSettings.PNCK))
                    throw new Exception(Constants.ErrCoreFileReadFailed);

                // Free packages are refused outright, then Trial must agree with m_bTrial both
                // ways: a trial package needs a trial install and a full package a full install.
                if (m_pfPatchFile.Free)
                    throw new Exception(Constants.ErrPackageDemo);


                if (m_pfPatchFile.Trial && m_bTrial == false)
                    throw new Exception(Constants.ErrPackageTrial);
                
                if (m_pfPatchFile.Trial == false && m_bTrial == true)
                    throw new Exception(Constants.ErrPackageNotTrial);

                if (m_bCancel)
                    throw new Exception(Constants.SetupCancelQuery);
                
                //
                // Check Blob file which contains all the files
                //

                m_lblStatus.Text = Constants.SetupMsgValidatingFileContent;
                Application.DoEvents();

                // Each blob name must be a file extracted into Target; the CRC is computed before
                // the size check, but size is compared first, so a file wrong in both reports the
                // size error.
                for (int index = 0; index < m_pfPatchFile.BlobNames.Count; index++)
                {
                    if (m_bCancel)
                        throw new Exception(Constants.SetupCancelQuery);

                    m_lblStatus.Text = Constants.SetupMsgValidatingFileContent + m_pfPatchFile.BlobNames[index] + Constants.StatusMsgTrailer;
                    Application.DoEvents();

                    String FPath = Path.Combine(Target, m_pfPatchFile.BlobNames[index]);

                    // Check file
                    if (!File.Exists(FPath))
                        throw new Exception(Constants.ErrFileNotFoundInPatch1 + m_pfPatchFile.BlobNames[index] + Constants.ErrFileNotFoundInPatch2);

                    uint FileCRC;

                    if (!DHDB.CalcCRC(FPath, out FileCRC))
                        throw new Exception(DHDB.ErrorMessage);

                    // The int size is compared with the recorded size at the same index.
                    int FileSize = Common.GetFileSize32(FPath);

                    if (FileSize != m_pfPatchFile.BlobSizes[index])
                        throw new Exception(Constants.ErrFileInvalidPatch1 + m_pfPatchFile.BlobNames[index] + Constants.ErrFileInvalidPatch2);

                    if (FileCRC != m_pfPatchFile.BlobCRC[index])
                        throw new Exception(Constants.ErrFileInvalidPatch1 + m_pfPatchFile.BlobNames[index] + Constants.ErrFileInvalidPatch3);
                }
            }
            catch (Exception SEx)
            {
                // Delete tmp files
                Common.ClearDir(Target, true);
                // Cancels reach this cleanup too, because they are thrown as exceptions inside the
                // try.
                Common.SafeRmDir(Target);
                throw SEx;
            }
        }

        /// <summary>
        /// Copies one archive entry, looked up by name in ZA, into ExtractPath; the true argument
        /// to CopyTo asks Xceed to replace a file of the same name already there. DoEvents first
        /// keeps the form responsive between extractions.
        /// </summary>
        private void ExtractFileFromPackage(String FileName, String ExtractPath, ZipArchive ZA, DiskFile DF)
        {
            Application.DoEvents();

            AbstractFile afFile = ZA.GetFile(FileName);
            DiskFolder dfDest = new DiskFolder(ExtractPath);
            afFile.CopyTo(dfDest, true);
        }

        /// <summary>
        /// Callback for each TreeHelper event during OnPrepareRemove; it can veto one delete by
        /// setting Delete to false or stop the whole walk with ResponseAction.Cancel. Cancel is
        /// checked before the event type, so once m_bCancel is set no other rule runs.
        /// </summary>
        protected void TreeEvents(TreeHelperEventArgs eventArgs)
        {
            Application.DoEvents();

            if (m_bCancel)
            {
                eventArgs.Action = ResponseAction.Cancel;
                return;
            }
            switch (eventArgs.EventType)
            {
                case TreeHelperEventType.OnFolderDelete:
                    // Paths are compared with Common.PathsEqual against m_sExePath joined with
                    // DBName or AppName, so only those exact folders are kept, not same-named
                    // folders deeper down.
                    if (m_eSetupState == SetupState.FinalKeep)
                    {
                        // In FinalKeep a delete of the database or application folder inside the
                        // executable folder is refused, and the database is kept.
                        if (Common.PathsEqual(Path.Combine(m_sExePath,Constants.DBName), eventArgs.FolderName) || Common.PathsEqual(Path.Combine(m_sExePath,Constants.AppName), eventArgs.FolderName))
                        {
                            eventArgs.Delete = false;
                            return;
                        }
                    }
                    else if (m_eSetupState == SetupState.FinalRemove)
                    {
                        // In FinalRemove nothing is vetoed; the status shows the last part of the
                        // folder path.
                        m_lblStatus.Text = Constants.SetupMsgRemovingFile + Path.GetFileName(eventArgs.FolderName) + Constants.StatusMsgTrailer;
                        return;
                    }
                    break;
                case TreeHelperEventType.OnFileDelete:
                    if (m_eSetupState == SetupState.FinalKeep)
                    {
                        // The match is on the full path ignoring case, so only the setup
                        // executable at the top of m_sExePath is kept.
                        if (String.Compare(Path.Combine(m_sExePath, Constants.SetupExeName), eventArgs.FileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            eventArgs.Delete = false;
                            return;
                        }
                    }
                    break;
                case TreeHelperEventType.NewFolder:
                    // NewFolder only updates the status text with the folder's name.
                    m_lblStatus.Text = Constants.SetupMsgPrepareRemove + eventArgs.Name;
                    return;
            }
        }
        #endregion

        #region Event_Handlers

        /// <summary>
        /// While m_bExiting is set, the close is cancelled and the form stays open; otherwise
        /// closing proceeds.
        /// </summary>
        private void OnClose(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if(m_bExiting)
                e.Cancel = true;
        }
        #endregion
    }
}
