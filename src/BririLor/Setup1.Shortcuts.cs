/*
 * Builds and removes Windows shortcuts for the setup wizard, updates wizard controls from checkbox
 * and radio events, and holds helper types for drive listing and progress events.
 * Make_ShortcutFile picks either a Start Menu subfolder or the desktop. It then deletes and
 * re-creates a shortcut through the WshShell COM object, or only removes one, and reports failure
 * as a message string instead of throwing. DriveDetails has to be filled by Refresh before
 * GetDrive, GetDriveID or GetDriveLetters return anything, because all three read only the first
 * driveCount entries of its list.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;
using System.Collections.Generic;
using BririLor;
namespace BririLor
{
	/// <summary>
	/// Setup1 의 요약 설명입니다.
	/// </summary>
	public partial class Setup1 : System.Windows.Forms.Form
	{
		#region functions
		
		/// <summary>
		/// Returns an empty string on success and an error message otherwise, because every
		/// exception inside is caught and its Message returned, so callers must test the string
		/// rather than catch. doit chooses between create and remove, and allusers chooses between
		/// the Start Menu folder with lnkPath below it and the desktop, where lnkPath is not used.
		/// </summary>
		string Make_ShortcutFile(bool	doit, bool	allusers, 
			string lnkPath, string targetfile, string lnkfile)
		{
			try
			{
				string	startmenuPath;

				if(allusers)
				{
					startmenuPath	= System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu);
					// The path is StartMenu, then the A.Xor(55323,1) value, then lnkPath, and it
					// stays a folder path until a file name is appended below.
					startmenuPath	= System.IO.Path.Combine(startmenuPath, A.Xor(55323,1)) + System.IO.Path.DirectorySeparatorChar + lnkPath;

					if(doit)
					{
						#region Create and Register Shrtcut
						if(!System.IO.Directory.Exists(startmenuPath))
						{
							string	msg;

                            // On failure the helper's message is returned at once and no shortcut
                            // is attempted.
                            if(!BririLor.Common.CreateDirectory(startmenuPath, out msg))
								return	msg;
							
							// Every branch builds the file name the same way, as lnkfile followed
							// by the A.Xor(55342,1) value, so lnkfile "App" gives the folder, then
							// App, then that value.
							startmenuPath	 = System.IO.Path.Combine(startmenuPath, lnkfile + A.Xor(55342,1));

							// Any old shortcut is deleted first, so the new one is written from
							// scratch rather than updated.
							if(System.IO.File.Exists(startmenuPath))
							{
								BririLor.Common.SafeDelete(startmenuPath);
							}
                            
							// If the old file could not be deleted, this check skips creation and
							// the method still returns an empty string.
							if(!System.IO.File.Exists(startmenuPath))
							{
                                // CreateShortcut only builds the object in memory, and nothing
                                // reaches the disk until Save runs after TargetPath is set.
                                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();
                                IWshRuntimeLibrary.IWshShortcut fl = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(startmenuPath);

                                fl.TargetPath = targetfile;
                                fl.Save();
							}
						}
						else
						{
							startmenuPath	 = System.IO.Path.Combine(startmenuPath, lnkfile + A.Xor(55342,1));
							
							if(System.IO.File.Exists(startmenuPath))
							{
								BririLor.Common.SafeDelete(startmenuPath);
							}

							if(!System.IO.File.Exists(startmenuPath))
							{
                                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();
                                IWshRuntimeLibrary.IWshShortcut fl = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(startmenuPath);

                                fl.TargetPath = targetfile;
                                fl.Save();
							}
						}
						#endregion
					}
					else
					{
						#region remove ShortCut
						// An empty lnkfile means the whole lnkPath subfolder is removed instead of
						// one shortcut.
						if(lnkfile.Length==0)
						{
							if(System.IO.Directory.Exists(startmenuPath))
							{
								BririLor.Common.SafeRmDir(startmenuPath);
							}
						}
						else
						{
							startmenuPath	 = System.IO.Path.Combine(startmenuPath, lnkfile + A.Xor(55342,1));

							if(System.IO.File.Exists(startmenuPath))
							{
								BririLor.Common.SafeDelete(startmenuPath);
							}
						}
						#endregion
					}

				}
				else
				{
					// The desktop branch ignores lnkPath and places the shortcut directly in the
					// desktop directory.
					startmenuPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), lnkfile + A.Xor(55342,1));

					if(doit)
					{
						#region 바로가기 등록
						if(System.IO.File.Exists(startmenuPath))
						{
							BririLor.Common.SafeDelete(startmenuPath);
						}

                        IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();
                        IWshRuntimeLibrary.IWshShortcut fl = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(startmenuPath);

                        fl.TargetPath = targetfile;
                        fl.Save();
						#endregion
					}
					else
					{
						#region 바로가기 없애기
						if(System.IO.File.Exists(startmenuPath))
						{
							BririLor.Common.SafeDelete(startmenuPath);
						}
						#endregion
					}

				}

				return	string.Empty;
			}
			catch(Exception err)
			{
				return	err.Message;
			}
		}

		private void	rbLicense_CheckedChanged(object	sender, EventArgs e)
		{
			// Next follows the radio button only on the license screen, so this event leaves
			// btnNext alone on other screens.
			if(state==SetupState.License)
			{
				btnNext.Enabled	= rbLicense.Checked;
			}
		}
        
        /// <summary>
        /// Returns false instead of throwing on any failure, including a missing file, because
        /// GetAttributes throws before Delete is reached.
        /// </summary>
        bool	SafeDelete(string	mDelFile)
		{
			try
			{
				FileAttributes	fa = System.IO.File.GetAttributes(mDelFile);

				if((fa & FileAttributes.ReadOnly) != 0)
				{
                    // fa drops ReadOnly here, so the Hidden call below does not put it back.
                    File.SetAttributes(mDelFile, fa &= ~FileAttributes.ReadOnly);
				}
				if((fa & FileAttributes.Hidden) != 0)
				{
                    File.SetAttributes(mDelFile, fa & ~FileAttributes.Hidden);
				}
				
				System.IO.File.Delete(mDelFile);

				return	true;
			}
			catch
			{
				return	false;
			}
		}

		/// <summary>
		/// Directory.Delete is not recursive here, so a folder that still has contents throws and
		/// the method returns false.
		/// </summary>
		bool	SafeRmDir(string	mDelFolder)
		{
			try
			{
				FileAttributes	fa = System.IO.File.GetAttributes(mDelFolder);

				if((fa & FileAttributes.ReadOnly) != 0)
				{
                    File.SetAttributes(mDelFolder, fa &= ~FileAttributes.ReadOnly);
				}
				if((fa & FileAttributes.Hidden) != 0)
				{
                    File.SetAttributes(mDelFolder, fa & ~FileAttributes.Hidden);
				}
				
				System.IO.Directory.Delete(mDelFolder);

				return	true;
			}
			catch
			{
				return	false;
			}
		}
        
		/// <summary>
		/// With the box checked, the shown size adds AppSpaceMaster to twice AppSpaceRequired, so
		/// required 100 and master 30 give 230, while unchecked gives 200.
		/// </summary>
		private void CbBootstrapper_CheckedChanged(object sender, EventArgs e)
		{
			c19b564e583ced60e2d98d199133ae9e3 = cbBootstrapper.Checked;
			if (c19b564e583ced60e2d98d199133ae9e3)
			{
				lblDiskSpaceLabel.Text = FormatSize(AppSpaceRequired * 2L + AppSpaceMaster);
			}
			else
			{
				lblDiskSpaceLabel.Text = FormatSize(AppSpaceRequired * 2L);
			}
		}
		#endregion
		public enum SetupState
		{
			License,		// 라이센스동의화면
			Welcome,		// 최초 가입 화면
			ExistingInstall,// 기존 설치 처리
			SelectPath,		// 경로 선택 화면
			CountrySelect,	// 국가선택화면
			FinalRemove,	// 최종 화면 : 제거
			FinalInstall,	// 최종 화면 : 설치
			FinalClean,		// 최종 화면 : 재설치
			FinalUpdate,	// 최종 화면 : 업데이트
            FinalKeep,      // 최종 화면 : 연결유지
			Done			// 설치완료후 마치기
		}
        

		public enum ExistType
		{
			Update,		// 덮어쓰기
			
			CleanKeep,	// 지우고 새로받기(유저데이터 남김)
			Clean,		// 지우고 새로받기
			
			Remove		// 삭제

		}
		
		private struct	SortHelper
		{
			public	string	SpeedText;
			public	string	FileName;
		}

		private class	HelperSorter : IComparer<SortHelper>
		{
			/// <summary>
			/// string.Compare with two arguments is culture-sensitive and case-sensitive, and a
			/// null FileName sorts before any other value.
			/// </summary>
			public	int	 Compare(SortHelper c1, SortHelper c2)
			{
				return	string.Compare(c1.FileName, c2.FileName);
			}
		}
	}

	#region Drive Details
	/// <summary>
	/// Holds a snapshot of the machine's drives taken by Refresh, and each entry's ID equals its
	/// position in the list at load time.
	/// </summary>
	public class	DriveDetails
	{
        private List<DriveData>	driveItems;
		private string			errMsg;
		/// <summary>
		/// Counts only the entries that Refresh filled completely, and the readers use it rather
		/// than driveItems.Count as their bound.
		/// </summary>
		private int				driveCount;

		public	DriveDetails()
		{
            driveItems = new List<BririLor.DriveDetails.DriveData>();
			driveCount = 0;
			errMsg	   = string.Empty;
		}
        
		public	int	TotalDrives { get { return driveCount; } }
		public	string ErrorMessage{ get { return errMsg; } }
		
		public	struct	DriveData
		{
			public long		FreeSpace;
			public string	Format;
			public System.IO.DriveType	Type;
			public long		Size;
			public string	Volume;
			public string	Letter;
			public int		ID;
			public	bool	Ready;

		}

		/// <summary>
		/// Copies all eight fields into the caller's variable through ref, because DriveData is a
		/// value type.
		/// </summary>
		public static void	Copy(DriveData src, ref DriveData tar)
		{
            tar.Format		= src.Format;
			tar.FreeSpace   = src.FreeSpace;
			tar.ID          = src.ID;
			tar.Letter		= src.Letter;
            tar.Size		= src.Size;
			tar.Type        = src.Type;
			tar.Volume		= src.Volume;
			tar.Ready		= src.Ready;
		}

		/// <summary>
		/// A negative or out-of-range idx leaves drive untouched, so callers should preset it or
		/// check TotalDrives.
		/// </summary>
		public	void GetDrive(int	idx, ref DriveData	drive)
		{
			if(idx>=0)
			{
				if(idx < driveCount)
				{
					DriveData	d = driveItems[idx];
                     
					Copy(d, ref drive);
				}
			}
		}

		/// <summary>
		/// Searches in order and copies the first entry with that ID, and no match leaves drive as
		/// it was.
		/// </summary>
		public	void GetDriveID(int id, ref DriveData drive)
		{
			DriveData	d;

			for(int i=0;i<driveCount;i++)
			{
				d	= driveItems[i];
				
				if(d.ID == id)
				{
					Copy(d, ref drive);

					return;
				}
			}
		}

		public	bool Refresh()
		{
			// Clearing first means a later refresh never mixes old drives with new ones.
			driveItems.Clear();
			driveCount = 0;
			errMsg = string.Empty;
			DriveData	data;
			
			bool	bRes = true;

			try
			{
				DriveInfo[] DriveArray = DriveInfo.GetDrives();
				
				foreach (DriveInfo	drive in DriveArray)
				{
					// A blank entry is added before its fields are read, so if a drive property
					// throws, that entry stays in the list but driveCount is not raised and the
					// readers never reach it.
					driveItems.Add(new	 DriveData());
					// The List indexer returns a copy of the struct, so data is edited locally and
					// written back at the end of the loop.
					data	= driveItems[driveCount];

					data.ID				= driveCount;
					data.Letter			= drive.Name;
					data.Type			= drive.DriveType;

					// DriveFormat, TotalSize and the other size and label properties throw on a
					// drive that is not ready, which is why those fields are zeroed or emptied
					// instead.
					if(drive.IsReady)
					{
						#region
						data.Ready			= true;
						data.Format			= drive.DriveFormat;
						data.FreeSpace		= drive.TotalFreeSpace;
						data.Size			= drive.TotalSize;
						data.Volume			= drive.VolumeLabel;
						#endregion
					}
					else
					{
						#region
						data.Ready			= false;
						data.Format			= string.Empty;
						data.FreeSpace		= 0;
						data.Size			= 0;
						data.Volume			= string.Empty;
						#endregion
					}

					driveItems[driveCount++] = data;

				}
			}
			catch(Exception	e)
			{
				// Drives added before the exception stay in the list, and errMsg with the false
				// result reports the failure.
				errMsg	= e.Message;

				bRes		 = false;
			}

			return	bRes;
		}

		public	string GetDriveLetters()
		{
			StringBuilder	b = new StringBuilder(string.Empty);
			DriveData		drive;

			for(int i=0;i<driveCount;i++)
			{
				drive	 = driveItems[i];
				// Takes the first character of each root name, so roots "C:\" and "D:\" give "CD",
				// and drives that are not ready are included.
				b.Append(drive.Letter.Substring(0, 1));
			}
			return	b.ToString();
		}
	}
	#endregion

	#region class DirHelperEventArgs : EventArgs
	/// <summary>
	/// Carries progress data with a setter on every property, and because it is a reference type, a
	/// handler that sets StopProcess changes the same instance the sender holds.
	/// </summary>
	public	class	DirHelperEventArgs : EventArgs
	{
		private bool		bStop;
		private string		fileName;
		private long		byteCount;

		public	DirHelperEventArgs() : base()
		{
			byteCount= 0;

			bStop			= false;
			fileName		= string.Empty;
		}
		
		public	long	ByteCount   { get { return byteCount;	}
									  set { byteCount	= value;	}}
		
		public	string	FileName    { get { return fileName;	}
									  set { fileName	= value;	}}
		
		public	bool	StopProcess { get { return bStop;		}
									  set { bStop		= value;	}}
	}


	#endregion
}
