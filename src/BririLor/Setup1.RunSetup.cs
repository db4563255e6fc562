/*
 * Runs the working phase of a setup wizard form. RunSetup hides the option controls, shows a drawn
 * progress bar and status text, then runs the steps for the current SetupState, ending in
 * ShowCompletion or in closing the form after an error or a removal. UpdateProgress paints the
 * percentage into the image BI shown by dbPicBox1. InstallPath_Changed caches free space per drive
 * root in restoreDrive and restoreTotalFree, and LoadUpdateManifest fills three parallel lists
 * from controls.dat for the update path.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using GarroTix;

namespace BririLor
{
	public partial class Setup1 : System.Windows.Forms.Form
	{
		// Helper for getAvailableSpace
		private string FormatSize(long byteCount)
		{
			// Thresholds are powers of 1024, so 1536 bytes gives "1.50 KB", while 512 stays in
			// bytes as "512.000 bytes".
			double size = byteCount;
			if(byteCount < 1024)
				return byteCount.ToString("f3") + " bytes";
			if(byteCount < 1048576)
			{
				size /= 1024.0;
				return size.ToString("f2") + " KB";
			}
			if(byteCount < 1073741824)
			{
				size /= 1048576.0;
				return size.ToString("f2") + " MB";
			}
			size /= 1073741824.0;
			return size.ToString("f2") + " GB";
		}

		// Occurs when the path text box loses focus or enter key is pressed
		private void InstallPath_Changed(object sender, EventArgs e)
		{
			string path = txtPath.Text.Trim();
			if(path.Length == 0)
				return;
			
			try
			{
				// For "C:\Apps" the root is "C:\"; invalid path text makes this throw, which the
				// outer catch turns into "invalid".
				string root = Path.GetPathRoot(path);
				// Same root as the last successful query, so the cached free space is shown
				// without querying the drive again.
				if(root.Equals(restoreDrive))
				{
					lblDiskSpace.Text = this.FormatSize(restoreTotalFree);
					return;
				}
				else
				{
					try
					{
						// The cache fields are only set after DriveInfo succeeds, so a failed
						// drive never leaves a stale root paired with its size.
						DriveInfo drive = new DriveInfo(root);
						restoreTotalFree = drive.AvailableFreeSpace;
						restoreDrive = root;
						lblDiskSpace.Text = this.FormatSize(drive.AvailableFreeSpace);
						return;
					}
					catch {}
					// Reached only when the drive query threw; clearing restoreDrive forces the
					// next edit to query again.
					restoreDrive = string.Empty;
					lblDiskSpace.Text = "invalid";
				}
			}
			catch
			{
				restoreDrive = string.Empty;
				lblDiskSpace.Text = "invalid";
			}
		}

		// Completion folder for all completion options
		private void ShowCompletion()
		{
			// Leaves only the finishing controls visible: the Next button relabelled as Close, the
			// two shortcut checkboxes and pbFinal.
			state = SetupState.Done;
			btnNext.Visible = true;
			dbPicBox1.Visible = false;
			btnNext.Text = formText[11]; // Close
			btnBack.Visible = false;
			lblWelcome.Text = formText[9];
			m_lblStatus.Visible = false;
			rbExistingClean.Visible = false;
			rbExistingCleanKeep.Visible = false;
			rbRemove.Visible = false;
			rbUpdate.Visible = false;
			lbExtractFiles.Visible = false;
			btnSelectAll.Visible = false;
			cbBootstrapper.Visible = false;
			btnSelectNone.Visible = false;
			txtPath.Visible = false;
			btnBrowse.Visible = false;
			m_btnCancel.Visible = false;
			lblWelcome.Left = chkBririLorDesk.Left;
			pbFinal.Left = 0;
			lblPathTitle.Visible = false;
			lblDiskSpaceLabel.Visible = false;
			lblPathInfo.Visible = false;
			lblDiskSpace.Visible = false;
			chkBririLorStart.Visible = true;
			chkBririLorDesk.Visible = true;
			pbFinal.Visible = true;
			lblHeading.Text = formText[15];
		}

		// Process the progress bar settings.
		private void UpdateProgress(int percent)
		{
			// busy blocks a nested call while Refresh below is repainting.
			if(busy)
				return;
			
			// Skips redrawing when the value has not changed since the last paint.
			if(percent == lastPercent)
				return;

			lastPercent = percent;
			busy = true;
			Font percentFont = new Font("Arial", 14, FontStyle.Bold);		// Percent font
			var graphics = Graphics.FromImage(this.BI);
			graphics.PageUnit = GraphicsUnit.Pixel;
			Brush emptyBrush = new SolidBrush(Color.FromKnownColor(KnownColor.RoyalBlue));		// No Progress Brush
			Brush fillBrush = new SolidBrush(Color.FromKnownColor(KnownColor.MidnightBlue));	// Progress Brush
			Brush textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.White));			// Percent font brush
			int left, top;
			// One pixel of border on each side is excluded, and drawing starts at offset 1.
			int width = dbPicBox1.Width - 2;	// Don't include the border
			int height = dbPicBox1.Height - 2;	// Don't include the border
			double filled = (double)width;
			// For example a width of 200 at 37 percent gives 74 filled pixels; the clamps below
			// cover percents outside 0 to 100.
			filled = (((double)width * (double)percent) / 100.0);
			int fillWidth = (int)Math.Round(filled, 0);
			if(fillWidth < 0)
				fillWidth = 0;
			if(fillWidth > width)
				fillWidth = width;
			if(fillWidth > 0)
			{
				left = 1;
				top = 1;
				graphics.FillRectangle(fillBrush, new Rectangle(left, top, fillWidth, height - 1));
			}
			int emptyWidth = width - fillWidth;
			if(emptyWidth > 0)
			{
				// The unfilled part starts right after the filled part, so together they span the
				// whole inner width.
				left = fillWidth + 1;
				top = 1;
				graphics.FillRectangle(emptyBrush, new Rectangle(left, top, emptyWidth, height - 1));
			}
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap; 
			format.Trimming = StringTrimming.None; 
			format.LineAlignment = StringAlignment.Center;   
			format.Alignment = StringAlignment.Center;  
			// The percent text is centred over both fills.
			graphics.DrawString(percent.ToString() + " %", percentFont, textBrush, new Rectangle(1, 1, width - 1, height - 1), format);
			emptyBrush.Dispose();
			fillBrush.Dispose();
			textBrush.Dispose();
			format.Dispose();
			percentFont.Dispose();
			graphics.Dispose();
			// Forces the picture box to repaint now with the updated image.
			dbPicBox1.Refresh();
			busy = false;
		}

		// Run the setup process for the selected state
		private void RunSetup()
		{
			btnNext.Visible = false;
			btnBack.Visible = false;
			rbExistingClean.Visible = false;
			rbExistingCleanKeep.Visible = false;
			rbRemove.Visible = false;
			rbUpdate.Visible = false;
			lbExtractFiles.Visible = false;
			btnSelectAll.Visible = false;
			cbBootstrapper.Visible = false;
			btnSelectNone.Visible = false;
			txtPath.Visible = false;
			btnBrowse.Visible = false;
			lblPathTitle.Visible = false;
			lblDiskSpaceLabel.Visible = false;
			lblPathInfo.Visible = false;
			lblDiskSpace.Visible = false;
			// The cancel button takes the place of the now hidden Next button.
			m_btnCancel.Left = btnNext.Left;
			this.UpdateProgress(0);
			lblWelcome.Text = formText[10];	// Progress
			dbPicBox1.Visible = true;
			if(state == SetupState.FinalRemove)
				m_lblStatus.Text = formText[4]; // Uninstalling...
			else
				m_lblStatus.Text = formText[3]; // Installing...
			m_lblStatus.Visible = true;
			// Every exit path below sets m_bExiting back to false before completion or Close.
			this.m_bExiting = true;
			try
			{
				// Install, clean and keep run the same sequence; update loads the manifest instead
				// of preparing a removal.
				switch(state)
				{
					case SetupState.FinalInstall:
					case SetupState.FinalClean:
						this.OnPrepareRemove();
						// m_bCancel is checked between steps; the throw sends control to the
						// catch, which shows the message and closes the form.
						if(m_bCancel)
							throw new Exception(formText[24]);

						m_lblStatus.Text = formText[5];
						// Processes pending window messages so the new status text paints before
						// the next step.
						Application.DoEvents();
						this.ValidatePackage();
						if(m_bCancel)
							throw new Exception(formText[24]);
						
						m_lblStatus.Text = formText[6];
						this.ApplyPatch();				// Done - show completion
						break;
					
					case SetupState.FinalKeep:
						this.OnPrepareRemove();
						if(m_bCancel)
							throw new Exception(formText[24]);

						m_lblStatus.Text = formText[5];
						Application.DoEvents();
						ValidatePackage();
						if(m_bCancel)
							throw new Exception(formText[24]);
						
						m_lblStatus.Text = formText[6];
						ApplyPatch();			// Done - show completion
						break;

					// Removal deletes m_sExePath, updates the entry and links, then closes the
					// form without reaching ShowCompletion.
					case SetupState.FinalRemove:
						this.OnPrepareRemove();
						if(m_bCancel)
							throw new Exception(formText[25]);
						
						Common.SafeRmDir(this.m_sExePath);
						this.UpdateApplicationEntry();
						this.PrepareLinks();
						setting.ShowInfo(formText[26], formText[27], this);
						this.m_bExiting = false;
						this.Close();
						return;

					case SetupState.FinalUpdate:
						this.LoadUpdateManifest();
						
						m_lblStatus.Text = formText[5];
						Application.DoEvents();
						ValidatePackage();
						if(m_bCancel)
							throw new Exception(formText[24]);
						
						m_lblStatus.Text = formText[6];
						this.ApplyPatch();			// Done - show completion
						break;
				}
				
				this.m_bExiting = false;
				ShowCompletion();
			}
			catch(Exception ex)
			{
				// Any failure from the steps or a cancel ends here.
				this.m_bExiting = false;
				setting.ShowError(formText[30], ex.Message, this);
				this.Close();
			}
		}

	    // Get the list of files in the manifest to delete.
		private void LoadUpdateManifest()
		{
			// A missing controls.dat leaves the lists unchanged and raises no error.
			DataStore store = null;
			
			try
			{
				string controlFile = Path.Combine(this.m_sExePath, "controls.dat");
				if(File.Exists(controlFile))
				{
					store = new DataStore(controlFile, DataStore.StorageType.UpdateControl);
					store.SetVec(setting.PNBK, setting.PNCK, false);
					if(store.Open() == false)
						throw new Exception("unable to open data file");
					
					// Each record holds an update type, a string, a size, a date and a bool; size
					// and date are read only to advance past them.
					int count = store.ReadInteger();
					for(int i = 0; i < count; i++)
					{
						// The three lists grow together, so one index refers to the same record in
						// each.
						this._PatchChangeList.Add((Constants.UpdateType)store.ReadInteger());
						this._PatchFileLst.Add(store.ReadEString());
						int fileSize = store.ReadInteger();	// File size
						int fileDate = store.ReadInteger();	// File date
						this._IsInfoEditLst.Add(store.ReadBool());		// A manual file
					}
					store.Close();
				}
			}
			catch(Exception ex)
			{
				// The store is closed before the exception passes on to RunSetup's catch.
				if(store != null)
					store.Close();
				throw ex;
			}
		}
	}
}
