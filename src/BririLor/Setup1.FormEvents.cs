/*
 * Drives a wizard-style setup form through a SetupState value. The load handler reads a setup data
 * file in a fixed sequence to get country, build-version, master-path and license data. It matches
 * the .ez files it finds on disk to country entries and sizes and paints the form. The Next
 * handler moves from page to page and calls FormatPage after each change. Cancel either closes the
 * form or, while work is running, sets m_bCancel for that work to see. Fields such as
 * arrayDirsFound, arrayBuildInfo, bExistFound, iProductBuild, existType and m_sExePath carry
 * choices from one page to the next.
 */
namespace BririLor {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;

	#region class Setup1
	public partial class Setup1 : System.Windows.Forms.Form {
		#region Setup1_Load
		/// <summary>
		/// Any exception inside the try reaches one catch, which closes an open data store, shows
		/// the error and closes the form, so a failed load never leaves a half-filled wizard on
		/// screen.
		/// </summary>
		private void Setup1_Load(object sender, System.EventArgs e) {
			// FormatPage lays out controls for the current state, so state is set before it is
			// called.
			state=SetupState.License;
			// Pins b to the top-right corner of the client area, while both labels span the full
			// client width.
			b.Left=this.ClientRectangle.Width-b.Width;
			b.Top=0;
			label2.Left=0;
			label2.Width=this.ClientRectangle.Width;
			label1.Left=0;
			label1.Width=label2.Width;
			FormatPage();
			#region init controls

			// Declared outside the try so the catch can close a store that was opened before the
			// failure.
			DataStore cDataStore=null;
			try {
				// The dbPicBox1 image is drawn once here: a royal-blue fill with a one-pixel
				// white border inset to Width-1/Height-1 so the right and bottom lines stay inside
				// the bitmap.
				dbPicBox1.Image=new Bitmap(dbPicBox1.Width,dbPicBox1.Height,System.Drawing.Imaging.PixelFormat.Format24bppRgb);

				System.Drawing.Graphics g=Graphics.FromImage(dbPicBox1.Image);
				Brush bsColor=new SolidBrush(Color.FromKnownColor(KnownColor.RoyalBlue));
				Brush bsWhite=new SolidBrush(Color.FromKnownColor(KnownColor.White));
				g.FillRectangle(bsColor,new Rectangle(0,0,dbPicBox1.Width,dbPicBox1.Height));
				Pen pnBorder=new Pen(bsWhite);
				pnBorder.Width=1;
				g.DrawLine(pnBorder,new Point(0,0),new Point(dbPicBox1.Width-1,0));
				g.DrawLine(pnBorder,new Point(0,dbPicBox1.Height-1),new Point(dbPicBox1.Width-1,dbPicBox1.Height-1));
				g.DrawLine(pnBorder,new Point(0,0),new Point(0,dbPicBox1.Height-1));
				g.DrawLine(pnBorder,new Point(dbPicBox1.Width-1,0),new Point(dbPicBox1.Width-1,dbPicBox1.Height-1));

				// Only the drawing objects are released here; the bitmap stays with dbPicBox1.
				pnBorder.Dispose();
				bsWhite.Dispose();
				bsColor.Dispose();
				g.Dispose();
				
				dbPicBox1.Image=dbPicBox1.Image;

				
				// A missing verify file in the application directory ends the load with
				// ErrorSetupVerifyMissing.
				string strEzFile=Path.Combine(AppConfig.DirApplication,MasterSettings.FileSetupVerify);
				if(!File.Exists(strEzFile)) {
					throw new Exception(MasterSettings.ErrorSetupVerifyMissing);
				}
				cDataStore=new DataStore(strEzFile,DataStore.StorageType.EzSetup);
				cDataStore.SetVec(AppConfig.PNBK,AppConfig.PNCK,false);

				if(!cDataStore.Open()) {
					throw new Exception(cDataStore.ErrorMessage);
				}

				// The reads follow the file's fixed order: setup text, existing-install flag, the
				// country list, the build-info list, the master paths, then the license text. Each
				// list is prefixed by its count, so reordering any read misaligns everything after
				// it.
				string strSetupText=cDataStore.ReadEString();
				bExistingInstall=cDataStore.ReadBool();

				// Each country entry is ZipNames then Name; a count of zero leaves the list empty.
				int iArraySize=cDataStore.ReadInteger();
				int i;
				for(i=0;i<iArraySize;i++) {
					arrayCountryIndex.Add(new CountryIndex());
					// The entry is read out, filled and stored back at the same index, which keeps
					// the list right whether CountryIndex is a class or a struct.
					CountryIndex inObject=(CountryIndex)arrayCountryIndex[i];
					inObject.ZipNames=cDataStore.ReadEString();
					inObject.Name=cDataStore.ReadEString();
					arrayCountryIndex[i]=inObject;
				}

				// try and find any installed products in the directory list

				DirHelper cFileDir=new DirHelper();
				// The existing-install flag chooses which application subfolder is scanned for .ez
				// files.
				if(bExistingInstall) {
					cFileDir.PathName=AppConfig.GetAppSubfolder(MasterSettings.DirApplicationEzNodeBase);
				} else {
					cFileDir.PathName=AppConfig.GetAppSubfolder(MasterSettings.DirApplicationProBase);
				}
				cFileDir.OnlyFiles=true;
				cFileDir.FileFilter="*.ez";
				if(!cFileDir.LoadDirectory()) {
					throw new Exception(cFileDir.ErrorMessage);
				}
				int iControlIndex=0;
				for(i=0;i<cFileDir.TotalFiles;i++) {
					// File names are upper-cased before the Equals checks, so a country matches
					// only if its ZipNames is stored in upper case.
					string strCheckFile=cFileDir.GetNameNoExt(i).ToUpperInvariant();
					if(!strCheckFile.Equals(MasterSettings.FileSetupVerifyNE)) {
						// arrayDirsFound gets a file with each list entry, as the Next handler
						// reads it by checked-list index.
						for(int j=0;j<arrayCountryIndex.Count;j++) {
							CountryIndex objectCheck=(CountryIndex)arrayCountryIndex[j];
							// If two countries share a ZipNames, the file is added once per match,
							// keeping arrayDirsFound and the list items in step; iControlIndex is
							// the next item position, and each added item starts checked.
							if(objectCheck.ZipNames.Equals(strCheckFile)) {
								arrayDirsFound.Add(strCheckFile);
								lbExtractFiles.Items.Add(objectCheck.Name);
								lbExtractFiles.SetItemChecked(iControlIndex,true);
								iControlIndex++;
							}
						}
					}
				}

				// Each build record is six shorts for app, master and country numbers, an int
				// BuildVersion, then four shorts for the file version parts. The Next handler
				// takes the last record as the version being installed.
				iArraySize=cDataStore.ReadInteger();
				for(i=0;i<iArraySize;i++) {
					arrayBuildInfo.Add(new Structures.EXEBuildInfo());
					Structures.EXEBuildInfo inObject=(Structures.EXEBuildInfo)arrayBuildInfo[i];
					inObject.MajorApp=cDataStore.ReadShort();
					inObject.MajorMaster=cDataStore.ReadShort();
					inObject.MajorCountry=cDataStore.ReadShort();
					inObject.MinorApp=cDataStore.ReadShort();
					inObject.MinorMaster=cDataStore.ReadShort();
					inObject.MinorCountry=cDataStore.ReadShort();
					inObject.BuildVersion=cDataStore.ReadInteger();
					inObject.MajorPart=cDataStore.ReadShort();
					inObject.MinorPart=cDataStore.ReadShort();
					inObject.BuildPart=cDataStore.ReadShort();
					inObject.PrivatePart=cDataStore.ReadShort();
					arrayBuildInfo[i]=inObject;
				}

				iArraySize=cDataStore.ReadInteger();
				for(i=0;i<iArraySize;i++) {
					arrayMasterPath.Add(cDataStore.ReadEString());
				}

				strLicenseText=cDataStore.ReadEString();
				
				if(bExistingInstall) {
					lblCountrySelect.Text=MasterSettings.TextSelectNodeCountry;
				}

				// Nulled after closing so the catch does not close the store a second time.
				cDataStore.Close();
				cDataStore=null;
				textLicense.Text=strLicenseText;
				
				InitLicenseKeys();
				Xceed.Zip.Licenser.LicenseKey=AppConfig.XCZip;
				Xceed.FileSystem.Licenser.LicenseKey=AppConfig.XCFile;
				Xceed.Compression.Licenser.LicenseKey=AppConfig.XCComp;
				Xceed.Ftp.Licenser.LicenseKey=AppConfig.XCComp;

				ObtainFreeSpace();
				if(bIncludeMaster) {
					// The shown requirement is twice AppSpaceRequired, plus AppSpaceMaster when
					// master data is included. The 2L keeps the sum in long arithmetic; with 300
					// MB required and 100 MB master, 700 MB is shown.
					lblDiskSpaceLabel.Text=FormatSize(AppSpaceRequired*2L+AppSpaceMaster);
				} else {
					lblDiskSpaceLabel.Text=FormatSize(AppSpaceRequired*2L);
				}

				// An empty result means no install drive was found, which triggers the drive scan
				// below.
				strInstallDrive=GetInstallDriveHD();
				if(strInstallDrive.Length==0) {
					// There are few cases when the drive may physically be on the system
					// but not yet detected. Here we will loop thru the drive list searching
					// for the application's root directory
					DriveDetails cDrives=new DriveDetails();
					cDrives.Refresh();
					DriveDetails.DriveData cData=default(DriveDetails.DriveData);
					for(i=0;i<cDrives.TotalDrives;i++) {
						cDrives.GetDrive(i,ref cData);
						if(cData.Type==System.IO.DriveType.Fixed) {
							// Each candidate is the drive letter joined with DirApplicationPro, a
							// separator and RootDranonix. The first fixed drive where it exists
							// wins; if none matches, strInstallDrive stays empty.
							string strTemp=Path.Combine(cData.Letter,MasterSettings.DirApplicationPro)+Path.DirectorySeparatorChar+MasterSettings.RootDranonix;
							if(Directory.Exists(strTemp)) {
								strInstallDrive=strTemp;
								break;
							}
						}
					}
				}
				this.Text+=MasterSettings.ProductName+" "+strSetupText;
			} catch(Exception ex) {
				if(cDataStore != null) {
					cDataStore.Close();
					cDataStore=null;
				}
				AppConfig.ShowError(MasterSettings.ErrorSetup,ex.Message,this);
				Close();
			}
			#endregion init controls
		}
		#endregion Setup1_Load
		#region Setup1_Paint
		/// <summary>
		/// Fills the whole client area with a vertical gradient from dark blue at the top to
		/// brighter blue at the bottom. A new brush is made and disposed on every paint.
		/// </summary>
		private void Setup1_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {

			Graphics g=e.Graphics;
			LinearGradientBrush linear=new LinearGradientBrush(new Point(0,0),new Point(0,this.ClientRectangle.Height),Color.FromArgb(0,0,64),Color.FromArgb(0,0,224));
			g.FillRectangle(linear,this.ClientRectangle);
			linear.Dispose();
		}
		#endregion Setup1_Paint
		#region CancelButton
		private void CancelButton_Click(object sender, System.EventArgs e) {

			// On any final page except removal, a press while m_bExiting is set asks
			// before setting m_bCancel. Otherwise the form simply closes.
			if(state==SetupState.FinalClean
				|| state==SetupState.FinalInstall
				|| state==SetupState.FinalKeep
				|| state==SetupState.FinalUpdate
				) {
				// m_bCancel is only set here and the button disabled, so the running install can
				// see the request and stop. Closing now would leave it unfinished.
				if(m_bExiting && !m_bCancel) {
					if(!AppConfig.ShowConfirm(BaseSettings.ConfirmCancelCaption,MasterSettings.ConfirmCancelInstall,false,this)) {
						return;
					}
					m_btnCancel.Enabled=false;
					m_bCancel=true;
					return;
				}
				// With no work running, the press simply closes the form.
				Close();
				return;

			} else if(state==SetupState.FinalRemove && m_bExiting) {

				// Removal has its own confirmation text. FinalRemove without m_bExiting falls to
				// the last branch and closes.
				if(!AppConfig.ShowConfirm(BaseSettings.ConfirmCancelCaption,"Would you like to cancel this removal?",false,this)) {
					return;
				}
				m_btnCancel.Enabled=false;
				m_bCancel=true;
				return;

			} else {
				Close();
				return;
			}
		}
		#endregion CancelButton
		#region NextButton
		/// <summary>
		/// Each branch handles one state and returns. States with no branch, such as License, do
		/// nothing here.
		/// </summary>
		private void NextButton_Click(object sender, System.EventArgs e) {
			if(state==SetupState.Requirements) {
				labelRequirements.Visible=false;
				labelLicense.Visible=false;
				textLicense.Visible=false;
				textRequirements.Visible=true;
				checkReadLicense.Visible=true;
				state=SetupState.Welcome;
				FormatPage();
				return;
			}

			int i;
			BririLor.Structures.EXEBuildInfo curBuildInfo;

			if(state==SetupState.Done) {
				
				// Desktop links are optional. Startup.exe in the install path runs only if that
				// box is checked and the file exists; the form closes either way.
				if(chkBririLorDesk.Checked) {
					CreateLinks(true);
				}

				string strRunFile=Path.Combine(m_sExePath,"Startup.exe");
				if(chkBririLorStart.Checked) {
					if(File.Exists(strRunFile)) {
						System.Diagnostics.Process.Start(strRunFile);
					}
				}
				Close();
				return;
			}

			if(state==SetupState.FinalClean
				|| state==SetupState.FinalInstall
				|| state==SetupState.FinalKeep
				|| state==SetupState.FinalRemove
				|| state==SetupState.FinalUpdate
				) {
				// The install directory must exist or be created before RunSetup; a failure keeps
				// the user on the same page.
				if(!Common.CreateDirectory(m_sExePath)) {
					AppConfig.ShowError(MasterSettings.ErrorMakeDir,MasterSettings.ErrorMakeDirDetail,this);
					return;
				}
				RunSetup();
				return;
			}

			if(state==SetupState.CountrySelect) {
				// Rebuilt on each visit so going back and forward adds no duplicates; item i maps
				// to arrayDirsFound[i] because the load filled both lists together.
				arrayCountryStore.Clear();
				for(i=0;i<lbExtractFiles.Items.Count;i++) {
					if(lbExtractFiles.GetItemChecked(i)) {
						arrayCountryStore.Add(arrayDirsFound[i]);
					}
				}

				// The chosen existType picks the final page only for a detected install whose
				// iProductBuild is 2; anything else is a plain install. Any existType other than
				// the first three leads to FinalUpdate.
				if(!bExistFound || iProductBuild!=2) {
					state=SetupState.FinalInstall;
				} else {
					if(existType==ExistType.Clean) {
						state=SetupState.FinalClean;
					} else if(existType==ExistType.CleanKeep) {
						state=SetupState.FinalKeep;
					} else if(existType==ExistType.Remove) {
						state=SetupState.FinalRemove;
					} else {
						state=SetupState.FinalUpdate;
					}
				}

				FormatPage();
				return;
			}

			if(state==SetupState.Welcome) {

				state=SetupState.SelectPath;
				FormatPage();
				return;
			}

			if(state==SetupState.ExistingInstall) {

				// If no radio button is checked, existType keeps its previous value.
				if(rbExistingClean.Checked) {
					existType=ExistType.Clean;
				}
				if(rbExistingCleanKeep.Checked) {
					existType=ExistType.CleanKeep;
				}
				if(rbUpdate.Checked) {
					existType=ExistType.Update;
				}
				if(rbRemove.Checked) {
					existType=ExistType.Remove;
				}

				// Remove and Clean each need two confirmations and CleanKeep needs one; declining
				// any of them leaves the state unchanged.
				if(existType==ExistType.Remove) {

					if(!AppConfig.ShowConfirm(MasterSettings.ConfirmRemove,"Are you sure you wish to completely remove Encore 3.0 from your system?",false,this)) {
						return;
					}

					if(!AppConfig.ShowConfirm(MasterSettings.ConfirmExitCaption,MasterSettings.ConfirmRemoveFinal,false,this)) {
						return;
					}

				} else if(existType==ExistType.Clean) {

					if(!AppConfig.ShowConfirm(MasterSettings.ConfirmLossCaption,MasterSettings.TextConfirmUpgradeLoss,false,this)) {
						return;
					}

					if(!AppConfig.ShowConfirm(MasterSettings.ConfirmExitCaption,MasterSettings.ConfirmBackupFirst,false,this)) {
						return;
					}

				} else if(existType==ExistType.CleanKeep) {

					if(!AppConfig.ShowConfirm(MasterSettings.ConfirmLossCaption,MasterSettings.ConfirmUpgradeCleanRetainOption,false,this)) {
						return;
					}
				}

				// Removal skips country selection.
				if(existType==ExistType.Remove) {
					state=SetupState.FinalRemove;

				} else {
					state=SetupState.CountrySelect;
				}
				FormatPage();
				return;
			}

			if(state==SetupState.SelectPath) {

				// A path without ':' must start with a backslash, and an empty path is rejected. A
				// path that makes GetPathRoot throw is invalid, and a bare root is refused. For
				// example, "Program" gives a format error, "C:\" a root error, and "C:\App"
				// passes.
				string strPath=txtPath.Text.Trim();
				if(strPath.Length>0 && strPath.IndexOf(':')<0) {
					if(!strPath.StartsWith("\\",System.StringComparison.Ordinal)) {
						AppConfig.ShowError(MasterSettings.ErrorPath,MasterSettings.ErrorPathFormat,this);
						return;
					}
				}
				if(strPath.Length==0) {
					AppConfig.ShowError(MasterSettings.ErrorPathCaption,MasterSettings.ErrorPathMissing,this);
					return;
				}

				string strRoot=String.Empty;
				try {
					strRoot=Path.GetPathRoot(strPath);
				} catch {
					AppConfig.ShowError(MasterSettings.ErrorPath,MasterSettings.ErrorPathInvalid,this);
					return;
				}
				if(Common.PathsEqual(strPath,strRoot)) {
					AppConfig.ShowError(MasterSettings.ErrorPathRoot,MasterSettings.ErrorPathRootDetail,this);
					return;
				}
				// Set before the checks below, so it stays set even if one of them stops the move
				// to the next page.
				m_sExePath=strPath;
				
				try {
					if(Directory.Exists(strPath)) {

						// Give hints to the user that they may be installing the wrong version over (or maybe the right version)
						Structures.EXEBuildInfo lastBuildInfo=(Structures.EXEBuildInfo)arrayBuildInfo[arrayBuildInfo.Count-1];
						string strX=Common.GetVerString(lastBuildInfo.MajorPart,lastBuildInfo.MinorPart,lastBuildInfo.BuildPart,lastBuildInfo.PrivatePart);
						string strConflict=String.Empty;
						// Reset on each visit so an earlier folder's result is not carried over.
						bExistFound=false;
						iProductBuild=0;
						int iHowieyCompare=0;

						string strCheckFile=Path.Combine(m_sExePath,MasterSettings.BinaryFileApp);
						if(File.Exists(strCheckFile)) {
							FileVersionInfo objFileInfo=FileVersionInfo.GetVersionInfo(strCheckFile);
							
							for(i=0;i<arrayBuildInfo.Count;i++) {
								curBuildInfo=(Structures.EXEBuildInfo)arrayBuildInfo[i];
								if(curBuildInfo.MajorPart==objFileInfo.FileMajorPart) {
									if(objFileInfo.FileMinorPart > 0 && objFileInfo.FileBuildPart > 0) {
										if(objFileInfo.FilePrivatePart>0) {
											strConflict=Common.GetVerString(objFileInfo.FileMajorPart,objFileInfo.FileMinorPart,objFileInfo.FileBuildPart,objFileInfo.FilePrivatePart);
											iProductName=curBuildInfo.MinorApp;
											iProductBuild=curBuildInfo.MajorApp;
											bExistFound=true;
											break;
										}
									}
								}
							}

							if(bExistFound) {
								// A positive result shows the ConfirmUpgradeInstall notice, a
								// negative one the ConfirmDowngradeInstall notice, and zero shows
								// nothing.
								iHowieyCompare=Common.CompareVersion(lastBuildInfo.MajorPart,objFileInfo.FileMajorPart,lastBuildInfo.MinorPart,objFileInfo.FileMinorPart,lastBuildInfo.BuildPart,objFileInfo.FileBuildPart,lastBuildInfo.PrivatePart,objFileInfo.FilePrivatePart);
							}
						}

						if(bExistFound) {
							if(iHowieyCompare>0) {
								AppConfig.ShowInfo(MasterSettings.ConfirmUpgradeInstall,"Encore "+strConflict+" Pro was detected installed in this directory, you are about to upgrade to version "+strX+".",this);
							} else if(iHowieyCompare<0) {
								AppConfig.ShowInfo(MasterSettings.ConfirmDowngradeInstall,"Encore "+strConflict+" Pro was detected installed in this directory, you are about to upgrade to version "+strX+".",this);
							}
						} else {
							// When no known install is found, a folder with any entries at all
							// needs confirmation before installing into it.
							DirHelper cFileDir=new DirHelper(m_sExePath);
							if(!cFileDir.LoadDirectory()) {
								AppConfig.ShowError(MasterSettings.ErrorDirectoryLoad,cFileDir.ErrorMessage,this);
								return;
							}
							if(cFileDir.TotalEntries>0) {
								if(!AppConfig.ShowConfirm(MasterSettings.ConfirmInstallFiles,MasterSettings.ConfirmInstallFound,false,this)) {
									return;
								}
							}
						}

					} else {
						// A missing folder is only confirmed here; it is created at the final
						// step.
						if(!AppConfig.ShowConfirm(MasterSettings.ErrorCreateDirHead,MasterSettings.ErrorCreateDir,true,this)) {
							return;
						}
					}

					// The free-space check uses a single AppSpaceRequired, not the doubled shown
					// figure, and an exact equality still counts as low.
					if(bIncludeMaster) {
						if(AppSpaceFree <= AppSpaceRequired+AppSpaceMaster) {
							if(!AppConfig.ShowConfirm(MasterSettings.ConfirmLowSpaceCaption,MasterSettings.ConfirmLowSpace,false,this)) {
								return;
							}
						}

					} else {
						if(AppSpaceFree <= AppSpaceRequired) {
							if(!AppConfig.ShowConfirm(MasterSettings.ConfirmLowSpaceCaption,MasterSettings.ConfirmLowSpace,false,this)) {
								return;
							}
						}
					}

				} catch(Exception ex) {
					AppConfig.ShowError(MasterSettings.ErrorCreateDirExist,ex.Message,this);
					return;
				}

				// Same rule as the CountrySelect branch: only a detected install with
				// iProductBuild 2 gets the ExistingInstall page.
				if(bExistFound && iProductBuild==2) {
					state=SetupState.ExistingInstall;
				} else {
					state=SetupState.CountrySelect;
				}
				FormatPage();
			}
		}
		#endregion NextButton
	}
	#endregion class Setup1
}
