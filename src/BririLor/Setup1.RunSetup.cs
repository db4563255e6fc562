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
			double size = byteCount;
			// Sizes below 1 KB are still printed with three decimals, such as "512.000 bytes".
			if(byteCount < 1024)
				return byteCount.ToString("f3") + " bytes";
			if(byteCount < 1048576)
			{
				// Example: 1536 bytes gives 1.50 KB; 5,368,709,120 bytes falls to the last branch
				// and gives 5.00 GB.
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
			string path = cd06b3b8d22ac262a0dc9dcdf23d169db.Text.Trim();
			if(path.Length == 0)
				return;
			
			try
			{
				string root = Path.GetPathRoot(path);
				// The free space of the last queried root is cached, so editing the folder on the
				// same drive does not query DriveInfo again.
				if(root.Equals(cda12bc4da36d15ad5bb47176b9766323))
				{
					cac94c83ff4e91d4b5bbc45b650ecf072.Text = this.FormatSize(c3801b1bd14ebfa4dbf562cf981bd49fb);
					return;
				}
				else
				{
					try
					{
						DriveInfo drive = new DriveInfo(root);
						// The cache is updated only after DriveInfo succeeds; on failure the
						// cached root is cleared so the next attempt queries again.
						c3801b1bd14ebfa4dbf562cf981bd49fb = drive.AvailableFreeSpace;
						cda12bc4da36d15ad5bb47176b9766323 = root;
						cac94c83ff4e91d4b5bbc45b650ecf072.Text = this.FormatSize(drive.AvailableFreeSpace);
						return;
					}
					catch {}
					// Reached only when DriveInfo throws, such as for a root that is not a ready
					// drive.
					cda12bc4da36d15ad5bb47176b9766323 = string.Empty;
					cac94c83ff4e91d4b5bbc45b650ecf072.Text = "invalid";
				}
			}
			catch
			{
				cda12bc4da36d15ad5bb47176b9766323 = string.Empty;
				cac94c83ff4e91d4b5bbc45b650ecf072.Text = "invalid";
			}
		}

		// Completion folder for all completion options
		private void ShowCompletion()
		{
			// Setting the state to Done first marks the wizard as finished before the controls are
			// switched.
			c8ee138e79d25c15a4820fa63e1738ab0 = SetupState.Done;
			c7cbdf2a82a654243000e617b0cf0125f.Visible = true;
			cc0d8bd73df40d91531a0802e435c9138.Visible = false;
			c7cbdf2a82a654243000e617b0cf0125f.Text = c597631cede9a225dce9c1fe1bf017a63[11]; // Close
			c9384105aa17f17a1c1eaffaa281dfd23.Visible = false;
			cc78271779ddcd1440525883c5f2481d0.Text = c597631cede9a225dce9c1fe1bf017a63[9];
			cf0058cd9cf16c119ac1ce23c13321d96.Visible = false;
			cf98692b046d0fc47e4712655b4ed6f59.Visible = false;
			c34580242b0e830c01bad93cd72f7072e.Visible = false;
			ce274a5f439ce69c869f283ee3b2dc868.Visible = false;
			c704401d387d93c1e59e6065c73512274.Visible = false;
			c8adf9b8ac9206c42b615a65f61050071.Visible = false;
			c69db9ab5ae50279daaf8ab09793723de.Visible = false;
			c4425386eea8320904cf4148602dc1d86.Visible = false;
			cc1d36eb89d1d93bcdfdc8cbef95c8313.Visible = false;
			cd06b3b8d22ac262a0dc9dcdf23d169db.Visible = false;
			c06ab40d05204132daed32a1243af3789.Visible = false;
			cb2370e64b6d8d89608d483b1ce80c415.Visible = false;
			// The title label is moved to line up with the completion panel, which is shown below.
			cc78271779ddcd1440525883c5f2481d0.Left = c5e4e903b57b24f98b25ddd34770503af.Left;
			c811e27ffe8519ceb616aab555175b9e8.Left = 0;
			cbd89485b0c3ae7cf1e39b0f5eb9803b9.Visible = false;
			c81195e6084bdc34f7673f4afb371b071.Visible = false;
			c26b9a40105f2618f4d7c91c5c1ba5e8b.Visible = false;
			cac94c83ff4e91d4b5bbc45b650ecf072.Visible = false;
			c56d10865fa7d0960023ca4fe2948dec9.Visible = true;
			c5e4e903b57b24f98b25ddd34770503af.Visible = true;
			c811e27ffe8519ceb616aab555175b9e8.Visible = true;
			cdf435ac00233bee71b561976006bfa3f.Text = c597631cede9a225dce9c1fe1bf017a63[15];
		}

		// Process the progress bar settings.
		private void UpdateProgress(int percent)
		{
			// Re-entry guard: Application.DoEvents in RunSetup can pump messages while a redraw is
			// in progress, so a nested call must not draw over the same bitmap.
			if(c8641772f5a35500cc14c7e5be7e1dc2a)
				return;
			
			// Skipping an unchanged percent avoids a redraw and Refresh per call when progress is
			// reported faster than it advances.
			if(percent == c7e1c6e5308586f5d936665b81e5c8ad8)
				return;

			c7e1c6e5308586f5d936665b81e5c8ad8 = percent;
			c8641772f5a35500cc14c7e5be7e1dc2a = true;
			Font percentFont = new Font("Arial", 14, FontStyle.Bold);		// Percent font
			var graphics = Graphics.FromImage(this.ceb45e3037407f044f5c8dada797666d6);
			graphics.PageUnit = GraphicsUnit.Pixel;
			Brush emptyBrush = new SolidBrush(Color.FromKnownColor(KnownColor.RoyalBlue));		// No Progress Brush
			Brush fillBrush = new SolidBrush(Color.FromKnownColor(KnownColor.MidnightBlue));	// Progress Brush
			Brush textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.White));			// Percent font brush
			int left, top;
			int width = cc0d8bd73df40d91531a0802e435c9138.Width - 2;	// Don't include the border
			int height = cc0d8bd73df40d91531a0802e435c9138.Height - 2;	// Don't include the border
			double filled = (double)width;
			// Example: with an inner width of 198 and percent 37, 198 * 37 / 100 = 73.26, which
			// rounds to a filled width of 73 pixels.
			filled = (((double)width * (double)percent) / 100.0);
			int fillWidth = (int)Math.Round(filled, 0);
			// Clamping keeps a percent below 0 or above 100 from drawing outside the border;
			// fillWidth stays within 0..width.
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
				// The empty part starts right after the filled part, offset by the one-pixel
				// border, so the two rectangles tile the inner area without overlap.
				left = fillWidth + 1;
				top = 1;
				graphics.FillRectangle(emptyBrush, new Rectangle(left, top, emptyWidth, height - 1));
			}
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap; 
			format.Trimming = StringTrimming.None; 
			format.LineAlignment = StringAlignment.Center;   
			format.Alignment = StringAlignment.Center;  
			graphics.DrawString(percent.ToString() + " %", percentFont, textBrush, new Rectangle(1, 1, width - 1, height - 1), format);
			emptyBrush.Dispose();
			fillBrush.Dispose();
			textBrush.Dispose();
			format.Dispose();
			percentFont.Dispose();
			graphics.Dispose();
			cc0d8bd73df40d91531a0802e435c9138.Refresh();
			c8641772f5a35500cc14c7e5be7e1dc2a = false;
		}

		// Run the setup process for the selected state
		private void RunSetup()
		{
			c7cbdf2a82a654243000e617b0cf0125f.Visible = false;
			c9384105aa17f17a1c1eaffaa281dfd23.Visible = false;
			cf98692b046d0fc47e4712655b4ed6f59.Visible = false;
			c34580242b0e830c01bad93cd72f7072e.Visible = false;
			ce274a5f439ce69c869f283ee3b2dc868.Visible = false;
			c704401d387d93c1e59e6065c73512274.Visible = false;
			c8adf9b8ac9206c42b615a65f61050071.Visible = false;
			c69db9ab5ae50279daaf8ab09793723de.Visible = false;
			c4425386eea8320904cf4148602dc1d86.Visible = false;
			cc1d36eb89d1d93bcdfdc8cbef95c8313.Visible = false;
			cd06b3b8d22ac262a0dc9dcdf23d169db.Visible = false;
			c06ab40d05204132daed32a1243af3789.Visible = false;
			cbd89485b0c3ae7cf1e39b0f5eb9803b9.Visible = false;
			c81195e6084bdc34f7673f4afb371b071.Visible = false;
			c26b9a40105f2618f4d7c91c5c1ba5e8b.Visible = false;
			cac94c83ff4e91d4b5bbc45b650ecf072.Visible = false;
			cb2370e64b6d8d89608d483b1ce80c415.Left = c7cbdf2a82a654243000e617b0cf0125f.Left;
			this.UpdateProgress(0);
			cc78271779ddcd1440525883c5f2481d0.Text = c597631cede9a225dce9c1fe1bf017a63[10];	// Progress
			cc0d8bd73df40d91531a0802e435c9138.Visible = true;
			// Only removal shows the uninstalling text; every other state is labelled as
			// installing.
			if(c8ee138e79d25c15a4820fa63e1738ab0 == SetupState.FinalRemove)
				cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[4]; // Uninstalling...
			else
				cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[3]; // Installing...
			cf0058cd9cf16c119ac1ce23c13321d96.Visible = true;
			// This flag is cleared on every exit path below, including the removal path and the
			// error path, before the form closes.
			this.ceca59bb3e2a4bd68924453db93c2687a = true;
			try
			{
				switch(c8ee138e79d25c15a4820fa63e1738ab0)
				{
					case SetupState.FinalInstall:
					case SetupState.FinalClean:
						this.cb4946d044b1f4b85684e0b17c3e836d4();
						// The step called above signals failure through this field instead of
						// throwing, so it is checked after each step.
						if(c8699434598169da1e08bb16f5baf61bd)
							throw new Exception(c597631cede9a225dce9c1fe1bf017a63[24]);

						cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[5];
						Application.DoEvents();
						this.ValidatePackage();
						if(c8699434598169da1e08bb16f5baf61bd)
							throw new Exception(c597631cede9a225dce9c1fe1bf017a63[24]);
						
						cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[6];
						this.c12de8664a7b58d15ea0793060c26341e();				// Done - show completion
						break;
					
					case SetupState.FinalKeep:
						this.cb4946d044b1f4b85684e0b17c3e836d4();
						if(c8699434598169da1e08bb16f5baf61bd)
							throw new Exception(c597631cede9a225dce9c1fe1bf017a63[24]);

						cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[5];
						Application.DoEvents();
						ValidatePackage();
						if(c8699434598169da1e08bb16f5baf61bd)
							throw new Exception(c597631cede9a225dce9c1fe1bf017a63[24]);
						
						cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[6];
						c12de8664a7b58d15ea0793060c26341e();			// Done - show completion
						break;

					case SetupState.FinalRemove:
						this.cb4946d044b1f4b85684e0b17c3e836d4();
						if(c8699434598169da1e08bb16f5baf61bd)
							throw new Exception(c597631cede9a225dce9c1fe1bf017a63[25]);
						
						// The result of the folder removal is not checked; the remaining steps and
						// the information message run either way.
						bool removed = Common.SafeRmDir(this.cfd96701266f1b560ad67e7c33bfebda5);
						this.c974061a1350f72f940786cd4d0ff0bd3();
						this.c5bcf7df964068f53e316d810321bb35f();
						c96e53dbcdd390f7f21b7ce39c3fb29f8.ShowInfo(c597631cede9a225dce9c1fe1bf017a63[26], c597631cede9a225dce9c1fe1bf017a63[27], this);
						this.ceca59bb3e2a4bd68924453db93c2687a = false;
						// Removal closes the form directly and returns, so ShowCompletion is never
						// reached for this state.
						this.Close();
						return;

					case SetupState.FinalUpdate:
						// Update reads the manifest but, unlike the other states, does not run the
						// first step before validation.
						this.LoadUpdateManifest();
						
						cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[5];
						Application.DoEvents();
						ValidatePackage();
						if(c8699434598169da1e08bb16f5baf61bd)
							throw new Exception(c597631cede9a225dce9c1fe1bf017a63[24]);
						
						cf0058cd9cf16c119ac1ce23c13321d96.Text = c597631cede9a225dce9c1fe1bf017a63[6];
						this.c12de8664a7b58d15ea0793060c26341e();			// Done - show completion
						break;
				}
				
				// Only the Install, Clean, Keep and Update states reach here; any other state
				// shows completion without doing any work.
				this.ceca59bb3e2a4bd68924453db93c2687a = false;
				ShowCompletion();
			}
			catch(Exception ex)
			{
				this.ceca59bb3e2a4bd68924453db93c2687a = false;
				c96e53dbcdd390f7f21b7ce39c3fb29f8.ShowError(c597631cede9a225dce9c1fe1bf017a63[30], ex.Message, this);
				this.Close();
			}
		}

	    // Get the list of files in the manifest to delete.
		private void LoadUpdateManifest()
		{
			DataStore store = null;
			
			try
			{
				string controlFile = Path.Combine(this.cfd96701266f1b560ad67e7c33bfebda5, "controls.dat");
				// With no control file, nothing is added and the update continues with empty
				// lists.
				if(File.Exists(controlFile))
				{
					store = new DataStore(controlFile, DataStore.StorageType.UpdateControl);
					// The key values must be set before Open, which reads the file with them.
					store.SetVec(c96e53dbcdd390f7f21b7ce39c3fb29f8.PNBK, c96e53dbcdd390f7f21b7ce39c3fb29f8.PNCK, false);
					if(store.Open() == false)
						throw new Exception("unable to open data file");
					
					// Each record is read in a fixed order: type, name, size, date, manual flag.
					// Reading one field out of order shifts all later records.
					int count = store.ReadInteger();
					for(int i = 0; i < count; i++)
					{
						// The three lists are appended in parallel, so index i in each refers to
						// the same manifest entry.
						this.cb17b9e0cf007af05a82588160ed30539.Add((Constants.UpdateType)store.ReadInteger());
						this.c50bf9943203973f1e38fbde9acc42241.Add(store.ReadEString());
						// Size and date are read only to advance past them; they are not kept.
						int fileSize = store.ReadInteger();	// File size
						int fileDate = store.ReadInteger();	// File date
						this.c6d952a55396ee1ca2ce857acfd5bbadc.Add(store.ReadBool());		// A manual file
					}
					store.Close();
				}
			}
			catch(Exception ex)
			{
				if(store != null)
					store.Close();
				// Rethrowing with "throw ex" resets the stack trace to this method; RunSetup only
				// shows ex.Message, so the lost trace is not displayed anyway.
				throw ex;
			}
		}
	}
}
