/*
 * Drives the page flow of the BririLor setup wizard form and gathers totals and settings for the
 * install. The state field selects the page. BackButtonClick moves state one step back, using
 * existingInstall, pageCountry and existType to pick the earlier page, and FormatPage then shows
 * and hides the form's controls to match. OptionsClick turns the existing-install radio buttons
 * into existType, and the select-all, select-none and browse handlers edit list and path controls
 * in place. DetermineWhatToInstall totals the bytes to write from a zip archive and folders under
 * restoreFiles.DirApplication, and LoadLicensesAndCompanies reads keyed strings from a licence
 * store into restoreFiles; both report failure by throwing.
 */
using System;
using System.IO;

namespace BririLor
{

    /// <summary>
    /// Install BririLor
    /// </summary>
    public partial class Setup1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Handles the Back button by setting state to the previous page and redrawing it with
        /// FormatPage. The first three branches return after their own FormatPage call, and every
        /// other state falls through to the last two branches. So the existType test is reached
        /// only when state is not SelectPath, CountrySelect or ExistingInstall: one of the final
        /// pages, or Welcome or License, whose Back button FormatPage disables.
        /// </summary>
        private void BackButtonClick(object sender, System.EventArgs e)
        {
            if (this.state == SetupState.SelectPath)
            {
                this.state = SetupState.Welcome;
                this.FormatPage();
                return;
            }
            else if (this.state == SetupState.CountrySelect)
            {
                // Going back from CountrySelect returns to ExistingInstall only when an existing
                // install was found and pageCountry equals 2; in every other case it returns to
                // SelectPath.
                if (this.existingInstall && this.pageCountry == 2)
                {
                    this.state = SetupState.ExistingInstall;
                }
                else
                {
                    this.state = SetupState.SelectPath;
                }
                this.FormatPage();
                return;
            }
            else if (this.state == SetupState.ExistingInstall)
            {
                this.state = SetupState.SelectPath;
                this.FormatPage();
                return;
            }
            else if (this.existType == ExistType.Remove)
            {
                // With Remove chosen, Back from a final page goes to the ExistingInstall options
                // page; with any other choice it goes to CountrySelect.
                this.state = SetupState.ExistingInstall;
            }
            else
            {
                this.state = SetupState.CountrySelect;
            }
            this.FormatPage();
        }

        /// <summary>
        /// Format the active page
        /// </summary>
        private void FormatPage()
        {
            // Each case sets btnBack and the visibility of the same group of controls, so most of
            // the page does not depend on which page was drawn before. The SelectPath case sets no
            // header text, and it shows chkDestop only in one condition. A state with no case here
            // leaves every control as it was, because the switch has no default.
            switch (this.state)
            {
                // This case leaves lblWelcome text unchanged and hides it and pnlWelcome; the
                // Welcome case shows it again.
                case SetupState.License:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_Text;
                        btnBack.Enabled = false;
                        pnlWelcome.Visible = false;
                        lblWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = false;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = false;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.Welcome:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_Text;
                        // The Back button is disabled on both Welcome and License, which makes
                        // them the pages with no way back.
                        btnBack.Enabled = false;
                        pnlWelcome.Visible = true;
                        lblWelcome.Visible = true;
                        lblWelcome.Text = welcomeText[0];
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = false;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = false;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.ExistingInstall:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_Text;
                        btnBack.Enabled = true;
                        lblWelcome.Text = welcomeText[1];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = true;
                        rbExistingCleanKeep.Visible = true;
                        rbUpdate.Visible = true;
                        rbRemove.Visible = true;
                        // A single radio button is checked only when existType matches one of the
                        // four values; otherwise all four are cleared. This is the reverse of
                        // OptionsClick, so returning to this page shows the earlier choice again.
                        rbExistingClean.Checked = (existType == ExistType.Clean);
                        rbExistingCleanKeep.Checked = (existType == ExistType.CleanKeep);
                        rbUpdate.Checked = (existType == ExistType.Update);
                        rbRemove.Checked = (existType == ExistType.Remove);
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = false;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = false;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.CountrySelect:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_Text;
                        btnBack.Enabled = true;
                        lblWelcome.Text = welcomeText[2];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = true;
                        btnSelectAll.Visible = true;
                        btnSelectNone.Visible = true;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = false;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = false;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                // The five final pages share one layout that shows the chosen path in lblPathInfo.
                // They differ only in the welcomeText entry (8, 4, 7, 5 and 6 in case order) and
                // in the header and path title texts, which FinalRemove replaces with its own.
                case SetupState.FinalClean:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_FinalText;
                        btnBack.Enabled = true;
                        // welcomeText must hold at least nine entries, since this case reads index
                        // 8.
                        lblWelcome.Text = welcomeText[8];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = true;
                        lblPathTitle.Text = Resources._Resources1.Setup1_txtDisk_Text;
                        // Shows m_sExePath rather than txtPath, so the path displayed is whatever
                        // m_sExePath held when this page was drawn.
                        lblPathInfo.Text = m_sExePath;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = true;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.FinalInstall:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_FinalText;
                        btnBack.Enabled = true;
                        lblWelcome.Text = welcomeText[4];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = true;
                        lblPathTitle.Text = Resources._Resources1.Setup1_txtDisk_Text;
                        lblPathInfo.Text = m_sExePath;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = true;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.FinalKeep:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_FinalText;
                        btnBack.Enabled = true;
                        lblWelcome.Text = welcomeText[7];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = true;
                        lblPathTitle.Text = Resources._Resources1.Setup1_txtDisk_Text;
                        lblPathInfo.Text = m_sExePath;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = true;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.FinalRemove:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_RemoveText;
                        btnBack.Enabled = true;
                        lblWelcome.Text = welcomeText[5];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = true;
                        lblPathTitle.Text = Resources._Resources1.Setup1_txtDisk_RemoveText;
                        lblPathInfo.Text = m_sExePath;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = true;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.FinalUpdate:
                    {
                        pbHeader.Text = Resources._Resources1.Setup1_pbHeader_FinalText;
                        btnBack.Enabled = true;
                        lblWelcome.Text = welcomeText[6];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        btnSelectNone.Visible = false;
                        chkDestop.Visible = false;
                        txtPath.Visible = false;
                        btnBrowse.Visible = false;
                        lblPathTitle.Visible = true;
                        lblPathTitle.Text = Resources._Resources1.Setup1_txtDisk_Text;
                        lblPathInfo.Text = m_sExePath;
                        lblDiskSpaceLabel.Visible = false;
                        lblPathInfo.Visible = true;
                        lblDiskSpace.Visible = false;
                        break;
                    }
                case SetupState.SelectPath:
                    {
                        // No pbHeader text is set in this case, so the header keeps the text of
                        // the page drawn before.
                        lblPathTitle.Text = Resources._Resources1.Setup1_btnNext_Text;
                        lblPathInfo.Text = Resources._Resources1.Setup1_lblWelcome_FolderLabelText;
                        // An empty path is filled first from registryPath and, if that is empty
                        // too, from the default in the resources. A path already set is kept as it
                        // is.
                        if (m_sExePath.Length == 0)
                        {
                            if (registryPath.Length > 0)
                            {
                                m_sExePath = registryPath;
                            }
                            else
                            {
                                m_sExePath = Resources._Resources1.Setup1_AddressPath_Text;
                            }
                        }
                        txtPath.Text = m_sExePath;
                        // Checked again because the resource default may itself be empty, in which
                        // case the fixed disk-space text is shown and no drive is queried.
                        if (m_sExePath.Length == 0)
                        {
                            lblDiskSpace.Text = Resources._Resources1.Setup1_lblDiskSpace_Text;
                        }
                        else
                        {
                            try
                            {
                                // The free space of the last queried root is cached in
                                // restoreDrive and restoreTotalFree. For example C:\Apps\BririLor
                                // gives the root C:\. If that equals restoreDrive, the cached
                                // figure is shown without touching the disk; otherwise DriveInfo
                                // is queried and the cache replaced. The string compare is
                                // case-sensitive, so c:\ and C:\ count as different and cause a
                                // fresh query.
                                string drive = Path.GetPathRoot(m_sExePath);
                                if (drive.Equals(restoreDrive))
                                {
                                    lblDiskSpace.Text = FormatSize(restoreTotalFree);
                                }
                                else
                                {
                                    // A relative path gives an empty root, and a drive that is not
                                    // ready cannot report free space; DriveInfo throws in such
                                    // cases and the catch below handles it.
                                    DriveInfo drv = new DriveInfo(drive);
                                    restoreTotalFree = drv.AvailableFreeSpace;
                                    restoreDrive = drive;
                                    // get disk total free space
                                    lblDiskSpace.Text = FormatSize(drv.AvailableFreeSpace);
                                }
                            }
                            catch
                            {
                                // Clearing the cached drive makes the next visit query again
                                // instead of reusing a figure for a drive that failed.
                                restoreDrive = string.Empty;
                                lblDiskSpace.Text = Resources._Resources1.Setup1_lblDiskSpace_ErrorText;
                            }
                        }
                        btnBack.Enabled = true;
                        lblWelcome.Text = welcomeText[3];
                        pnlWelcome.Visible = false;
                        rbExistingClean.Visible = false;
                        rbExistingCleanKeep.Visible = false;
                        rbUpdate.Visible = false;
                        rbRemove.Visible = false;
                        lbExtractFiles.Visible = false;
                        btnSelectAll.Visible = false;
                        // The desktop checkbox is shown only when progInstall is false. When it is
                        // true the box is left as the previous page set it, and every other case
                        // sets it hidden.
                        if (!progInstall)
                        {
                            chkDestop.Visible = true;
                        }
                        btnSelectNone.Visible = false;
                        txtPath.Visible = true;
                        btnBrowse.Visible = true;
                        lblPathTitle.Visible = true;
                        lblDiskSpaceLabel.Visible = true;
                        lblPathInfo.Visible = true;
                        lblDiskSpace.Visible = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Copies the checked radio button into existType. The tests run in order, so if more than
        /// one were checked the last (Remove) would win, and if none is checked existType keeps its
        /// earlier value. BackButtonClick reads the result to pick the page before a final page.
        /// </summary>
        private void OptionsClick(object sender, System.EventArgs e)
        {
            if (rbExistingClean.Checked)
            {
                existType = ExistType.Clean;
            }
            if (rbExistingCleanKeep.Checked)
            {
                existType = ExistType.CleanKeep;
            }
            if (rbUpdate.Checked)
            {
                existType = ExistType.Update;
            }
            if (rbRemove.Checked)
            {
                existType = ExistType.Remove;
            }
        }

        /// <summary>
        /// Reads a single value from the ini file named in the resources, passing an empty string
        /// as the first argument to IniFile. Returns that value after closing the file when Open
        /// succeeds, and string.Empty when Open returns false.
        /// </summary>
        private string SelectQuarkFile()
        {
            IniFile inp = new IniFile(string.Empty, Resources._Resources1.Setup1_QuarkIni_File);
            if (inp.Open(true))
            {
                string tmp_path = inp.ReadString(Resources._Resources1.Setup1_QuarkIni_Key);
                inp.Close();
                return tmp_path;
            }
            return string.Empty;
        }

        /// <summary>
        /// Ticks every entry in lbExtractFiles by index; on an empty list the loop does nothing.
        /// </summary>
        private void SelectAllClick(object sender, System.EventArgs e)
        {
            for (int itmT = 0; itmT < lbExtractFiles.Items.Count; itmT++)
            {
                this.lbExtractFiles.SetItemChecked(itmT, true);
            }
        }

        /// <summary>
        /// Same loop as SelectAllClick, clearing every tick instead.
        /// </summary>
        private void SelectNoneClick(object sender, System.EventArgs e)
        {
            for (int itmT = 0; itmT < lbExtractFiles.Items.Count; itmT++)
            {
                this.lbExtractFiles.SetItemChecked(itmT, false);
            }
        }

        private void OpenFolder(object sender, System.EventArgs e)
        {
            // Allows user to navigate through the folders in order to select
            // an installation folder.
            folderBrowse.SelectedPath = txtPath.Text;
            // A cancelled dialog leaves txtPath as it was. Only txtPath changes here; m_sExePath
            // and lblDiskSpace are not updated by this handler.
            if (folderBrowse.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtPath.Text = folderBrowse.SelectedPath;
            }
        }

        /// <summary>
        /// Determine the number of directory entries, bytes to extract and directories required
        /// </summary>
        private void DetermineWhatToInstall()
        {
            // Adds up the sizes to install in three passes with one DirHelper. The entries of the
            // main zip archive and the files of a program or client folder go into totalBytes, and
            // files matching an extension filter at a second location go into totalExtractBytes.
            // Any failure is raised as an Exception carrying a resource message or the DirHelper
            // error text.
            string path = Path.Combine(restoreFiles.DirApplication, Resources._Resources1.File_BririLorZip);

            // A missing archive is reported before the totals are reset below, so they keep their
            // earlier values in that case.
            if (!System.IO.File.Exists(path))
            {
                throw new Exception(Resources._Resources1.Err_ZipReadFail);
            }
            // Resetting both totals stops repeated calls from adding up, but an exception part way
            // through leaves partial totals behind.
            totalBytes = 0;
            totalExtractBytes = 0;
            DirHelper dh = new DirHelper();
            Xceed.FileSystem.DiskFile source = new Xceed.FileSystem.DiskFile(path);
            Xceed.Zip.ZipArchive archive = new Xceed.Zip.ZipArchive(source);
            // The first pass loads the zip's listing through the Xceed DiskFile and ZipArchive
            // objects, with Dir_Sep as the first argument.
            if (!dh.LoadDirectory(
                    Resources._Resources1.Dir_Sep,
                    archive,
                    source))
            {
                throw new Exception(dh.ErrorMessage);
            }
            DirHelper.DirectoryItem di = new DirHelper.DirectoryItem();
            bool hasMainExecutable = false;
            // The archive must be flat and must contain the entry named by VarDash_All, matched
            // without regard to case; a folder entry stops the scan at once. For example, entries
            // of 100 and 250 bytes, one of them the required entry, leave totalBytes at 350.
            for (int fileIndex = 0; fileIndex < dh.TotalEntries; ++fileIndex)
            {
                // GetDirectoryItem fills the same di on each pass by ref, so its fields are only
                // meaningful for the current index.
                dh.GetDirectoryItem(fileIndex, ref di);
                if (di.Folder)
                {
                    throw new Exception(Resources._Resources1.Err_ZipFileStruct);
                }
                else if (string.Compare(Resources._Resources1.VarDash_All, di.Name, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    hasMainExecutable = true;
                    totalBytes += di.Size;
                }
                else
                {
                    totalBytes += di.Size;
                }
            }
            // Tested only after the whole list is summed, so a missing required entry is reported
            // after all sizes were added.
            if (!hasMainExecutable)
            {
                throw new Exception(Resources._Resources1.Err_ZipMainExe);
            }
            // The second pass lists a folder on disk chosen by progInstall. PathName, OnlyFiles
            // and FileFilter are set before the argument-free LoadDirectory call of this pass.
            if (progInstall)
            {
                dh.PathName = Path.Combine(restoreFiles.DirApplication, Resources._Resources1.Zip_ProgDash);
            }
            else
            {
                dh.PathName = Path.Combine(restoreFiles.DirApplication, Resources._Resources1.Zip_ClientDash);
            }
            dh.OnlyFiles = true;
            dh.FileFilter = Resources._Resources1.Dash_All;
            if (!dh.LoadDirectory())
            {
                throw new Exception(dh.ErrorMessage);
            }
            // These sizes add to the archive total; continuing the example, folder files of 50
            // bytes bring totalBytes to 400.
            for (int fileIndex = 0; fileIndex < dh.TotalEntries; ++fileIndex)
            {
                dh.GetDirectoryItem(fileIndex, ref di);
                totalBytes += di.Size;
            }
            // OnlyFiles is still true from the previous pass, so only PathName and FileFilter
            // change. Sizes found here are counted separately in totalExtractBytes.
            dh.PathName = Path.Combine(restoreFiles.DirApplication, Resources._Resources1.QuarkZip_ZipFile);
            dh.FileFilter = Resources._Resources1.Zip_QD_Ext;
            if (!dh.LoadDirectory())
            {
                throw new Exception(dh.ErrorMessage);
            }
            for (int fileIndex = 0; fileIndex < dh.TotalEntries; ++fileIndex)
            {
                dh.GetDirectoryItem(fileIndex, ref di);
                totalExtractBytes += di.Size;
            }
        }

        /// <summary>
        /// Read in the values for companies and licenses - MUST be lightly encrypted
        /// </summary>
        private void LoadLicensesAndCompanies()
        {
            // Reads key and value pairs from the licence store into restoreFiles, after SetVec is
            // given restoreFiles.PNBK and restoreFiles.PNCK and before any read. On any failure
            // the store is closed and the exception rethrown. Fields set before the failure keep
            // their new values.
            string path = Path.Combine(restoreFiles.DirApplication, Resources._Resources1.Licenses);

            DataStore licFile = new DataStore(path, DataStore.StorageType.LicKeys);
            licFile.SetVec(restoreFiles.PNBK, restoreFiles.PNCK, false);
            try
            {
                if (!System.IO.File.Exists(path))
                {
                    throw new System.Exception(Resources._Resources1.Err_LicenseLoad);
                }
                if (!licFile.Open())
                {
                    // A false Open is turned into an exception so the catch below closes the store
                    // and rethrows like any other failure.
                    throw new Exception();
                }
                // The stored layout is an integer, then a pair of strings, then another integer,
                // and so on; reading stops at the first integer that is zero or negative. Each
                // pair is compared with every known key, so an unknown key is skipped and a
                // repeated key leaves the last value read.
                int count = licFile.ReadInteger();
                while (count > 0)
                {
                    string key = licFile.ReadEString();
                    string lic = licFile.ReadEString();
                    if (key.Equals(Resources._Resources1.XC_Zip_P))
                    {
                        restoreFiles.XCZip = lic;
                    }
                    if (key.Equals(Resources._Resources1.XC_File_P))
                    {
                        restoreFiles.XCFile = lic;
                    }
                    if (key.Equals(Resources._Resources1.XC_Comp_P))
                    {
                        restoreFiles.XCComp = lic;
                    }
                    if (key.Equals(Resources._Resources1.XC_FTP_P))
                    {
                        restoreFiles.XCFTP = lic;
                    }
                    if (key.Equals(Resources._Resources1.Ez_Url_DESKTOP))
                    {
                        restoreFiles.EzURL = lic;
                    }
                    if (key.Equals(Resources._Resources1.Ez_Email_P))
                    {
                        restoreFiles.EzEmail = lic;
                    }
                    if (key.Equals(Resources._Resources1.Ez_Subject_P))
                    {
                        restoreFiles.EzSubject = lic;
                    }
                    count = licFile.ReadInteger();
                }
                licFile.Close();
            }
            catch(Exception err)
            {
                // Close also runs here when the failure came before Open, such as a missing file.
                licFile.Close();
                throw err;
            }
        }
    }
}
