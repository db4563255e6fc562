/*
 * Applies a downloaded patch in several stages. It first checks that no other instance holds the
 * named mutex, then creates backup folders and moves the file at backupdir aside. It walks every
 * blob listed in structPatch and moves, deletes or unpacks its entries into m_sExePath, depending
 * on extension, update type and stored dates or versions. It then copies per-entry files named in
 * arrayDirsFound into backup places, removes the temporary folder, creates shortcuts and records
 * the install paths. The shared field installed gathers byte counts all along, and UpdateProgress
 * turns it into a percentage. On any exception the catch block closes open objects, moves the
 * backed-up file back and empties the temporary folder before rethrowing.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Structures;

namespace BririLor
{
    public partial class Setup1 : Form
    {
        /// <summary>
        /// Runs on the calling thread and keeps the form responsive through Application.DoEvents,
        /// so m_bCancel is only looked at between blobs, entries and folder items. Any failure
        /// leaves as an exception after the rollback in the catch block.
        /// </summary>
        private void ApplyPatch()
        {
            bool appstart;
            // The named mutex allows only one running instance; when it already exists the patch is
            // not applied and the error is thrown to the caller to show. It is released straight
            // away, so it guards only this moment, not the rest of the patch.
            var notuniqueapp = new Mutex(true, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13168), out appstart);
            if (!appstart)
            {
                notuniqueapp.Close();
                throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13233));
            }
            else
            {
                notuniqueapp.ReleaseMutex();
                notuniqueapp.Close();
            }

            // The single counter i is reused by the blob loop and by the later arrayDirsFound
            // loop.
            int i;
            // Declared before the try so that the catch block can close whichever blob or store
            // was open when an exception was thrown.
            BlobMaker blob = null;
            DataStore ds = null;
            DataStore ds2 = null;

            // tmpdir holds the downloaded blobs. It is emptied on both the success and the failure
            // path, but it is removed as a folder only on success.
            string tmpdir = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13348));
            string fname = Path.Combine(tmpdir, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11699));
            // Progress starts from the size of this one file in tmpdir, so the bar does not begin
            // at zero once blobs are counted.
            installed = Common.GetFileSize32(fname);
            string oldname;
            // Becomes true only after the move at 73 succeeds, so the catch block moves a file
            // back only when one was actually moved aside.
            bool restoreold = false;
            // Although named as a directory, backupdir is tested with File.Exists and moved as a
            // file to backupmaster.
            string backupdir = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13040));
            string backupmaster = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13361));

            try
            {
                // First fail the setup if any backup directory can't be created
                string backuptoold;
                // The same ccbc24409bf827ac3f61e5a631dd01a8f test picks between the two folder
                // names again at 237 and 295. The three choices must stay in step, or backups and
                // copies land in different folders.
                if (ccbc24409bf827ac3f61e5a631dd01a8f)
                {
                    backuptoold = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(6870));
                }
                else
                {
                    backuptoold = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(6883));
                }
                string backupappdataroaming = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13386));
                // backuplog is used as a scratch folder, where packaged copies of optional files
                // are unpacked before they are compared with installed ones.
                string backuplog = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13397)) + Path.DirectorySeparatorChar + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13408);
                if (!Common.CreateDirectory(backuptoold))
                {
                    throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13417));
                }
                if (!Common.CreateDirectory(backupappdataroaming))
                {
                    throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13510));
                }
                if (!Common.CreateDirectory(backuplog))
                {
                    throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13597));
                }

                // Now move the master file to the backup location
                if (File.Exists(backupdir))
                {
                    // Only directories have been created at this point, so a failed move throws
                    // before anything else on disk changes, and restoreold stays false.
                    if (!Common.SafeMove(backupdir, backupmaster))
                    {
                        throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13684));
                    }
                    restoreold = true;
                }

                // The existence check is made once, before any blob is unpacked, so the file that
                // the MasterData handling at 230 or 246 writes cannot change the choice made at
                // 228 for later entries.
                string masterupdpatchold = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13785));
                bool exmasterupdpatchold = File.Exists(masterupdpatchold);

                // BlobNames and BlobSizes are read by the same index i, so the two lists must be
                // in the same order and have the same length.
                for (i = 0; i < structPatch.BlobNames.Count; i++)
                {
                    // Cancellation is checked before each blob here and before each entry at 145.
                    // Throwing sends control into the rollback in the catch block.
                    if (m_bCancel)
                    {
                        throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(12569));
                    }
                    // The extension is upper-cased, so the comparison with the literal at 91
                    // ignores case.
                    string ext = Path.GetExtension(structPatch.BlobNames[i]).ToUpperInvariant();
                    string blobbasename = Path.GetFileNameWithoutExtension(structPatch.BlobNames[i]);
                    if (ext.Equals(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13806)))
                    {
                        // Blobs with that extension are not unpacked. One is moved to
                        // backupappdataroaming only when ccbc24409bf827ac3f61e5a631dd01a8f is
                        // false and IndexOf finds its upper-cased base name in
                        // c447ac6ad874aa2effd53c6b5eec371ed. Any other is deleted from tmpdir.
                        if (!ccbc24409bf827ac3f61e5a631dd01a8f && c447ac6ad874aa2effd53c6b5eec371ed.IndexOf(blobbasename.ToUpperInvariant()) >= 0)
                        {
                            if (!Common.SafeMove(Path.Combine(tmpdir, structPatch.BlobNames[i]), Path.Combine(backupappdataroaming, structPatch.BlobNames[i])))
                            {
                                throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13815) + structPatch.BlobNames[i]);
                            }
                        }
                        else
                        {
                            Common.SafeDelete(Path.Combine(tmpdir, structPatch.BlobNames[i]));
                        }
                        // Nothing is unpacked for these, so the full recorded size from BlobSizes
                        // is added in one step.
                        installed += structPatch.BlobSizes[i];
                        UpdateProgress();
                    }
                    else
                    {
                        Constants.UpdateType blobType;
                        bool blobUpdateNeeded = false;

                        blobType = StringToUpdateType(blobbasename);
                        // A type that is missing from _PatchChangeList has no earlier record, so
                        // its blob is always treated as needed.
                        int indexOfType = _PatchChangeList.IndexOf(blobType);
                        bool typeIsOpt = false;
                        if (indexOfType < 0)
                        {
                            blobUpdateNeeded = true;
                        }
                        else
                        {
                            // _PatchFileLst and _IsInfoEditLst are read at the same index as
                            // _PatchChangeList, so the three lists must stay parallel.
                            string olddate = _PatchFileLst[indexOfType];
                            typeIsOpt = _IsInfoEditLst[indexOfType];
                            // indexOfType is reused here to find the type in the patch's own
                            // UpdateTypes list. A blob whose type that list lacks throws instead
                            // of being unpacked.
                            indexOfType = structPatch.UpdateTypes.IndexOf(blobType);
                            if (indexOfType < 0)
                            {
                                throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13862) + blobType.ToString());
                            }
                            // The blob is needed only when the patch's date string sorts strictly
                            // after the stored one. An equal string gives 0, so the blob is not
                            // needed. For optional types this flag is never read, because the
                            // per-file check at 161 decides instead.
                            blobUpdateNeeded = (String.Compare(structPatch.UpdateDates[indexOfType], olddate, StringComparison.Ordinal ) > 0);
                        }

                        oldname = Path.Combine(tmpdir, structPatch.BlobNames[i]);

                        // oldname is reused here for the blob's path in tmpdir. The blob is opened
                        // with setting.PNBK and setting.PNCK, and any error text from Open becomes
                        // the exception message.
                        blob = new BlobMaker(oldname, blobbasename, setting.PNBK, setting.PNCK);
                        if (!blob.Open())
                        {
                            throw new Exception(blob.ErrorMessage);
                        }
                        // The blob's Overhead is counted once per blob, on top of the per-entry
                        // sizes added at 149.
                        installed += blob.Overhead;

                        m_lblStatus.Text = A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13901) + blobbasename + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13946);
                        // Lets pending window messages run, so the new status text is painted
                        // while this method holds the UI thread.
                        Application.DoEvents();

                        for (int j = 0; j < blob.Files; j++)
                        {
                            if (m_bCancel)
                            {
                                throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(12569));
                            }
                            // The entry's size is counted before the decision to write it, so
                            // entries that end up skipped still move the progress bar.
                            installed += blob.GetSize(j);
                            UpdateProgress();

                            if (typeIsOpt)
                            {
                                // This is the new logic, the one that lets us have optional updates
                                // and prioritize update directly at the file level. We make a special check
                                // to see if an identically-named file already exists in the final directory.
                                // If it does, we do not overwrite it unless it is newer.
                                //
                                // If it doesn't, just unpack as before.
                                string existingFile = blob.GetFullName(j, m_sExePath);
                                if (File.Exists(existingFile))
                                {
                                    bool killNewFile = false;
                                    // The packaged copy is unpacked into backuplog first, so that
                                    // its header can be read without touching the installed file.
                                    if (!blob.ReadFile(j, backuplog, true))
                                    {
                                        throw new Exception(blob.ErrorMessage);
                                    }
                                    oldname = blob.GetFullName(j, backuplog);

                                    // Open reports the packaged copy's version into newver and its
                                    // date into oldLMD. The store is closed at once, because only
                                    // those two values are needed.
                                    ds = new DataStore(oldname, DataStore.StorageType.Generic);
                                    ds.SetVec(setting.PNBK, setting.PNCK, false);
                                    if (!ds.Open(out DataStore.StorageType dt, out int newver, out DateTime oldLMD, true))
                                    {
                                        throw new Exception(ds.ErrorMessage);
                                    }
                                    ds.Close();

                                    ds2 = new DataStore(existingFile, DataStore.StorageType.Generic);
                                    ds2.SetVec(setting.PNBK, setting.PNCK, false);
                                    // If the installed file cannot be opened as a store,
                                    // killNewFile is set, so the unreadable installed file is kept
                                    // and the packaged copy is discarded.
                                    if (!ds2.Open(out DataStore.StorageType dt2, out int origver, out DateTime origLMD, true))
                                    {
                                        killNewFile = true;
                                    }
                                    else
                                    {
                                        ds2.Close();
                                        // Both dates go through the same format string, so the
                                        // ordinal comparison at 196 compares like with like.
                                        string oldtm = origLMD.ToString(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13961));
                                        string newtm = oldLMD.ToString(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13961));
                                        // A packaged copy with a lower version number is discarded
                                        // and one with a higher version kept; the dates are compared
                                        // only for equal versions, so a date never outweighs a version.
                                        if (newver < origver) // Version is more important than date stamp
                                        {
                                            // For example, newver 3 against origver 2 keeps the
                                            // packaged copy. Versions 2 and 2 with equal formatted
                                            // dates discard it, because a result of 0 still sets
                                            // killNewFile.
                                            killNewFile = true;
                                        }
                                        else if (newver == origver && String.Compare(newtm, oldtm, StringComparison.Ordinal) <= 0) // String comparison in TimeStamp format works fine
                                        {
                                            killNewFile = true;
                                        }
                                    }
                                    if (!killNewFile)
                                    {
                                        // Replaces the installed file with the copy unpacked into
                                        // backuplog.
                                        if (!Common.SafeMove(oldname,existingFile))
                                        {
                                            throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13978) + existingFile);
                                        }
                                    }
                                    else
                                    {
                                        // The discarded copy is deleted from backuplog, so only
                                        // kept files leave it.
                                        Common.SafeDelete(oldname);
                                    }
                                }
                                else
                                {
                                    // File didn't exist, just copy it over.
                                    if (!blob.ReadFile(j, m_sExePath, true))
                                    {
                                        throw new Exception(blob.ErrorMessage);
                                    }
                }
                            }
                            else
                            {
                                // For a MasterData blob, the entry whose name matches the literal
                                // is always handled here, whether or not the blob is needed. If
                                // masterupdpatchold existed before the loop, the packaged entry is
                                // unpacked. Otherwise, a copy from the matching subfolder of
                                // setting.DirApplication is placed at that same path.
                                if (blobType == Constants.UpdateType.MasterData)
                                {
                                    if (blob.GetFile(j).ToUpperInvariant().Equals(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14015)))
                                    {
                                        if (exmasterupdpatchold)
                                        {
                                            if (!blob.ReadFile(j, m_sExePath, true))
                                            {
                                                throw new Exception(blob.ErrorMessage);
                                            }
                                        }
                                        else
                                        {
                                            if (ccbc24409bf827ac3f61e5a631dd01a8f)
                                            {
                                                oldname = Path.Combine(setting.DirApplication, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(6870)) + Path.DirectorySeparatorChar + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13785);
                                            }
                                            else
                                            {
                                                oldname = Path.Combine(setting.DirApplication, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(6883)) + Path.DirectorySeparatorChar + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13785);
                                            }
                                            string newname = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(13785));
                                            if (!Common.SafeCopy(oldname, newname, true, true))
                                            {
                                                throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14038) + newname);
                                            }
                                            // The source file's size is added as well as the entry
                                            // size already counted at 149.
                                            installed += Common.GetFileSize32(oldname);
                                        }
                                        Application.DoEvents();
                                        // continue skips the general extraction below and the
                                        // DoEvents at 275, which is why DoEvents is called just
                                        // above.
                                        continue;
                                    }
                                }

                                if (blobType == Constants.UpdateType.Xceed)
                                {
                                    // Xceed entries are written only when the blob is needed, and
                                    // they use the four-argument ReadFile call with an extra true.
                                    if (blobUpdateNeeded)
                                    {
                                        if (!blob.ReadFile(j, m_sExePath, true, true))
                                        {
                                            throw new Exception(blob.ErrorMessage);
                                        }
                                    }
                                }
                                else if (blobUpdateNeeded || blob.GetFile(j).ToUpperInvariant().Equals(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14079)))
                                {
                                    // Reached when the blob is needed, or when the entry name
                                    // matches the literal on the else-if line above. That entry is
                                    // rewritten even when the blob is not newer.
                                    if (!blob.ReadFile(j, m_sExePath, true))
                                    {
                                        throw new Exception(blob.ErrorMessage);
                                    }
                                }
                            }
                            Application.DoEvents();
                        }
                        // Close(true) is used after a blob is fully processed, while the catch
                        // block uses Close(false) for a blob that failed part-way.
                        blob.Close(true);
                    }
                }

                oldname = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14100));
                // The failure text returned from CreateDirectory becomes the exception message.
                // Copies at 321 go into this folder.
                if (!Common.CreateDirectory(oldname, out string msg))
                {
                    throw new Exception(msg);
                }

                // For each found name, fname is the name plus a fixed suffix in the folder chosen
                // by ccbc24409bf827ac3f61e5a631dd01a8f, and procname is the name plus another
                // suffix in the subfolder named by the literal used at 303.
                for (i = 0; i < arrayDirsFound.Count; i++)
                {
                    if (m_bCancel)
                    {
                        throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(12569));
                    }
                    Application.DoEvents();

                    if (ccbc24409bf827ac3f61e5a631dd01a8f)
                    {
                        fname = Path.Combine(setting.GetAppSubfolder(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(6870)), arrayDirsFound[i] + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14117));
                    }
                    else
                    {
                        fname = Path.Combine(setting.GetAppSubfolder(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(6883)), arrayDirsFound[i] + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14117));
                    }
                    string procname = Path.Combine(setting.GetAppSubfolder(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11805)), arrayDirsFound[i] + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14126));

                    // Only names also listed in arrayCountryStore are backed up. The copy into
                    // backuptoold is skipped when one already exists there, so an earlier backup
                    // is not overwritten.
                    if (arrayCountryStore.IndexOf(arrayDirsFound[i]) >= 0)
                    {
                        oldname = Path.Combine(backuptoold, arrayDirsFound[i] + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14117));
                        if (!File.Exists(oldname))
                        {
                            m_lblStatus.Text = A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14135) + arrayDirsFound[i] + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14174);
                            if (!Common.SafeCopy(fname, oldname, true, true))
                            {
                                throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14038) + oldname);
                            }
                        }
                        // When either flag is set, procname, if present, is copied into the folder
                        // created at 282 and its size counted. The double File.Exists check means
                        // a missing procname adds nothing.
                        if (c19b564e583ced60e2d98d199133ae9e3 || ccbc24409bf827ac3f61e5a631dd01a8f)
                        {
                            oldname = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14100)) + Path.DirectorySeparatorChar + arrayDirsFound[i] + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14126);
                            if (File.Exists(procname))
                            {
                                if (!Common.SafeCopy(procname, oldname, true, true))
                                {
                                    throw new Exception(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14038) + oldname);
                                }
                            }
                            if (File.Exists(procname))
                            {
                                installed += Common.GetFileSize32(procname); // Only necessary for actual blobs
                            }
                            UpdateProgress();
                        }
                    }
                    else
                    {
                        // Names not in arrayCountryStore are never copied. With
                        // c19b564e583ced60e2d98d199133ae9e3 set, their procname sizes still count
                        // toward the total.
                        if (c19b564e583ced60e2d98d199133ae9e3)
                        {
                            if (File.Exists(procname))
                            {
                                installed += Common.GetFileSize32(procname); // Only necessary for actual blobs
                            }
                        }
                        UpdateProgress();
                    }
                    // fname's size is counted for every name, whether or not it was copied.
                    installed += Common.GetFileSize32(fname);
                    UpdateProgress();
                }

                // The moved-aside file is deleted only after every blob and copy has succeeded.
                Common.SafeDelete(backupmaster);

                m_lblStatus.Text = A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14181);
                Application.DoEvents();

                // The temporary folder is emptied first and then removed.
                Common.ClearDir(tmpdir, true);
                Common.SafeRmDir(tmpdir);

                // CreateLinks reports the failures it returns through setting.ShowError and
                // returns without throwing, so those failures do not trigger the rollback below.
                CreateLinks(false);
                StoreInstallPaths();
            }
            catch (Exception e)
            {
                // Rollback closes whichever stores and blob were created, restores the moved-aside
                // file when restoreold is set, and empties tmpdir without removing it. It then
                // rethrows for the caller to show.
                if (ds != null)
                {
                    ds.Close();
                }
                if (ds2 != null)
                {
                    ds2.Close();
                }
                if (blob != null)
                {
                    blob.Close(false);
                }
                if (restoreold)
                {
                    Common.SafeMove(backupmaster, backupdir);
                }
                Common.ClearDir(tmpdir, true);
                throw e;
            }
        }

        /// <summary>
        /// Builds an A.cb1ff2a6c4e34ebd9023634e5b3f29dea object with an empty string and the
        /// literal also used at 393. It calls c356ae0bce9bc0649010c5c5b20ef7f2d, passes m_sExePath
        /// and setting.DirApplication, each paired with its own literal, to
        /// ca9ef2c48147173d93191bd09513538e4, and then calls cb045c8e7510d00e21166a386785af0a2, in
        /// that order.
        /// </summary>
        private void StoreInstallPaths()
        {
            A.cb1ff2a6c4e34ebd9023634e5b3f29dea opint = new A.cb1ff2a6c4e34ebd9023634e5b3f29dea(string.Empty, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11391));
            opint.c356ae0bce9bc0649010c5c5b20ef7f2d();
            opint.ca9ef2c48147173d93191bd09513538e4(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11448), m_sExePath);
            opint.ca9ef2c48147173d93191bd09513538e4(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14242), setting.DirApplication);
            opint.cb045c8e7510d00e21166a386785af0a2();
        }

        /// <summary>
        /// Acts only when c55d83d0be8da7e7902f5c36eeabbb22c(false) on the object built with the
        /// literal used at 384 returns true. A second object, built with another literal, then gets
        /// the literal used at 303 and 411 followed by "2", between the same opening and closing
        /// calls as in StoreInstallPaths.
        /// </summary>
        private void UpdateApplicationEntry()
        {
            A.cb1ff2a6c4e34ebd9023634e5b3f29dea currOp = new A.cb1ff2a6c4e34ebd9023634e5b3f29dea(string.Empty, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11391));
            if (currOp.c55d83d0be8da7e7902f5c36eeabbb22c(false))
            {
                currOp = new A.cb1ff2a6c4e34ebd9023634e5b3f29dea(string.Empty, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14255));
                currOp.c356ae0bce9bc0649010c5c5b20ef7f2d();
                short num = 2;
                currOp.c3260df2a7320660f1e2e2c5ca81c6cb9(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11805) + num.ToString());
                currOp.cb045c8e7510d00e21166a386785af0a2();
            }
        }

        /// <summary>
        /// Calls Make_ShortcutFile with first argument false for the same targets that CreateLinks
        /// uses, plus one more for m_sExePath with an empty name. Every return value is discarded.
        /// </summary>
        private void PrepareLinks()
        {
            short num = 2;
            string numSuffix = num.ToString();

            string findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(9733));
            // startPath is a literal, a separator, then a second literal with "2" appended,
            // because num is the short value 2. CreateLinks builds the same value at 435.
            string startPath = A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14296) + Path.DirectorySeparatorChar + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14321) + numSuffix;
            string allUsers0 = Make_ShortcutFile(false, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11805));
            string allUsers1 = Make_ShortcutFile(false, false, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11805) + numSuffix);

            findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(29));
            string appData0 = Make_ShortcutFile(false, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14336));

            findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14357));
            string appDataRoaming0 = Make_ShortcutFile(false, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14382));

            findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14399));
            string app0 = Make_ShortcutFile(false, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14420));

            findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14439));
            string startOr0 = Make_ShortcutFile(false, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14460));

            string tmp0dir = Make_ShortcutFile(false, true, startPath, m_sExePath, string.Empty);
        }

        /// <summary>
        /// With secondaryOnly false, it makes the primary shortcut and four more, all with second
        /// argument true. With true, it makes only the "2"-suffixed shortcut, with second argument
        /// false. A non-empty return is treated as error text: it is shown, and the remaining
        /// shortcuts are not attempted.
        /// </summary>
        private void CreateLinks(bool secondaryOnly)
        {
            short num = 2;
            string numSuffix = num.ToString();

            string findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(9733));
            string startPath = A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14296) + Path.DirectorySeparatorChar + A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14321) + numSuffix;
            string allUsers;
            if (!secondaryOnly)
            {
                allUsers = Make_ShortcutFile(true, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11805));
                if (allUsers.Length > 0)
                {
                    setting.ShowError(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14473), allUsers, this);
                    return;
                }
            }
            if (secondaryOnly)
            {
                allUsers = Make_ShortcutFile(true, false, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(11805) + numSuffix);
                if (allUsers.Length > 0)
                {
                    setting.ShowError(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14473), allUsers, this);
                    return;
                }
            }
            if (!secondaryOnly)
            {
                findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(29));
                allUsers = Make_ShortcutFile(true, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14336));
                if (allUsers.Length > 0)
                {
                    setting.ShowError(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14473), allUsers, this);
                    return;
                }
                findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14357));
                allUsers = Make_ShortcutFile(true, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14382));
                if (allUsers.Length > 0)
                {
                    setting.ShowError(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14473), allUsers, this);
                    return;
                }
                findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14439));
                allUsers = Make_ShortcutFile(true, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14460));
                if (allUsers.Length > 0)
                {
                    setting.ShowError(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14473), allUsers, this);
                    return;
                }
                // This last call shows an error without returning, because no later step remains
                // to skip.
                findPath = Path.Combine(m_sExePath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14399));
                allUsers = Make_ShortcutFile(true, true, startPath, findPath, A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14420));
                if (allUsers.Length > 0)
                {
                    setting.ShowError(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(14473), allUsers, this);
                }
            }
        }

        /// <summary>
        /// Converts installed into a whole percentage of AppSpaceRequired, widened by
        /// AppSpaceMaster when c19b564e583ced60e2d98d199133ae9e3 is set, and passes it to the
        /// integer overload. For example, installed 512 against 1024 gives 50. Adding an
        /// AppSpaceMaster of 1024 gives 25.
        /// </summary>
        private void UpdateProgress()
        {
            double pos = installed;
            double end = AppSpaceRequired;
            if (c19b564e583ced60e2d98d199133ae9e3)
            {
                end += AppSpaceMaster;
            }
            pos *= 100.0;
            pos /= end;
            // Math.Round with zero digits rounds halves to even, so 12.5 becomes 12 and 13.5
            // becomes 14. The result is then clamped to the range 0 to 100.
            int iPos = (int)Math.Round(pos, 0);
            if (iPos < 0)
            {
                iPos = 0;
            }
            if (iPos > 100)
            {
                iPos = 100;
            }
            UpdateProgress(iPos);
        }
    }
}
