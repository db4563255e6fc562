/*
 * Drives a wizard form that installs, updates, cleanly reinstalls or removes the application.
 * btnNext_Click and btnBack_Click set currentStep, and RefreshStep shows that page's controls.
 * Form1_Load first reads EzSetup.dat (countries, build records, app folder names, license text)
 * and then EzStamp.lic, sizes the package and looks for an existing install. On a final page
 * Execute runs PurgeExisting, ValidatePackage and PerformInstall, or the removal steps.
 * ValidatePackage unpacks EzData.zip into ~~TEMP and checks it against Patch.dat. The stopJob
 * flag, set by Cancel, is polled between and inside these phases, and while installing is true the
 * form cannot close.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using GarroTix;
using Xceed.Zip;
using Xceed.FileSystem;
using Xceed.Compression;
using Xceed.Ftp;

namespace EzStamp
{
	/// <summary>
	/// One form holds all wizard state in fields. Every handler runs on the UI thread, and long
	/// work stays responsive only through the Application.DoEvents calls spread through the install
	/// code.
	/// </summary>
	public class Setup1: System.Windows.Forms.Form
	{
		#region "Private class data and methods"

		/// <summary>
		/// One country entry read from EzSetup.dat. DataName is compared, case-sensitively, with an
		/// upper-cased .SDF file name, so only an upper-case DataName can ever match. Desc is the
		/// text shown in clbFiles.
		/// </summary>
		private struct Country
		{
			public string DataName;
			public string Desc;
		}

		private const bool		DEBUGMODE = false;
		/// <summary>
		/// Both messages are thrown as exception text when stopJob is seen, so the catch in Execute
		/// shows them in its error box and closes the form.
		/// </summary>
		private const string	INSTALLCANCELLED = "EzStamp installation has been cancelled.";
		private const string	REMOVALSTOPPED = "EzStamp removal has been stopped.";
		/// <summary>
		/// Appended to C:\ in RefreshStep to make the default path when there is neither an earlier
		/// installPath nor an existingPath.
		/// </summary>
		private const string	EZPATH = "GarroTix2010\\EzStamp8";

		/// <summary>
		/// The pages follow btnNext_Click's routing, not this declaration order: License, Welcome,
		/// SelectPath, then ExistingInstall if a version-8 install was found, then CountrySelect
		/// (or FinalRemove), then one Final* page, and finally Done, which Finished sets.
		/// </summary>
		public enum SetupState { License, Welcome, ExistingInstall, SelectPath, CountrySelect, FinalRemove, FinalInstall, FinalClean, FinalUpdate, FinalKeep, Done }
		/// <summary>
		/// Chosen on the ExistingInstall page. Update leads to FinalUpdate, CleanKeep to FinalKeep,
		/// Clean to FinalClean and Remove to FinalRemove. The constructor starts it at Update.
		/// </summary>
		public enum ExistType { Update, CleanKeep, Clean, Remove }

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// True only while UpdatePBar is drawing, so a nested call made during that time returns
		/// without drawing.
		/// </summary>
		private bool			busy;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Label lblBottom;
		private System.Windows.Forms.Label lblTop;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.PictureBox pb1;
		private System.Windows.Forms.RadioButton rbUpdate;
		private System.Windows.Forms.RadioButton rbCleanKeep;
		private System.Windows.Forms.RadioButton rbClean;
		private System.Windows.Forms.CheckedListBox clbFiles;
		private System.Windows.Forms.Button btnAll;
		private System.Windows.Forms.Button btnNone;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.FolderBrowserDialog dlgBrowse;
		private System.Windows.Forms.Label lblFree1;
		private System.Windows.Forms.Label lblSpace1;
		private System.Windows.Forms.Label lblFree2;
		private System.Windows.Forms.Label lblSpace2;
		private System.Windows.Forms.RadioButton rbRemove;
		private System.Windows.Forms.PictureBox pbFinal;
		private System.Windows.Forms.CheckBox chkShortcut;
		private System.Windows.Forms.CheckBox chkReadme;
		private System.Windows.Forms.RichTextBox rtbLic;
		private System.Windows.Forms.RadioButton rbAccept;
		private System.Windows.Forms.RadioButton rbReject;
		private GarroTix.Controls.DBPicBox pbProgress;

		/// <summary>
		/// Folder names read from EzSetup.dat. PurgeExisting deletes only those top-level folders
		/// of the install path whose names are in this list.
		/// </summary>
		private System.Collections.Generic.List<string>		appFolders;
		/// <summary>
		/// Built once in Form1_Load with a white one-pixel frame and set as pbProgress.Image.
		/// UpdatePBar paints only inside the frame, so the frame survives every redraw.
		/// </summary>
		private Bitmap				pBar;
		/// <summary>
		/// Filled by Common.ReadPatchFile in ValidatePackage. PerformInstall walks BlobNames and
		/// reads BlobSizes, UpdateTypes and UpdateDates, so ValidatePackage must have run first.
		/// </summary>
		private Structures.PatchFile patch;
		private TreeHelper			tree;
		/// <summary>
		/// Page texts, picked by index: 0 Welcome, 1 ExistingInstall, 2 CountrySelect, 3
		/// SelectPath, 4 FinalInstall, 5 FinalRemove, 6 FinalUpdate, 7 FinalKeep, 8 FinalClean, 9
		/// Done, 10 running. The Add order in the constructor must keep these positions.
		/// </summary>
		System.Collections.Generic.List<string>				topText;
		private SetupState			currentStep;
		private ExistType			existType;
		
		private AppSettings			app;

		/// <summary>
		/// Set from txtPath when SelectPath is accepted. Every folder and file the install creates,
		/// deletes or compares is found under it.
		/// </summary>
		private string				installPath;
		/// <summary>
		/// Registry AppPath, or else the first fixed-drive folder found by the scan in Form1_Load.
		/// It is used only as the default shown on the SelectPath page.
		/// </summary>
		private string				existingPath;
		
		/// <summary>
		/// True from the start of Execute until it finishes or fails. While it is true,
		/// Setup1_FormClosing refuses to close and Cancel asks before stopping instead of closing.
		/// </summary>
		private bool				installing;

		private System.Collections.Generic.List<Country>		countries;
		/// <summary>
		/// Build records from EzSetup.dat. SelectPath treats the last record as the version of the
		/// package being installed, and matches the others against an installed EzStamp.exe.
		/// </summary>
		private System.Collections.Generic.List<Structures.EXEBuildInfo> buildInfo;
		/// <summary>
		/// Sum of every EzData.zip entry plus every .SDF file in the setup DB or DemoDB folder.
		/// UpdateProgress divides by it, and SelectPath shows twice this figure as the space
		/// required.
		/// </summary>
		private long				installSize;
		/// <summary>
		/// Free bytes on the drive root held in lastRoot. An empty lastRoot means there is no valid
		/// reading, and the Next check then asks the user.
		/// </summary>
		private long				freeSpace;
		private string				lastRoot;

		/// <summary>
		/// Set while SelectPath is checked. Only haveEz true together with majorVersion 8 opens the
		/// ExistingInstall page; any other result is treated as a new install.
		/// </summary>
		private bool				haveEz;
		private int					majorVersion;
		private int					minorVersion;

		/// <summary>
		/// Set only by the Cancel button and never cleared, so once the job stops the form closes
		/// through the error path.
		/// </summary>
		private bool				stopJob;
		/// <summary>
		/// Running byte total for the progress bar. PerformInstall seeds it and adds to it as
		/// blobs, files and countries are handled.
		/// </summary>
		private long				installed;

		/// <summary>
		/// Last percent drawn. It starts at -1 so the first UpdatePBar(0) is not skipped as
		/// unchanged.
		/// </summary>
		private int					curPerc;
		private string				licText;
		/// <summary>
		/// From EzSetup.dat. It selects the DemoDB or DB folders throughout, and ValidatePackage
		/// rejects a package whose Trial flag differs.
		/// </summary>
		private bool				trial;
		/// <summary>
		/// Upper-cased names of the .SDF files already in the target country folder, gathered by
		/// ValidatePackage. PerformInstall keeps a .UPC blob only when its name is in this list.
		/// </summary>
		private System.Collections.Generic.List<string>		currentCountries;
		/// <summary>
		/// Upper-cased country names that have a shipped .SDF, added in the same order as the
		/// clbFiles items so one index serves both lists.
		/// </summary>
		private System.Collections.Generic.List<string>		availCountries;
		private System.Collections.Generic.List<string>		selCountries;

		/// <summary>
		/// curTypes, curDates and curReplace are parallel lists read from EzStamp.upd by
		/// GetCurrentInfo, one index per record. Outside FinalUpdate they stay empty, so every
		/// component counts as new.
		/// </summary>
		private System.Collections.Generic.List<Constants.UpdateType>		curTypes;
		private System.Collections.Generic.List<string>		curDates;
		private System.Collections.Generic.List<bool>			curReplace;

		private class SortCompare : System.Collections.Generic.IComparer<Country>
		{
			/// <summary>
			/// Orders countries by Desc with culture-sensitive string.Compare, giving a negative,
			/// zero or positive result.
			/// </summary>
			public int Compare(Country c1, Country c2)
			{
				return string.Compare(c1.Desc, c2.Desc);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout. Several page controls share positions (rtbLic, clbFiles, txtPath), and
		/// RefreshStep switches between them by visibility. btnNext starts disabled and rbReject
		/// starts checked, so the license must be accepted before Next works.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Setup1));
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.lblBottom = new System.Windows.Forms.Label();
			this.lblTop = new System.Windows.Forms.Label();
			this.lblHeading = new System.Windows.Forms.Label();
			this.pb1 = new System.Windows.Forms.PictureBox();
			this.rbUpdate = new System.Windows.Forms.RadioButton();
			this.rbCleanKeep = new System.Windows.Forms.RadioButton();
			this.rbClean = new System.Windows.Forms.RadioButton();
			this.clbFiles = new System.Windows.Forms.CheckedListBox();
			this.btnAll = new System.Windows.Forms.Button();
			this.btnNone = new System.Windows.Forms.Button();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.dlgBrowse = new System.Windows.Forms.FolderBrowserDialog();
			this.lblFree1 = new System.Windows.Forms.Label();
			this.lblSpace1 = new System.Windows.Forms.Label();
			this.lblFree2 = new System.Windows.Forms.Label();
			this.lblSpace2 = new System.Windows.Forms.Label();
			this.rbRemove = new System.Windows.Forms.RadioButton();
			this.pbFinal = new System.Windows.Forms.PictureBox();
			this.chkShortcut = new System.Windows.Forms.CheckBox();
			this.chkReadme = new System.Windows.Forms.CheckBox();
			this.pbProgress = new GarroTix.Controls.DBPicBox();
			this.rtbLic = new System.Windows.Forms.RichTextBox();
			this.rbAccept = new System.Windows.Forms.RadioButton();
			this.rbReject = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.pb1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbFinal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbProgress)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.SkyBlue;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Location = new System.Drawing.Point(19, 52);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(200, 6);
			this.panel1.TabIndex = 4;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.SkyBlue;
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Location = new System.Drawing.Point(371, 293);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(200, 6);
			this.panel2.TabIndex = 8;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(12, 311);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(203, 19);
			this.label1.TabIndex = 7;
			this.label1.Text = "Copyright © GarroTix 2001";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(342, 309);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnBack
			// 
			this.btnBack.Location = new System.Drawing.Point(453, 309);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(75, 23);
			this.btnBack.TabIndex = 1;
			this.btnBack.Text = "< Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.Enabled = false;
			this.btnNext.Location = new System.Drawing.Point(554, 309);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(75, 23);
			this.btnNext.TabIndex = 0;
			this.btnNext.Text = "Next >";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// lblBottom
			// 
			this.lblBottom.BackColor = System.Drawing.Color.Transparent;
			this.lblBottom.Font = new System.Drawing.Font("Arial", 8.25F);
			this.lblBottom.ForeColor = System.Drawing.Color.White;
			this.lblBottom.Location = new System.Drawing.Point(16, 221);
			this.lblBottom.Name = "lblBottom";
			this.lblBottom.Size = new System.Drawing.Size(635, 64);
			this.lblBottom.TabIndex = 6;
			this.lblBottom.Text = resources.GetString("lblBottom.Text");
			this.lblBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTop
			// 
			this.lblTop.BackColor = System.Drawing.Color.Transparent;
			this.lblTop.Font = new System.Drawing.Font("Arial", 9.75F);
			this.lblTop.ForeColor = System.Drawing.Color.White;
			this.lblTop.Location = new System.Drawing.Point(17, 68);
			this.lblTop.Name = "lblTop";
			this.lblTop.Size = new System.Drawing.Size(618, 68);
			this.lblTop.TabIndex = 5;
			this.lblTop.Text = "holder";
			// 
			// lblHeading
			// 
			this.lblHeading.AutoSize = true;
			this.lblHeading.BackColor = System.Drawing.Color.Transparent;
			this.lblHeading.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			this.lblHeading.ForeColor = System.Drawing.Color.White;
			this.lblHeading.Location = new System.Drawing.Point(9, 7);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(319, 36);
			this.lblHeading.TabIndex = 3;
			this.lblHeading.Text = "EzStamp v8.0 Setup";
			// 
			// pb1
			// 
			this.pb1.Image = ((System.Drawing.Image)(resources.GetObject("pb1.Image")));
			this.pb1.Location = new System.Drawing.Point(441, 4);
			this.pb1.Name = "pb1";
			this.pb1.Size = new System.Drawing.Size(211, 45);
			this.pb1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pb1.TabIndex = 9;
			this.pb1.TabStop = false;
			// 
			// rbUpdate
			// 
			this.rbUpdate.AutoSize = true;
			this.rbUpdate.BackColor = System.Drawing.Color.Transparent;
			this.rbUpdate.Font = new System.Drawing.Font("Arial", 9.75F);
			this.rbUpdate.ForeColor = System.Drawing.Color.White;
			this.rbUpdate.Location = new System.Drawing.Point(42, 141);
			this.rbUpdate.Name = "rbUpdate";
			this.rbUpdate.Size = new System.Drawing.Size(543, 20);
			this.rbUpdate.TabIndex = 10;
			this.rbUpdate.Text = "Install new countries, update application files, and update existing country file" +
				"s as needed";
			this.rbUpdate.UseVisualStyleBackColor = false;
			this.rbUpdate.CheckedChanged += new System.EventHandler(this.rbUpdate_CheckedChanged);
			// 
			// rbCleanKeep
			// 
			this.rbCleanKeep.AutoSize = true;
			this.rbCleanKeep.BackColor = System.Drawing.Color.Transparent;
			this.rbCleanKeep.Font = new System.Drawing.Font("Arial", 9.75F);
			this.rbCleanKeep.ForeColor = System.Drawing.Color.White;
			this.rbCleanKeep.Location = new System.Drawing.Point(42, 171);
			this.rbCleanKeep.Name = "rbCleanKeep";
			this.rbCleanKeep.Size = new System.Drawing.Size(449, 20);
			this.rbCleanKeep.TabIndex = 11;
			this.rbCleanKeep.Text = "Perform a clean application installation and preserve existing country files";
			this.rbCleanKeep.UseVisualStyleBackColor = false;
			this.rbCleanKeep.CheckedChanged += new System.EventHandler(this.rbUpdate_CheckedChanged);
			// 
			// rbClean
			// 
			this.rbClean.AutoSize = true;
			this.rbClean.BackColor = System.Drawing.Color.Transparent;
			this.rbClean.Font = new System.Drawing.Font("Arial", 9.75F);
			this.rbClean.ForeColor = System.Drawing.Color.White;
			this.rbClean.Location = new System.Drawing.Point(42, 201);
			this.rbClean.Name = "rbClean";
			this.rbClean.Size = new System.Drawing.Size(488, 20);
			this.rbClean.TabIndex = 12;
			this.rbClean.Text = "Perform a full EzStamp installation and remove ALL application and country files";
			this.rbClean.UseVisualStyleBackColor = false;
			this.rbClean.CheckedChanged += new System.EventHandler(this.rbUpdate_CheckedChanged);
			// 
			// clbFiles
			// 
			this.clbFiles.BackColor = System.Drawing.Color.AliceBlue;
			this.clbFiles.Font = new System.Drawing.Font("Arial", 9.75F);
			this.clbFiles.ForeColor = System.Drawing.Color.MidnightBlue;
			this.clbFiles.FormattingEnabled = true;
			this.clbFiles.Location = new System.Drawing.Point(20, 93);
			this.clbFiles.Name = "clbFiles";
			this.clbFiles.Size = new System.Drawing.Size(508, 191);
			this.clbFiles.TabIndex = 13;
			// 
			// btnAll
			// 
			this.btnAll.Location = new System.Drawing.Point(554, 93);
			this.btnAll.Name = "btnAll";
			this.btnAll.Size = new System.Drawing.Size(75, 23);
			this.btnAll.TabIndex = 14;
			this.btnAll.Text = "Select All";
			this.btnAll.UseVisualStyleBackColor = true;
			this.btnAll.Click += new System.EventHandler(this.btnAll_Click);
			// 
			// btnNone
			// 
			this.btnNone.Location = new System.Drawing.Point(554, 138);
			this.btnNone.Name = "btnNone";
			this.btnNone.Size = new System.Drawing.Size(75, 23);
			this.btnNone.TabIndex = 15;
			this.btnNone.Text = "Select None";
			this.btnNone.UseVisualStyleBackColor = true;
			this.btnNone.Click += new System.EventHandler(this.btnNone_Click);
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(20, 138);
			this.txtPath.MaxLength = 1024;
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(609, 20);
			this.txtPath.TabIndex = 16;
			this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(554, 174);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(75, 23);
			this.btnBrowse.TabIndex = 17;
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblFree1
			// 
			this.lblFree1.AutoSize = true;
			this.lblFree1.BackColor = System.Drawing.Color.Transparent;
			this.lblFree1.Font = new System.Drawing.Font("Arial", 9.75F);
			this.lblFree1.ForeColor = System.Drawing.Color.White;
			this.lblFree1.Location = new System.Drawing.Point(17, 197);
			this.lblFree1.Name = "lblFree1";
			this.lblFree1.Size = new System.Drawing.Size(170, 16);
			this.lblFree1.TabIndex = 18;
			this.lblFree1.Text = "Installation Space Required:";
			// 
			// lblSpace1
			// 
			this.lblSpace1.AutoSize = true;
			this.lblSpace1.BackColor = System.Drawing.Color.Transparent;
			this.lblSpace1.Font = new System.Drawing.Font("Arial", 9.75F);
			this.lblSpace1.ForeColor = System.Drawing.Color.White;
			this.lblSpace1.Location = new System.Drawing.Point(17, 230);
			this.lblSpace1.Name = "lblSpace1";
			this.lblSpace1.Size = new System.Drawing.Size(134, 16);
			this.lblSpace1.TabIndex = 19;
			this.lblSpace1.Text = "Available Disk Space:";
			// 
			// lblFree2
			// 
			this.lblFree2.AutoSize = true;
			this.lblFree2.BackColor = System.Drawing.Color.Transparent;
			this.lblFree2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblFree2.ForeColor = System.Drawing.Color.White;
			this.lblFree2.Location = new System.Drawing.Point(228, 197);
			this.lblFree2.Name = "lblFree2";
			this.lblFree2.Size = new System.Drawing.Size(79, 16);
			this.lblFree2.TabIndex = 20;
			this.lblFree2.Text = "999,999,999";
			// 
			// lblSpace2
			// 
			this.lblSpace2.AutoSize = true;
			this.lblSpace2.BackColor = System.Drawing.Color.Transparent;
			this.lblSpace2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblSpace2.ForeColor = System.Drawing.Color.White;
			this.lblSpace2.Location = new System.Drawing.Point(228, 230);
			this.lblSpace2.Name = "lblSpace2";
			this.lblSpace2.Size = new System.Drawing.Size(79, 16);
			this.lblSpace2.TabIndex = 21;
			this.lblSpace2.Text = "999,999,999";
			// 
			// rbRemove
			// 
			this.rbRemove.AutoSize = true;
			this.rbRemove.BackColor = System.Drawing.Color.Transparent;
			this.rbRemove.Font = new System.Drawing.Font("Arial", 9.75F);
			this.rbRemove.ForeColor = System.Drawing.Color.White;
			this.rbRemove.Location = new System.Drawing.Point(42, 231);
			this.rbRemove.Name = "rbRemove";
			this.rbRemove.Size = new System.Drawing.Size(210, 20);
			this.rbRemove.TabIndex = 22;
			this.rbRemove.Text = "Remove EzStamp from your PC";
			this.rbRemove.UseVisualStyleBackColor = false;
			this.rbRemove.CheckedChanged += new System.EventHandler(this.rbUpdate_CheckedChanged);
			// 
			// pbFinal
			// 
			this.pbFinal.Image = ((System.Drawing.Image)(resources.GetObject("pbFinal.Image")));
			this.pbFinal.Location = new System.Drawing.Point(20, 66);
			this.pbFinal.Name = "pbFinal";
			this.pbFinal.Size = new System.Drawing.Size(136, 220);
			this.pbFinal.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbFinal.TabIndex = 23;
			this.pbFinal.TabStop = false;
			this.pbFinal.Visible = false;
			// 
			// chkShortcut
			// 
			this.chkShortcut.AutoSize = true;
			this.chkShortcut.BackColor = System.Drawing.Color.Transparent;
			this.chkShortcut.Checked = true;
			this.chkShortcut.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkShortcut.Font = new System.Drawing.Font("Arial", 9.75F);
			this.chkShortcut.ForeColor = System.Drawing.Color.White;
			this.chkShortcut.Location = new System.Drawing.Point(204, 115);
			this.chkShortcut.Name = "chkShortcut";
			this.chkShortcut.Size = new System.Drawing.Size(299, 20);
			this.chkShortcut.TabIndex = 24;
			this.chkShortcut.Text = "Create a shortcut to EzStamp on your Desktop";
			this.chkShortcut.UseVisualStyleBackColor = false;
			this.chkShortcut.Visible = false;
			// 
			// chkReadme
			// 
			this.chkReadme.AutoSize = true;
			this.chkReadme.BackColor = System.Drawing.Color.Transparent;
			this.chkReadme.Checked = true;
			this.chkReadme.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkReadme.Font = new System.Drawing.Font("Arial", 9.75F);
			this.chkReadme.ForeColor = System.Drawing.Color.White;
			this.chkReadme.Location = new System.Drawing.Point(204, 168);
			this.chkReadme.Name = "chkReadme";
			this.chkReadme.Size = new System.Drawing.Size(216, 20);
			this.chkReadme.TabIndex = 25;
			this.chkReadme.Text = "View the EzStamp Read Me File";
			this.chkReadme.UseVisualStyleBackColor = false;
			this.chkReadme.Visible = false;
			// 
			// pbProgress
			// 
			this.pbProgress.BackColor = System.Drawing.Color.MidnightBlue;
			this.pbProgress.Location = new System.Drawing.Point(20, 167);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(609, 30);
			this.pbProgress.TabIndex = 26;
			this.pbProgress.TabStop = false;
			this.pbProgress.Visible = false;
			// 
			// rtbLic
			// 
			this.rtbLic.BackColor = System.Drawing.Color.AliceBlue;
			this.rtbLic.Font = new System.Drawing.Font("Arial", 9.75F);
			this.rtbLic.ForeColor = System.Drawing.Color.MidnightBlue;
			this.rtbLic.Location = new System.Drawing.Point(18, 65);
			this.rtbLic.Name = "rtbLic";
			this.rtbLic.ReadOnly = true;
			this.rtbLic.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.rtbLic.Size = new System.Drawing.Size(616, 194);
			this.rtbLic.TabIndex = 27;
			this.rtbLic.Text = "";
			// 
			// rbAccept
			// 
			this.rbAccept.AutoSize = true;
			this.rbAccept.BackColor = System.Drawing.Color.Transparent;
			this.rbAccept.Font = new System.Drawing.Font("Arial", 9.75F);
			this.rbAccept.ForeColor = System.Drawing.Color.White;
			this.rbAccept.Location = new System.Drawing.Point(20, 265);
			this.rbAccept.Name = "rbAccept";
			this.rbAccept.Size = new System.Drawing.Size(277, 20);
			this.rbAccept.TabIndex = 28;
			this.rbAccept.Text = "I &accept the terms in the license agreement";
			this.rbAccept.UseVisualStyleBackColor = false;
			this.rbAccept.CheckedChanged += new System.EventHandler(this.rbAccept_CheckedChanged);
			// 
			// rbReject
			// 
			this.rbReject.AutoSize = true;
			this.rbReject.BackColor = System.Drawing.Color.Transparent;
			this.rbReject.Checked = true;
			this.rbReject.Font = new System.Drawing.Font("Arial", 9.75F);
			this.rbReject.ForeColor = System.Drawing.Color.White;
			this.rbReject.Location = new System.Drawing.Point(319, 266);
			this.rbReject.Name = "rbReject";
			this.rbReject.Size = new System.Drawing.Size(317, 20);
			this.rbReject.TabIndex = 29;
			this.rbReject.TabStop = true;
			this.rbReject.Text = "I &do not accept the terms in the license agreement";
			this.rbReject.UseVisualStyleBackColor = false;
			this.rbReject.CheckedChanged += new System.EventHandler(this.rbAccept_CheckedChanged);
			// 
			// Setup1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(655, 340);
			this.Controls.Add(this.rbReject);
			this.Controls.Add(this.rbAccept);
			this.Controls.Add(this.rtbLic);
			this.Controls.Add(this.clbFiles);
			this.Controls.Add(this.pbProgress);
			this.Controls.Add(this.chkReadme);
			this.Controls.Add(this.chkShortcut);
			this.Controls.Add(this.pbFinal);
			this.Controls.Add(this.rbRemove);
			this.Controls.Add(this.lblSpace2);
			this.Controls.Add(this.lblFree2);
			this.Controls.Add(this.lblSpace1);
			this.Controls.Add(this.lblFree1);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtPath);
			this.Controls.Add(this.btnNone);
			this.Controls.Add(this.btnAll);
			this.Controls.Add(this.rbClean);
			this.Controls.Add(this.rbCleanKeep);
			this.Controls.Add(this.rbUpdate);
			this.Controls.Add(this.pb1);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lblTop);
			this.Controls.Add(this.lblBottom);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Setup1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EzStamp v8.0 Setup Wizard";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Setup1_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.pb1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbFinal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbProgress)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Fields are created before InitializeComponent, so the lists and strings exist before any
		/// designer-wired handler can run.
		/// </summary>
		public Setup1()
		{
			curPerc = -1;
			curTypes = new System.Collections.Generic.List<Constants.UpdateType>();
			curDates = new System.Collections.Generic.List<string>();
			curReplace = new System.Collections.Generic.List<bool>();
			appFolders = new System.Collections.Generic.List<string>();
			availCountries = new System.Collections.Generic.List<string>();
			selCountries = new System.Collections.Generic.List<string>();
			installing = false;
			stopJob = false;
			busy = false;

			buildInfo = new System.Collections.Generic.List<Structures.EXEBuildInfo>();
			lastRoot = string.Empty;
			app = new AppSettings();
			// EzSetup.dat, EzData.zip, EzStamp.lic and the DB and DemoDB country folders are all
			// read from the folder the setup program runs from.
			app.DirApplication = Application.StartupPath;
			installPath = string.Empty;
			existingPath = string.Empty;
			countries = new System.Collections.Generic.List<Country>();
			patch = new Structures.PatchFile();
			currentCountries = new System.Collections.Generic.List<string>();
			existType = ExistType.Update;
			topText = new System.Collections.Generic.List<string>();
			topText.Add("This installer will guide you through the steps required to install or update EzStamp 8.0 on your computer.");
			topText.Add("A current installation of EzStamp has been detected on your PC. Choose from one of the following setup options before proceeding to the next step.");
			topText.Add("Select which country files you would like to install to your PC");
			topText.Add("Choose an installation location for EzStamp. Use the Browse button to change the current installation path.");
			topText.Add("EzStamp Setup is ready to install the application to the path shown below. Any existing EzStamp installation files and folders in this path will be removed before the installation begins. Click the Install button to start.");
			topText.Add("EzStamp will be removed from your PC. Click the Remove button to start.");
			topText.Add("EzStamp Setup is ready to update the current installation with new country files and changes to existing information.  Click the Install button to start.");
			topText.Add("EzStamp Setup is ready to create a clean installation of EzStamp with current country files preserved.  Click the Install button to start.");
			topText.Add("EzStamp Setup is ready to create a clean installation of EzStamp. WARNING: All existing EzStamp data will be lost.  Click the Install button to start.");
			topText.Add("EzStamp has been successfully installed to your PC.");
			topText.Add("Installing EzStamp, click on Cancel to stop.");
			InitializeComponent();
		}

		/// <summary>
		/// Reads the setup data, license keys and package size, then finds any existing install.
		/// Any exception closes setupData if it is open, shows the message and closes the form, so
		/// the wizard never runs half-loaded.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			currentStep = SetupState.License;
			// Places the logo at the top-right edge and stretches both divider panels to the full
			// client width, replacing the designer positions.
			pb1.Left = ClientRectangle.Width - pb1.Width;
			pb1.Top = 0;
			panel1.Left = 0;
			panel1.Width = ClientRectangle.Width;
			panel2.Left = 0;
			panel2.Width = panel1.Width;
			// Runs the License case, which hides every other page's controls before the data is
			// loaded.
			RefreshStep();
			DataStore	setupData = null;
			//
			//	Set up the progress bar
			//
			try
			{
				// Same size as pbProgress, and filled with the pending colour that UpdatePBar also
				// uses, so the bar looks empty before the first update.
				pBar = new Bitmap(pbProgress.Width, pbProgress.Height, PixelFormat.Format24bppRgb);
				Graphics g = Graphics.FromImage(pBar);
				Brush bk = new SolidBrush(Color.FromKnownColor(KnownColor.RoyalBlue));
				Brush tx = new SolidBrush(Color.FromKnownColor(KnownColor.White));
				g.FillRectangle(bk, new Rectangle(0, 0, pbProgress.Width, pbProgress.Height));
				Pen p = new Pen(tx);
				p.Width = 1;
				g.DrawLine(p, new Point(0, 0), new Point(pbProgress.Width-1, 0));
				g.DrawLine(p, new Point(0, pbProgress.Height-1), new Point(pbProgress.Width-1, pbProgress.Height-1));
				g.DrawLine(p, new Point(0, 0), new Point(0, pbProgress.Height-1));
				g.DrawLine(p, new Point(pbProgress.Width-1, 0), new Point(pbProgress.Width-1, pbProgress.Height-1));
				p.Dispose();
				tx.Dispose();
				bk.Dispose();
				g.Dispose();
				pbProgress.Image = pBar;
				//
				//	Load the setup data
				//
				string	iPath = Path.Combine(app.DirApplication, "EzSetup.dat");
				if (!File.Exists(iPath))
					throw new Exception("A required setup file (EzSetup.dat) is missing.");
				string		recTag = string.Empty;
				int			recVal;
				int			countryCount;
				int			infoCount;
				int			appCount;
				Country		newCountry;
				setupData = new DataStore(iPath, DataStore.StorageType.EzSetup);
				// Every DataStore in this form gets the same SetVec call with app.PNBK and
				// app.PNCK before Open.
				setupData.SetVec(app.PNBK, app.PNCK, false);
				if (!setupData.Open())
					throw new Exception(setupData.ErrorMessage);
				// Fields must be read in file order: tag, trial flag, country count and pairs,
				// build count and records, folder count and names, then license text. The DB
				// folder scan between them does not touch setupData.
				recTag = setupData.ReadEString();
				trial = setupData.ReadBool();
				countryCount = setupData.ReadInteger();
				for (int i=0; i<countryCount; i++)
				{
					countries.Add(new Country());
					// The List indexer returns a copy of the struct, so the fields are set on
					// newCountry and the copy is written back.
					newCountry = countries[i];
					newCountry.DataName = setupData.ReadEString();
					newCountry.Desc = setupData.ReadEString();
					countries[i] = newCountry;
				}
				DirHelper	d = new DirHelper();
				// Only the country files in the folder that matches the edition are offered in
				// clbFiles.
				if (trial)
					d.PathName = app.GetAppSubfolder("DemoDB");
				else
					d.PathName = app.GetAppSubfolder("DB");
				d.OnlyFiles = true;
				d.FileFilter = "*.SDF";
				if (!d.LoadDirectory())
					throw new Exception(d.ErrorMessage);
				recVal = 0;
				// EzStamp.sdf is not a country. Every other .SDF whose name matches a DataName joins
				// availCountries with a pre-checked list entry, so the two stay aligned. recVal
				// counts the items added, so SetItemChecked hits the one just added.
				for (int i=0; i<d.TotalFiles; i++)
				{
					iPath = d.GetNameNoExt(i).ToUpper();
					if (!iPath.Equals("EZSTAMP"))
					{
						// The inner loop does not break, so if two countries share a DataName the
						// file is added once for each match.
						for (int j=0; j<countries.Count; j++)
						{
							newCountry = countries[j];
							if (newCountry.DataName.Equals(iPath))
							{
								availCountries.Add(iPath);
								clbFiles.Items.Add(newCountry.Desc);
								clbFiles.SetItemChecked(recVal, true);
								recVal++;
							}
						}
					}
				}
				// Each build record is six shorts, an int (BuildVersion), then four shorts for the
				// file-version parts. Each one is written back because List returns struct copies.
				infoCount = setupData.ReadInteger();
				for (int i=0; i<infoCount; i++)
				{
					buildInfo.Add(new Structures.EXEBuildInfo());
					Structures.EXEBuildInfo	eInfo = buildInfo[i];
					eInfo.MajorApp = setupData.ReadShort();
					eInfo.MajorMaster = setupData.ReadShort();
					eInfo.MajorCountry = setupData.ReadShort();
					eInfo.MinorApp = setupData.ReadShort();
					eInfo.MinorMaster = setupData.ReadShort();
					eInfo.MinorCountry = setupData.ReadShort();
					eInfo.BuildVersion = setupData.ReadInteger();
					eInfo.MajorPart = setupData.ReadShort();
					eInfo.MinorPart = setupData.ReadShort();
					eInfo.BuildPart = setupData.ReadShort();
					eInfo.PrivatePart = setupData.ReadShort();
					buildInfo[i] = eInfo;
				}
				appCount = setupData.ReadInteger();
				for (int i=0; i<appCount; i++)
					appFolders.Add(setupData.ReadEString());
				licText = setupData.ReadEString();
				if (trial)
					lblHeading.Text = "EzStamp v8.0 Demo Setup";
				setupData.Close();
				setupData = null;
				rtbLic.Text = licText;
				//
				//	Load the license data
				//
				LoadLC();
				//
				//	Set V5 and above licensing keys
				//
				Xceed.Zip.Licenser.LicenseKey = app.XCZip;
				// These license keys, and the Zip key set just above, come from app fields that
				// LoadLC fills, so LoadLC must run before them.
				Xceed.FileSystem.Licenser.LicenseKey = app.XCFile;
				Xceed.Compression.Licenser.LicenseKey = app.XCComp;
				Xceed.Ftp.Licenser.LicenseKey = app.XCFTP;
				//
				//	Get package size
				//
				GetPackageStats();
				//
				//	Define free space
				//
				lblFree2.Text = SizeOfUpdate(installSize * 2);
				//
				//	Check for app path
				//
				existingPath = GetInstallPath();
				// With no registry entry, fixed drives are scanned for GarroTix2010\EzStamp8 and
				// the first folder found is taken.
				if (existingPath.Length == 0)
				{
					//
					//	Check drives for installation
					//
					DriveDetails	driveData = new DriveDetails();
					driveData.Refresh();
					DriveDetails.DriveData	dd = new DriveDetails.DriveData();
					for (int i=0; i<driveData.TotalDrives; i++)
					{
						driveData.GetDrive(i, ref dd);
						if (dd.Type == DriveType.Fixed)
						{
							// Builds drive letter\GarroTix2010\EzStamp8. Only drives reported as
							// Fixed are checked.
							string	ePath = Path.Combine(dd.Letter, "GarroTix2010") + Path.DirectorySeparatorChar + "EzStamp8";
							if (Directory.Exists(ePath))
							{
								existingPath = ePath;
								break;
							}
						}
					}
				}
				//
				//	Override form title
				//
				Text = Text + " - " + recTag;
			}
			catch(Exception error)
			{
				if (setupData != null)
				{
					setupData.Close();
					setupData = null;
				}
				// Close is called inside Load, so the form shuts before it is shown.
				app.ShowError("Initialization Error", error.Message);
				Close();
			}
		}

		/// <summary>
		/// Paints a vertical gradient from RGB (0,0,64) at the top to (0,0,224) at the bottom. The
		/// labels and option controls use transparent backgrounds so it shows through them.
		/// </summary>
		private void Form1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics		g = e.Graphics;
			//
			//	window background - 0x000040 - 0x0000e0
			//
			System.Drawing.Drawing2D.LinearGradientBrush	b = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(0, ClientRectangle.Height), Color.FromArgb(0, 0, 64), Color.FromArgb(0, 0, 224));
			g.FillRectangle(b, ClientRectangle);
			b.Dispose();
		}

		/// <summary>
		/// On an install page, Cancel closes the form before Execute starts. During a run it asks
		/// first, then disables itself and sets stopJob. If installing is true and stopJob is
		/// already set, Close runs and FormClosing cancels it.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// FinalRemove is left out here. Before removal starts, installing is false, so it
			// falls to the final else and closes.
			if (currentStep == SetupState.FinalClean || currentStep == SetupState.FinalInstall || currentStep == SetupState.FinalKeep || currentStep == SetupState.FinalUpdate)
			{
				if (installing && !stopJob)
				{
					if (app.ShowConfirm("Stop Installation", "Do you want to cancel the installation of EzStamp?", false))
					{
						btnCancel.Enabled = false;
						stopJob = true;
					}
				}
				else
					Close();
			}
			else if (currentStep == SetupState.FinalRemove && installing)
			{
				// While the removal runs, Cancel never closes the form; it only sets stopJob.
				if (app.ShowConfirm("Stop Installation", "Do you want to stop the removal of EzStamp (Note: files and folders which may have been removed already will not be recoverable)?", false))
				{
					btnCancel.Enabled = false;
					stopJob = true;
				}
			}
			else
				Close();
		}

		/// <summary>
		/// Handles every forward step. A failed check or a declined confirmation leaves currentStep
		/// unchanged, so the user stays on the same page.
		/// </summary>
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			switch (currentStep)
			{
				case SetupState.License:	//	Accepted the license
					rbAccept.Visible = false;
					rbReject.Visible = false;
					rtbLic.Visible = false;
					lblTop.Visible = true;
					lblBottom.Visible = true;
					currentStep = SetupState.Welcome;
					RefreshStep();
					break;
				case SetupState.Done:		//	Done installing
					// Only the desktop link is made here. The Start Menu links were made at the
					// end of PerformInstall.
					if (chkShortcut.Checked)
						CreateShortCuts(true);
					string	rMe = Path.Combine(installPath, "ReadMe.txt");
					// Process.Start opens ReadMe.txt with the shell's default program for .txt
					// files.
					if (chkReadme.Checked && File.Exists(rMe))
						System.Diagnostics.Process.Start(rMe);
					Close();
					break;
				case SetupState.FinalClean:
				case SetupState.FinalInstall:
				case SetupState.FinalKeep:
				case SetupState.FinalRemove:
				case SetupState.FinalUpdate:
					// The install folder is created even for FinalRemove. If creation fails, an
					// error is shown and the page stays as it is.
					if (!Common.CreateDirectory(installPath))
						app.ShowError("Installation Error", "Unable to create the installation folder for EzStamp.");
					else
						Execute();
					break;
				case SetupState.CountrySelect:
					selCountries.Clear();
					// Index i of clbFiles is used to index availCountries, so the two lists must
					// stay aligned, as Form1_Load adds to both together.
					for (int i=0; i<clbFiles.Items.Count; i++)
					{
						if (clbFiles.GetItemChecked(i))
							selCountries.Add(availCountries[i]);
					}
					// Without a recognised version-8 install, the choice in existType is ignored
					// and a plain FinalInstall follows.
					if (!haveEz || majorVersion != 8)
						currentStep = SetupState.FinalInstall;
					else if (existType == ExistType.Clean)
						currentStep = SetupState.FinalClean;
					else if (existType == ExistType.CleanKeep)
						currentStep = SetupState.FinalKeep;
					else if (existType == ExistType.Remove)
						currentStep = SetupState.FinalRemove;
					else
						currentStep = SetupState.FinalUpdate;
					RefreshStep();
					break;
				case SetupState.Welcome:	//	Existing installation?
					currentStep = SetupState.SelectPath;
					RefreshStep();
					break;
				case SetupState.ExistingInstall:
					if (rbClean.Checked)
						existType = ExistType.Clean;
					if (rbCleanKeep.Checked)
						existType = ExistType.CleanKeep;
					if (rbUpdate.Checked)
						existType = ExistType.Update;
					if (rbRemove.Checked)
						existType = ExistType.Remove;
					// Remove and Clean need two confirmations, CleanKeep needs one and Update
					// needs none. Declining returns at once without a page change.
					switch (existType)
					{
						case ExistType.Remove:
							if (!app.ShowConfirm("Remove EzStamp", "WARNING: By choosing this option, you will lose all EzStamp information and will not be able to recover any inventoried data without existing backup files - Are you sure you want to continue?", false))
								return;
							if (!app.ShowConfirm("Please Confirm", "EzStamp will be removed from your system - Ready to proceed?", false))
								return;
							break;
						case ExistType.Clean:
							if (!app.ShowConfirm("Clean EzStamp Installation", "WARNING: By choosing this option, you will lose all your current application settings, country configurations, and all inventoried stamp data - Are you sure you want to continue?", false))
								return;
							if (!app.ShowConfirm("Please Confirm", "EzStamp will be removed from your system and re-installed - Ready to proceed?", false))
								return;
							break;
						case ExistType.CleanKeep:
							if (!app.ShowConfirm("EzStamp Installation with Country Preservation", "WARNING: By choosing this option, you will lose all your current application settings, but your country files will be left intact - Are you sure you want to continue?", false))
								return;
							break;
					}
					// Remove skips country selection, which is why btnBack_Click sends FinalRemove
					// back to ExistingInstall.
					if (existType == ExistType.Remove)
						currentStep = SetupState.FinalRemove;
					else
						currentStep = SetupState.CountrySelect;
					RefreshStep();
					break;
				case SetupState.SelectPath:
					//
					//	Determine that the install path is valid
					//
					//	Must have drive letter reference...
					//
					string	iPath = txtPath.Text.Trim(), root = string.Empty;
					// A path needs a colon (drive letter) or a leading \\ (UNC share). For example
					// D:\Apps passes and Apps\Ez fails.
					if (iPath.IndexOf(':') < 0 && !iPath.StartsWith("\\\\"))
					{
						app.ShowError("Invalid Installation Path", "You can't install to a path without a drive letter reference.");
						break;
					}
					//
					//	Must be at least something...
					//
					if (iPath.Length == 0)
					{
						app.ShowError("Missing Installation Path", "You can't procede unless an installation path is defined.");
						break;
					}
					//
					//	Path can't be the root path on a drive
					//
					try
					{
						// An exception from Path.GetPathRoot, such as for a path with invalid
						// characters, is reported as an invalid path.
						root = Path.GetPathRoot(iPath);
					}
					catch
					{
						app.ShowError("Invalid Installation Path", "You can't procede with the installation path chosen.");
						break;
					}
					// A path such as C:\ is the same as its own root and is refused.
					if (Common.PathsEqual(iPath, root))
					{
						app.ShowError("Root Path Error", "You can't install EzStamp to the root path of any drive.");
						break;
					}
					//
					//	If the path already exists, check for release
					//
					installPath = iPath;
					try
					{
						if (Directory.Exists(iPath))
						{
							//
							//	Do version check on existing release
							//
							Structures.EXEBuildInfo	eInfo = buildInfo[buildInfo.Count-1];
							// iVer is the version of the package being installed; eVer is filled
							// only when an installed executable is recognised.
							string					iVer = Common.GetVerString(eInfo.MajorPart, eInfo.MinorPart, eInfo.BuildPart, eInfo.PrivatePart), eVer = string.Empty;
							haveEz = false;
							majorVersion = 0;
							int	verCompare = 0;
							string	eFile = Path.Combine(installPath, "EzStamp.exe");
							if (File.Exists(eFile))
							{
								System.Diagnostics.FileVersionInfo	fv = System.Diagnostics.FileVersionInfo.GetVersionInfo(eFile);
								for (int i=0; i<buildInfo.Count; i++)
								{
									Structures.EXEBuildInfo	bInfo = buildInfo[i];
									if (bInfo.MajorPart == fv.FileMajorPart && fv.FileMinorPart > 0 && fv.FileBuildPart > 0 && fv.FilePrivatePart > 0)
									{
										eVer = Common.GetVerString(fv.FileMajorPart, fv.FileMinorPart, fv.FileBuildPart, fv.FilePrivatePart);
										minorVersion = bInfo.MinorApp;
										majorVersion = bInfo.MajorApp;
										haveEz = true;
										break;
									}
								}
								if (haveEz)
									verCompare = Common.CompareVersion(eInfo.MajorPart, fv.FileMajorPart, eInfo.MinorPart, fv.FileMinorPart, eInfo.BuildPart, fv.FileBuildPart, eInfo.PrivatePart, fv.FilePrivatePart);
							}
							if (haveEz)
							{
								if (verCompare > 0)
									app.ShowInfo("NOTE: Older Release of EzStamp Detected", "The installation path contains version " + eVer + " of EzStamp. The installation version is " + iVer + ".");
								else if (verCompare < 0)
									app.ShowInfo("NOTE: Newer Release of EzStamp Detected", "The installation path contains version " + eVer + " of EzStamp. The installation version is " + iVer + ".");
							}
							else
							{
								// No recognised executable: if the folder has any entries, the
								// user must agree to install on top of them.
								DirHelper	dh = new DirHelper(installPath);
								if (!dh.LoadDirectory())
								{
									app.ShowError("Folder Access Error", dh.ErrorMessage);
									break;
								}
								else if (dh.TotalEntries > 0)
								{
									if (!app.ShowConfirm("Installation Path Not Empty", "The installation path contains existing files and/or folders which will be left as is. EzStamp files will be installed on top of these existing files/folders. Are you sure you want continue?", false))
										break;
								}
							}
						}
						else
						{
							// A missing folder is only confirmed here. It is created when Next is
							// pressed on the final page.
							if (!app.ShowConfirm("Confirm Installation Path", "The installation path is currently not defined - Do you want to create it?", true))
								break;
						}
						// freeSpace comes from the last drive lookup for this root; with no valid
						// lookup (lastRoot empty) the user is asked. The test uses installSize
						// itself, not the doubled figure shown on the page.
						if (lastRoot.Length == 0 || installSize >= freeSpace)
						{
							if (!app.ShowConfirm("Free Disk Space Confirmation", "EzStamp may require up to the amount of disk space shown to perform the installation, and this amount exceeds the free disk space. Do you still wish to proceed?", false))
								break;
						}
					}
					catch (Exception exc)
					{
						app.ShowError("Setup Error", exc.Message);
						break;
					}
					// This is the same test used in btnBack_Click and the CountrySelect routing,
					// so the pages stay consistent in both directions.
					if (haveEz && majorVersion == 8)
						currentStep = SetupState.ExistingInstall;
					else
						currentStep = SetupState.CountrySelect;
					RefreshStep();
					break;
			}
		}

		/// <summary>
		/// Back is disabled on License and Welcome and hidden while Execute runs and on Done, so
		/// the default case is reached only from the Final pages.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			switch (currentStep)
			{
				case SetupState.SelectPath:
					currentStep = SetupState.Welcome;
					RefreshStep();
					break;
				case SetupState.CountrySelect:
					if (haveEz && majorVersion == 8)
						currentStep = SetupState.ExistingInstall;
					else
						currentStep = SetupState.SelectPath;
					RefreshStep();
					break;
				case SetupState.ExistingInstall:
					currentStep = SetupState.SelectPath;
					RefreshStep();
					break;
				default:
					if (existType == ExistType.Remove)
						currentStep = SetupState.ExistingInstall;
					else
						currentStep = SetupState.CountrySelect;
					RefreshStep();
					break;
			}
		}

		/// <summary>
		/// Each case sets the visibility of every page control so nothing is left over from the
		/// previous page. lblFree1 and lblSpace1 are reused: on the Final pages they show the
		/// target path, and SelectPath resets their caption text.
		/// </summary>
		private void RefreshStep()
		{
			switch(currentStep)
			{
				case SetupState.License:
					btnNext.Text = "Next >";
					btnBack.Enabled = false;
					lblBottom.Visible = false;
					lblTop.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbUpdate.Visible = false;
					rbRemove.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = false;
					lblFree2.Visible = false;
					lblSpace1.Visible = false;
					lblSpace2.Visible = false;
					break;
				case SetupState.Welcome:
					btnNext.Text = "Next >";
					btnBack.Enabled = false;
					lblBottom.Visible = true;
					lblTop.Text = topText[0];
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbUpdate.Visible = false;
					rbRemove.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = false;
					lblFree2.Visible = false;
					lblSpace1.Visible = false;
					lblSpace2.Visible = false;
					break;
				case SetupState.ExistingInstall:
					btnNext.Text = "Next >";
					btnBack.Enabled = true;
					lblTop.Text = topText[1];
					lblBottom.Visible = false;
					rbClean.Visible = true;
					rbCleanKeep.Visible = true;
					rbRemove.Visible = true;
					rbUpdate.Visible = true;
					rbClean.Checked = existType == ExistType.Clean;
					rbCleanKeep.Checked = existType == ExistType.CleanKeep;
					rbUpdate.Checked = existType == ExistType.Update;
					rbRemove.Checked = existType == ExistType.Remove;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = false;
					lblFree2.Visible = false;
					lblSpace1.Visible = false;
					lblSpace2.Visible = false;
					break;
				case SetupState.CountrySelect:
					btnNext.Text = "Next >";
					btnBack.Enabled = true;
					lblTop.Text = topText[2];
					lblBottom.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbRemove.Visible = false;
					rbUpdate.Visible = false;
					clbFiles.Visible = true;
					btnAll.Visible = true;
					btnNone.Visible = true;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = false;
					lblFree2.Visible = false;
					lblSpace1.Visible = false;
					lblSpace2.Visible = false;
					break;
				case SetupState.FinalClean:
					btnNext.Text = "Install";
					btnBack.Enabled = true;
					lblTop.Text = topText[8];
					lblBottom.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbRemove.Visible = false;
					rbUpdate.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = true;
					lblFree1.Text = "EzStamp will be installed to:";
					lblSpace1.Text = installPath;
					lblFree2.Visible = false;
					lblSpace1.Visible = true;
					lblSpace2.Visible = false;
					break;
				case SetupState.FinalInstall:
					btnNext.Text = "Install";
					btnBack.Enabled = true;
					lblTop.Text = topText[4];
					lblBottom.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbRemove.Visible = false;
					rbUpdate.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = true;
					lblFree1.Text = "EzStamp will be installed to:";
					lblSpace1.Text = installPath;
					lblFree2.Visible = false;
					lblSpace1.Visible = true;
					lblSpace2.Visible = false;
					break;
				case SetupState.FinalKeep:
					btnNext.Text = "Install";
					btnBack.Enabled = true;
					lblTop.Text = topText[7];
					lblBottom.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbRemove.Visible = false;
					rbUpdate.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = true;
					lblFree1.Text = "EzStamp will be installed to:";
					lblSpace1.Text = installPath;
					lblFree2.Visible = false;
					lblSpace1.Visible = true;
					lblSpace2.Visible = false;
					break;
				case SetupState.FinalRemove:
					btnNext.Text = "Remove";
					btnBack.Enabled = true;
					lblTop.Text = topText[5];
					lblBottom.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbRemove.Visible = false;
					rbUpdate.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = true;
					lblFree1.Text = "EzStamp will be removed from:";
					lblSpace1.Text = installPath;
					lblFree2.Visible = false;
					lblSpace1.Visible = true;
					lblSpace2.Visible = false;
					break;
				case SetupState.FinalUpdate:
					btnNext.Text = "Install";
					btnBack.Enabled = true;
					lblTop.Text = topText[6];
					lblBottom.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbRemove.Visible = false;
					rbUpdate.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = false;
					btnBrowse.Visible = false;
					lblFree1.Visible = true;
					lblFree1.Text = "EzStamp will be installed to:";
					lblSpace1.Text = installPath;
					lblFree2.Visible = false;
					lblSpace1.Visible = true;
					lblSpace2.Visible = false;
					break;
				case SetupState.SelectPath:
					// These captions must be restored because the Final pages overwrite them with
					// the install path when the user comes back with Back.
					lblFree1.Text = "Installation Space Required:";
					lblSpace1.Text = "Available Disk Space:";
					// A path typed earlier is kept. Otherwise the registry or scanned path is
					// used, and then C:\ plus EZPATH.
					if (installPath.Length == 0)
					{
						if (existingPath.Length > 0)
							installPath = existingPath;
						else
							installPath = "C:\\" + EZPATH;
					}
					txtPath.Text = installPath;
					if (installPath.Length == 0)
						lblSpace2.Text = "No install path";
					else
					{
						try
						{
							string	root = Path.GetPathRoot(installPath);
							// The drive is queried only when the root changes. A failed query
							// clears lastRoot, so the Next check will ask about disk space.
							if (root.Equals(lastRoot))
								lblSpace2.Text = SizeOfUpdate(freeSpace);
							else
							{
								DriveInfo	di = new DriveInfo(root);
								freeSpace = di.AvailableFreeSpace;
								lastRoot = root;
								lblSpace2.Text = SizeOfUpdate(di.AvailableFreeSpace);
							}
						}
						catch
						{
							lastRoot = string.Empty;
							lblSpace2.Text = "Not available";
						}
					}
					btnBack.Enabled = true;
					lblTop.Text = topText[3];
					lblBottom.Visible = false;
					rbClean.Visible = false;
					rbCleanKeep.Visible = false;
					rbRemove.Visible = false;
					rbUpdate.Visible = false;
					clbFiles.Visible = false;
					btnAll.Visible = false;
					btnNone.Visible = false;
					txtPath.Visible = true;
					btnBrowse.Visible = true;
					lblFree1.Visible = true;
					lblFree2.Visible = true;
					lblSpace1.Visible = true;
					lblSpace2.Visible = true;
					break;
			}
		}

		/// <summary>
		/// Shared by all four option buttons, so existType always follows whichever one is checked.
		/// </summary>
		private void rbUpdate_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbClean.Checked)
				existType = ExistType.Clean;
			if (rbCleanKeep.Checked)
				existType = ExistType.CleanKeep;
			if (rbUpdate.Checked)
				existType = ExistType.Update;
			if (rbRemove.Checked)
				existType = ExistType.Remove;
		}

		/// <summary>
		/// Returns the AppPath value written by CreateRegEntries on an earlier install, or an empty
		/// string when the key is not there.
		/// </summary>
		private string GetInstallPath()
		{
			string	aPath = string.Empty;

			RegSupport	rs = new RegSupport(string.Empty, "Software\\GarroTix2010\\EzStamp8");
			if (rs.CheckKey(true))
			{
				aPath = rs.ReadString("AppPath");
				rs.CloseKey();
			}
			return aPath;
		}

		private void btnAll_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i<clbFiles.Items.Count; i++)
				clbFiles.SetItemChecked(i, true);
		}

		private void btnNone_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i<clbFiles.Items.Count; i++)
				clbFiles.SetItemChecked(i, false);
		}

		/// <summary>
		/// The dialog starts at whatever is typed. Choosing OK replaces the text, which also
		/// updates the free-space label through txtPath_TextChanged.
		/// </summary>
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			dlgBrowse.SelectedPath = txtPath.Text;
			if (dlgBrowse.ShowDialog() == DialogResult.OK)
				txtPath.Text = dlgBrowse.SelectedPath;
		}

		/// <summary>
		/// Sums the uncompressed-listing sizes DirHelper reports for EzData.zip, plus every .SDF
		/// file in the setup DB or DemoDB folder, including ones the user may not select. It throws
		/// if the zip is missing, holds a folder entry, or lacks Patch.dat.
		/// </summary>
		private void GetPackageStats()
		{
			string	zipFile = Path.Combine(app.DirApplication, "EzData.zip");
			if (!File.Exists(zipFile))
				throw new Exception("A required setup file (EzData.zip) is missing.");
			installSize = 0;
			DirHelper	dir = new DirHelper();
			Xceed.FileSystem.DiskFile	zf = new Xceed.FileSystem.DiskFile(zipFile);
			ZipArchive	zip = new ZipArchive(zf);
			if (!dir.LoadDirectory("\\", zip, zf))
				throw new Exception(dir.ErrorMessage);
			DirHelper.DirectoryItem	dItem = new DirHelper.DirectoryItem();
			bool patchFound = false;
			for (int i=0; i<dir.TotalEntries; i++)
			{
				dir.GetDirectoryItem(i, ref dItem);
				if (dItem.Folder)
					throw new Exception("EzStamp installation package is corrupted and can't be read.");
				// Patch.dat is found by a case-insensitive name match. Its size is counted like
				// every other entry.
				if (string.Compare("Patch.dat", dItem.Name, true) == 0)
				{
					patchFound = true;
					installSize += dItem.Size;
				}
				else
					installSize += dItem.Size;
			}
			if (!patchFound)
				throw new Exception("Installation configuration file is missing.");
			//
			//	We want to take database supplemental folders into account too
			//
			if (trial)
				dir.PathName = Path.Combine(app.DirApplication, "DemoDB");
			else
				dir.PathName = Path.Combine(app.DirApplication, "DB");
			dir.OnlyFiles = true;
			dir.FileFilter = "*.SDF";
			if (!dir.LoadDirectory())
				throw new Exception(dir.ErrorMessage);
			for (int i=0; i<dir.TotalEntries; i++)
			{
				dir.GetDirectoryItem(i, ref dItem);
				installSize += dItem.Size;
			}
		}

		/// <summary>
		/// Reads key/value string pairs, each preceded by an integer, until that integer is zero or
		/// negative. Known keys fill app fields and unknown keys are ignored. On any failure the
		/// store is closed and the exception passes on to Form1_Load.
		/// </summary>
		private void LoadLC()
		{
			string	lPath = Path.Combine(app.DirApplication, "EzStamp.lic");
			DataStore	lic = new DataStore(lPath, DataStore.StorageType.LicKeys);
			lic.SetVec(app.PNBK, app.PNCK, false);
			try
			{
				if (!File.Exists(lPath))
					throw new Exception("A required setup file (EzStamp.lic) is missing.");
				if (!lic.Open())
					throw new Exception();
				int	recSize = lic.ReadInteger();
				while (recSize > 0)
				{
					string	key = lic.ReadEString();
					string	value = lic.ReadEString();
					if (key.Equals("Xceed.Zip.Licenser.LicenseKey"))
						app.XCZip = value;
					if (key.Equals("Xceed.FileSystem.Licenser.LicenseKey"))
						app.XCFile = value;
					if (key.Equals("Xceed.Compression.Licenser.LicenseKey"))
						app.XCComp = value;
					if (key.Equals("Xceed.Ftp.Licenser.LicenseKey"))
						app.XCFTP = value;
					if (key.Equals("URL"))
						app.EzURL = value;
					if (key.Equals("EMAIL"))
						app.EzEmail = value;
					if (key.Equals("SUBJECT"))
						app.EzSubject = value;
					recSize = lic.ReadInteger();
				}
				lic.Close();
			}
			catch (Exception error)
			{
				lic.Close();
				throw error;
			}
		}

		/// <summary>
		/// Formats a byte count with binary steps. For example, 500 gives "500 bytes", 1536 gives
		/// "1.5 KB" and 5,242,880 gives "5.0 MB".
		/// </summary>
		private string SizeOfUpdate(long size)
		{
			double	val = (double) size;
			if (size < 1024)
			{
				return size.ToString("#,###,###,###,##0") + " bytes";
			}
			if (size < 1048576)
			{
				val /= (double) 1024;
				return val.ToString("###,##0.0") + " KB";
			}
			if (size < 1073741824)
			{
				// A compound assignment evaluates the whole right side first, so this divides by
				// 1,048,576, not by 1024 and then multiplies by 1024.
				val /= (double) 1024 * 1024;
				return val.ToString("###,###,##0.0") + " MB";
			}
			val /= (double) 1024 * 1024 * 1024;
			return val.ToString("###,###,###,##0.0") + " GB";
		}

		/// <summary>
		/// Runs on every keystroke. It asks the drive only when the typed root changes, and an
		/// empty text leaves the label as it was.
		/// </summary>
		private void txtPath_TextChanged(object sender, System.EventArgs e)
		{
			string	iPath = txtPath.Text.Trim();
			if (iPath.Length == 0)
				return;
			try
			{
				string	root = Path.GetPathRoot(iPath);
				if (root.Equals(lastRoot))
					lblSpace2.Text = SizeOfUpdate(freeSpace);
				else
				{
					try
					{
						DriveInfo	di = new DriveInfo(root);
						freeSpace = di.AvailableFreeSpace;
						lastRoot = root;
						lblSpace2.Text = SizeOfUpdate(di.AvailableFreeSpace);
					}
					catch
					{
						lastRoot = string.Empty;
						lblSpace2.Text = "Not available";
					}
				}
			}
			catch
			{
				lastRoot = string.Empty;
				lblSpace2.Text = "Not available";
			}
		}

		/// <summary>
		/// Shows the Done page. btnNext becomes the Done button, the image appears at the left, and
		/// lblTop moves to line up with the two check boxes.
		/// </summary>
		private void Finished()
		{
			currentStep = SetupState.Done;
			btnNext.Visible = true;
			pbProgress.Visible = false;
			btnNext.Text = "Done";
			btnBack.Visible = false;
			lblTop.Text = topText[9];
			lblBottom.Visible = false;
			rbClean.Visible = false;
			rbCleanKeep.Visible = false;
			rbRemove.Visible = false;
			rbUpdate.Visible = false;
			clbFiles.Visible = false;
			btnAll.Visible = false;
			btnNone.Visible = false;
			txtPath.Visible = false;
			btnBrowse.Visible = false;
			btnCancel.Visible = false;
			lblTop.Left = chkShortcut.Left;
			pbFinal.Left = 0;
			lblFree1.Visible = false;
			lblFree2.Visible = false;
			lblSpace1.Visible = false;
			lblSpace2.Visible = false;
			chkReadme.Visible = true;
			chkShortcut.Visible = true;
			pbFinal.Visible = true;
			lblHeading.Text = "Installation Complete";
		}

		/// <summary>
		/// Redraws the bar bitmap for a percent. For example, with a 609-pixel-wide box, barW is
		/// 607 and 50% gives 303.5, which Math.Round turns into 304 (to even). That fills 304
		/// pixels from x=1, fills the remaining 303 from x=305, and centres "50 %".
		/// </summary>
		private void UpdatePBar(int perc)
		{
			if (busy)
				return;
			if (perc == curPerc)
				return;
			curPerc = perc;
			busy = true;
			Font		vFont = new Font("Arial", 14, FontStyle.Bold);
			Graphics	g = Graphics.FromImage(pBar);
			g.PageUnit = GraphicsUnit.Pixel;
			Brush		bkClr = new SolidBrush(Color.FromKnownColor(KnownColor.RoyalBlue));
			Brush		lClr = new SolidBrush(Color.FromKnownColor(KnownColor.MidnightBlue));
			Brush		fClr = new SolidBrush(Color.FromKnownColor(KnownColor.White));
			int			x, y;
			// The bar area sits inside the one-pixel white frame drawn in Form1_Load.
			int			barW = pbProgress.Width-2, barH = pbProgress.Height-2;
			double		sx = barW;
			sx = barW * perc;
			sx /= 100;
			int			frameW = (int) Math.Round(sx, 0);
			if (frameW < 0)
				frameW = 0;
			if (frameW > barW)
				frameW = barW;
			if (frameW > 0)
			{
				x = 1;
				y = 1;
				g.FillRectangle(lClr, new Rectangle(x, y, frameW, barH-1));
			}
			int pendW = barW-frameW;
			if (pendW > 0)
			{
				x = frameW+1;
				y = 1;
				g.FillRectangle(bkClr, new Rectangle(x, y, pendW, barH-1));
			}
			StringFormat	stringFormat = new StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Center;
			g.DrawString(perc.ToString() + " %", vFont, fClr, new Rectangle(1, 1, barW-1, barH-1), stringFormat);
			bkClr.Dispose();
			lClr.Dispose();
			fClr.Dispose();
			stringFormat.Dispose();
			vFont.Dispose();
			g.Dispose();
			pbProgress.Refresh();
			busy = false;
		}

		/// <summary>
		/// Runs the chosen job on the UI thread. Any exception, including the cancel messages,
		/// clears installing before Close so FormClosing lets the form shut.
		/// </summary>
		private void Execute()
		{
			//
			//	Remove wizard controls
			//
			btnNext.Visible = false;
			btnBack.Visible = false;
			rbClean.Visible = false;
			rbCleanKeep.Visible = false;
			rbRemove.Visible = false;
			rbUpdate.Visible = false;
			clbFiles.Visible = false;
			btnAll.Visible = false;
			btnNone.Visible = false;
			txtPath.Visible = false;
			btnBrowse.Visible = false;
			lblFree1.Visible = false;
			lblFree2.Visible = false;
			lblSpace1.Visible = false;
			lblSpace2.Visible = false;
			// Cancel moves into Next's place, since Next and Back are hidden while the job runs.
			btnCancel.Left = btnNext.Left;
			// Drawn before the box becomes visible, so it first appears at 0%.
			UpdatePBar(0);
			lblTop.Text = topText[10];
			pbProgress.Visible = true;
			if (currentStep == SetupState.FinalRemove)
				lblBottom.Text = "Preparing to remove EzStamp...";
			else
				lblBottom.Text = "Preparing to install EzStamp...";
			lblBottom.Visible = true;
			installing = true;
			try
			{
				//
				//	Install EzStamp files
				//
				switch (currentStep)
				{
					// FinalKeep below makes the same calls. The difference lies in PurgeExisting
					// and TreeEvents, which read currentStep and keep the country folders and
					// EzStamp.sdf.
					case SetupState.FinalInstall:
					case SetupState.FinalClean:
						//
						//	Clear installation path
						//
						PurgeExisting();
						// stopJob is checked between phases. The thrown INSTALLCANCELLED or REMOVALSTOPPED
						// text is shown by the catch below as the error.
						if (stopJob)
							throw new Exception(INSTALLCANCELLED);
						//
						//	Validate distribution package components
						//
						lblBottom.Text = "Verifying installation package...";
						// DoEvents repaints the label and lets a Cancel click set stopJob before
						// the long step starts.
						Application.DoEvents();
						ValidatePackage();
						if (stopJob)
							throw new Exception(INSTALLCANCELLED);
						//
						//	Install new files
						//
						lblBottom.Text = "Installing EzStamp...";
						PerformInstall();
						break;
					case SetupState.FinalKeep:
						//
						//	Clear installation path
						//
						PurgeExisting();
						if (stopJob)
							throw new Exception(INSTALLCANCELLED);
						//
						//	Validate distribution package components
						//
						lblBottom.Text = "Verifying installation package...";
						Application.DoEvents();
						ValidatePackage();
						if (stopJob)
							throw new Exception(INSTALLCANCELLED);
						//
						//	Install new files
						//
						lblBottom.Text = "Installing EzStamp...";
						PerformInstall();
						break;
					// Removal purges the folder, then removes the folder, registry key and
					// shortcuts. installing is cleared before Close so the form can shut.
					case SetupState.FinalRemove:
						//
						//	Clear installation path
						//
						PurgeExisting();
						if (stopJob)
							throw new Exception(REMOVALSTOPPED);
						//
						//	Try to cleanup...
						//
						Common.SafeRmDir(installPath);
						RemoveRegEntries();
						RemoveShortCuts();
						app.ShowInfo("EzStamp Successfully Removed", "EzStamp has been removed from the application path you provided.");
						installing = false;
						Close();
						return;			//	Leaves method now...
					// No purge here. GetCurrentInfo fills the cur lists so PerformInstall can skip
					// components that are not newer.
					case SetupState.FinalUpdate:
						//
						//	Check for existing working file
						//
						GetCurrentInfo();
						//
						//	Validate distribution package components
						//
						lblBottom.Text = "Verifying installation package...";
						Application.DoEvents();
						ValidatePackage();
						if (stopJob)
							throw new Exception(INSTALLCANCELLED);
						//
						//	Install new files against current
						//
						lblBottom.Text = "Installing EzStamp...";
						PerformInstall();
						break;
				}
				installing = false;
				Finished();
			}
			catch(Exception error)
			{
				installing = false;
				app.ShowError("EzStamp Setup Error", error.Message);
				Close();
			}
		}

		/// <summary>
		/// Reads EzStamp.upd from the install path: a count, then for each record a type int, a
		/// date string, two ints that are read and dropped, and a replace flag. A missing file
		/// leaves the lists empty. Errors close the store and pass on.
		/// </summary>
		private void GetCurrentInfo()
		{
			DataStore	dataStore = null;
			try
			{
				string	workFile = Path.Combine(installPath, "EzStamp.upd");
				if (File.Exists(workFile))
				{
					dataStore = new DataStore(workFile, DataStore.StorageType.UpdateControl);
					dataStore.SetVec(app.PNBK, app.PNCK, false);
					if (!dataStore.Open())
						throw new Exception("Unable to open the EzStamp current configuration file.");
					int		uCount = dataStore.ReadInteger();
					for (int i=0; i<uCount; i++)
					{
						curTypes.Add((Constants.UpdateType) dataStore.ReadInteger());
						curDates.Add(dataStore.ReadEString());
						dataStore.ReadInteger();
						dataStore.ReadInteger();
						curReplace.Add(dataStore.ReadBool());
					}
					dataStore.Close();
				}
			}
			catch(Exception error)
			{
				if (dataStore != null)
					dataStore.Close();
				throw error;
			}
		}

		/// <summary>
		/// Installs the unpacked blobs from ~~TEMP, then the selected countries, cleans up, and
		/// writes shortcuts and registry. It needs ValidatePackage to have filled patch and
		/// app.DirDB. On failure it closes open stores, puts back the saved EzStamp.upd and clears
		/// ~~TEMP.
		/// </summary>
		private void PerformInstall()
		{
			#region "Safety check"
			/////////////////////////////////////////////////////////////////////////
			//
			//	Detect if EzStamp is currently running - can't install if it is...
			//
			bool	createdNew;
			// The named mutex is only a probe. If it already exists, another process has it open
			// and the method throws without installing, so Execute shows the error. Otherwise it is
			// released and closed at once, so it never blocks the application later.
			System.Threading.Mutex	mutex = new System.Threading.Mutex(true, "Ldt+BdPKX1S7OJNM/Z2MRFN3sHqUNOIc", out createdNew);
			if (!createdNew)
			{
				mutex.Close();
				throw new Exception("EzStamp is currently running - Installation can't proceed.");
			}
			mutex.ReleaseMutex();
			mutex.Close();
			/////////////////////////////////////////////////////////////////////////
			#endregion
			int					i;
			BlobMaker			blob = null;
			DataStore			target = null;
			DataStore			source = null;
			string				fName, extension;
			int					recIndex;
			int					sVersion, dVersion;
			DataStore.StorageType	fType, sType;
			DateTime			dFileDate, sFileDate;
			bool				keepTarget;
			string				type;
			bool				takeAction;
			//
			string		tempPath = Path.Combine(installPath, "~~TEMP");
			string		patchFile = Path.Combine(tempPath, "Patch.dat");
			// Patch.dat is counted in installSize, so its size seeds the running total.
			installed = Common.GetFileSize64(patchFile);
			string		newUpdate;
			Constants.UpdateType	ttype;
			bool		newClean;
			// An existing EzStamp.upd is moved to ~~EzStamp.upd while the blobs run. It is moved
			// back if anything fails and deleted after success.
			string		tmpUpdate = Path.Combine(installPath, "EzStamp.upd"), tmpWork = Path.Combine(installPath, "~~EzStamp.upd");
			bool		workSaved = false;
			try
			{
				string	dbPath = string.Empty;
				if (trial)
					dbPath = Path.Combine(installPath, "DemoDB");
				else
					dbPath = Path.Combine(installPath, "DB");
				string	logPath = Path.Combine(installPath, "Setup");
				// Cache\Temp holds files taken out of a blob only to compare them with installed
				// ones.
				string	tmpPath = Path.Combine(installPath, "Cache") + Path.DirectorySeparatorChar + "Temp";
				//
				//	Create our installation folders - we do this first to make our job
				//	of identifying the disk very easy - not really vital, but does help
				//
				if (!Common.CreateDirectory(dbPath))
					throw new Exception("Unable to access installation folder: Database");
				if (!Common.CreateDirectory(logPath))
					throw new Exception("Unable to access installation folder: Setup");
				if (!Common.CreateDirectory(tmpPath))
					throw new Exception("Unable to access installation folder: Cache");
				//
				//	If the working file exists, it needs to be saved
				//
				if (File.Exists(tmpUpdate))
				{
					if (!Common.SafeMove(tmpUpdate, tmpWork))
						throw new Exception("Unable to backup EzStamp installation history file.");
					workSaved = true;
				}
				//
				//	Routine installation...
				//
				string	eFile = Path.Combine(installPath, "EzStamp.sdf");
				// Checked before any blob is extracted, so the APPDATA.UPM choice below reflects
				// the state before this install.
				bool	dbExists = File.Exists(eFile);
				for (i=0; i<patch.BlobNames.Count; i++)
				{
					if (stopJob)
						throw new Exception(INSTALLCANCELLED);
					fName = patch.BlobNames[i];
					extension = Path.GetExtension(fName).ToUpper();
					type = Path.GetFileNameWithoutExtension(fName);
					// .UPC blobs go into the Setup folder only for a full edition whose country
					// file is already installed. In every other case they are deleted, and they
					// count toward progress either way.
					if (extension.Equals(".UPC"))
					{
						if (!trial && currentCountries.IndexOf(type.ToUpper()) >= 0)
						{
							if (!Common.SafeMove(Path.Combine(tempPath, fName), Path.Combine(logPath, fName)))
								throw new Exception("Unable to install file " + fName);
						}
						else
							Common.SafeDelete(Path.Combine(tempPath, fName));
						installed += patch.BlobSizes[i];
						UpdateProgress();
					}
					else
					{
						//	Identify the update component
						takeAction = false;
						// GetUpdateType throws for an unknown blob name, which stops the install.
						ttype = GetUpdateType(type);
						recIndex = curTypes.IndexOf(ttype);
						newClean = false;
						if (recIndex < 0)
						{
							//	Doesn't already exist on the system - don't care about existing version
							takeAction = true;
						}
						else
						{
							//	Already exists on the system - see if newer date on new file
							newUpdate = curDates[recIndex];
							newClean = curReplace[recIndex];
							recIndex = patch.UpdateTypes.IndexOf(ttype);
							if (recIndex < 0)
								throw new Exception("Unknown patch type " + ttype.ToString());
							// Both are date strings compared with string.Compare. Only a packaged
							// string that sorts after the recorded one sets takeAction.
							takeAction = string.Compare(patch.UpdateDates[recIndex], newUpdate) > 0;
						}
						//	Install all the tmp files for this release
						blob = new BlobMaker(Path.Combine(tempPath, fName), type, app.PNBK, app.PNCK);
						if (!blob.Open())
							throw new Exception(blob.ErrorMessage);
						installed += blob.Overhead;
						lblBottom.Text = "Installing files from " + type + ".dat...";
						Application.DoEvents();
						for (int j=0; j<blob.Files; j++)
						{
							if (stopJob)
								throw new Exception(INSTALLCANCELLED);
							installed += blob.GetSize(j);
							UpdateProgress();
							// Per-file mode: a file that already exists is replaced only when the
							// packaged copy is newer. A file that does not exist yet is simply
							// extracted.
							if (newClean)
							{
								//	Replace an existing file only if the packaged one is
								//	newer (by comparing version/date values)
								eFile = blob.GetFullName(j, installPath);
								if (File.Exists(eFile))
								{
									keepTarget = false;
									if (!blob.ReadFile(j, tmpPath, true))
										throw new Exception(blob.ErrorMessage);
									patchFile = blob.GetFullName(j, tmpPath);
									source = new DataStore(patchFile, DataStore.StorageType.Generic);
									source.SetVec(app.PNBK, app.PNCK, false);
									if (!source.Open(out sType, out sVersion, out sFileDate, true))
										throw new Exception(source.ErrorMessage);
									source.Close();
									target = new DataStore(eFile, DataStore.StorageType.Generic);
									target.SetVec(app.PNBK, app.PNCK, false);
									if (!target.Open(out fType, out dVersion, out dFileDate, true))
										keepTarget = true;
									else
									{
										target.Close();
										string	yDate = dFileDate.ToString("yyyyMMdd");
										string	ySourceDate = sFileDate.ToString("yyyyMMdd");
										// The target is kept if it can't be opened, if the package
										// version is lower, or if the package date is not later.
										// Example: package version 4 over target 3 on the same day
										// keeps the target, because the date test still runs.
										if (sVersion < dVersion)
											keepTarget = true;
										else if (string.Compare(ySourceDate, yDate) <= 0)
											keepTarget = true;
									}
									if (!keepTarget)
									{
										//	We need to update the file
										if (!Common.SafeMove(patchFile, eFile))
											throw new Exception("Unable to install " + eFile);
									}
									else
										Common.SafeDelete(patchFile);
								}
								else
								{
									if (!blob.ReadFile(j, installPath, true))
										throw new Exception(blob.ErrorMessage);
								}
							}
							//	Restore the upc file if needed
							else if (ttype == Constants.UpdateType.MasterData && blob.GetFile(j).ToUpper().Equals("APPDATA.UPM"))
							{
								if (dbExists)
								{
									if (!blob.ReadFile(j, installPath, true))
										throw new Exception(blob.ErrorMessage);
								}
								else
								{
									//	We need to move an empty country file into the install path...
									//	Determine what source database file we need...
									if (trial)
										patchFile = Path.Combine(app.DirApplication, "DemoDB") + Path.DirectorySeparatorChar + "EzStamp.sdf";
									else
										patchFile = Path.Combine(app.DirApplication, "DB") + Path.DirectorySeparatorChar + "EzStamp.sdf";
									eFile = Path.Combine(installPath, "EzStamp.sdf");
									if (!Common.SafeCopy(patchFile, eFile, true, true))
										throw new Exception("Unable to copy file " + eFile);
									installed += Common.GetFileSize64(patchFile);
								}
							}
							else if (ttype == Constants.UpdateType.Xceed)
							{
								if (takeAction && !blob.ReadFile(j, installPath, true, true))
									throw new Exception(blob.ErrorMessage);
							}
							else
							{
								// Other components extract only when takeAction is set, except
								// EZSTAMP.UPD, which is always written.
								if (takeAction || blob.GetFile(j).ToUpper().Equals("EZSTAMP.UPD"))
								{
									if (!blob.ReadFile(j, installPath, true))
										throw new Exception(blob.ErrorMessage);
								}
							}
							Application.DoEvents();
						}
						blob.Close(true);
					}
				}
				//
				//	Install selected countries
				//
				for (i=0; i<availCountries.Count; i++)
				{
					if (stopJob)
						throw new Exception(INSTALLCANCELLED);
					Application.DoEvents();
					if (!trial)
						patchFile = Path.Combine(app.GetAppSubfolder("DB"), availCountries[i] + ".sdf");
					else
						patchFile = Path.Combine(app.GetAppSubfolder("DemoDB"), availCountries[i] + ".sdf");
					if (selCountries.IndexOf(availCountries[i]) >= 0)
					{
						newUpdate = Path.Combine(app.DirDB, availCountries[i] + ".sdf");
						//	Only install the database if we haven't update it...
						if (!File.Exists(newUpdate))
						{
							lblBottom.Text = "Installing country " + availCountries[i] + "...";
							if (!Common.SafeCopy(patchFile, newUpdate, true, true))
								throw new Exception("Unable to copy file " + newUpdate);
						}
					}
					installed += Common.GetFileSize64(patchFile);
					UpdateProgress();
				}
				Common.SafeDelete(tmpWork);
				//
				//	Cleanup
				//
				lblBottom.Text = "Cleaning up temporary files...";
				Application.DoEvents();
				Common.ClearDir(tempPath, true);
				Common.SafeRmDir(tempPath);
				//
				//	Other tasks...
				//
				CreateShortCuts(false);
				// Start Menu shortcuts and the registry key are written only after every file step
				// has succeeded. CreateShortCuts reports its own errors instead of throwing.
				CreateRegEntries();
			}
			catch(Exception error)
			{
				if (source != null)
					source.Close();
				if (target != null)
					target.Close();
				if (blob != null)
					blob.Close(false);
				if (workSaved)
					Common.SafeMove(tmpWork, tmpUpdate);
				Common.ClearDir(tempPath, true);
				throw error;
			}
		}

		/// <summary>
		/// AppPath is what GetInstallPath reads back on the next run. CdPath records the folder the
		/// setup ran from.
		/// </summary>
		private void CreateRegEntries()
		{
			RegSupport	rs = new RegSupport(string.Empty, "Software\\GarroTix2010\\EzStamp8");
			rs.OpenKey();
			rs.WriteString("AppPath", installPath);
			rs.WriteString("CdPath", app.DirApplication);
			rs.CloseKey();
		}

		/// <summary>
		/// Deletes the EzStamp8 subkey through its parent key, and only when the subkey exists.
		/// </summary>
		private void RemoveRegEntries()
		{
			RegSupport	rs = new RegSupport(string.Empty, "Software\\GarroTix2010\\EzStamp8");
			if (rs.CheckKey(false))
			{
				rs = new RegSupport(string.Empty, "Software\\GarroTix2010");
				rs.OpenKey();
				rs.DeleteKey("EzStamp" + "8");
				rs.CloseKey();
			}
		}

		/// <summary>
		/// Removes the links created by CreateShortCuts, using the same names. The last call, with
		/// an empty link name, removes the Start Menu folder itself. Returned error strings are
		/// ignored.
		/// </summary>
		private void RemoveShortCuts()
		{
			string	sVer = "8";
			string	outPath = Path.Combine(installPath, "EzStamp.exe");
			string	ezPath = "GarroTix 2010" + Path.DirectorySeparatorChar + "EzStamp " + sVer;
			CreateShortCut(false, true, ezPath, outPath, "EzStamp");
			CreateShortCut(false, false, ezPath, outPath, "EzStamp" + sVer);
			outPath = Path.Combine(installPath, "EzStamp.chm");
			CreateShortCut(false, true, ezPath, outPath, "EzStampHelp");
			outPath = Path.Combine(installPath, "EzUpdate.exe");
			CreateShortCut(false, true, ezPath, outPath, "EzUpdate");
			outPath = Path.Combine(installPath, "EzStamp.pdf");
			CreateShortCut(false, true, ezPath, outPath, "EzStampPDF");
			outPath = Path.Combine(installPath, "Readme.txt");
			CreateShortCut(false, true, ezPath, outPath, "ReadMe");
			CreateShortCut(false, true, ezPath, installPath, string.Empty);
		}

		/// <summary>
		/// deskTop true makes only the desktop link. false makes the Start Menu links in this
		/// order: EzStamp, EzStampHelp, EzUpdate, ReadMe, EzStampPDF. The first error is shown and
		/// the rest are skipped.
		/// </summary>
		private void CreateShortCuts(bool deskTop)
		{
			string	sVer = "8";
			string	outPath = Path.Combine(installPath, "EzStamp.exe");
			string	ezPath = "GarroTix 2010" + Path.DirectorySeparatorChar + "EzStamp " + sVer;
			string	sErr;
			if (!deskTop)
			{
				sErr = CreateShortCut(true, true, ezPath, outPath, "EzStamp");
				if (sErr.Length > 0)
				{
					app.ShowError("Shortcut Creation Error", sErr);
					return;
				}
			}
			else
			{
				sErr = CreateShortCut(true, false, ezPath, outPath, "EzStamp" + sVer);
				if (sErr.Length > 0)
				{
					app.ShowError("Shortcut Creation Error", sErr);
					return;
				}
			}
			if (!deskTop)
			{
				outPath = Path.Combine(installPath, "EzStamp.chm");
				sErr = CreateShortCut(true, true, ezPath, outPath, "EzStampHelp");
				if (sErr.Length > 0)
				{
					app.ShowError("Shortcut Creation Error", sErr);
					return;
				}
				outPath = Path.Combine(installPath, "EzUpdate.exe");
				sErr = CreateShortCut(true, true, ezPath, outPath, "EzUpdate");
				if (sErr.Length > 0)
				{
					app.ShowError("Shortcut Creation Error", sErr);
					return;
				}
				outPath = Path.Combine(installPath, "Readme.txt");
				sErr = CreateShortCut(true, true, ezPath, outPath, "ReadMe");
				if (sErr.Length > 0)
					app.ShowError("Shortcut Creation Error", sErr);
				else
				{
					outPath = Path.Combine(installPath, "EzStamp.pdf");
					sErr = CreateShortCut(true, true, ezPath, outPath, "EzStampPDF");
					if (sErr.Length > 0)
					{
						app.ShowError("Shortcut Creation Error", sErr);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Percent of installed over installSize, clamped to 0..100 because the running total can
		/// pass the estimate. For example, 50 MB done of 200 MB gives 25.
		/// </summary>
		private void UpdateProgress()
		{
			double	cVal = (double) installed, dVal = (double) installSize;
			cVal *= 100;
			cVal /= dVal;
			int		progVal = (int) Math.Round(cVal, 0);
			if (progVal < 0)
				progVal = 0;
			if (progVal > 100)
				progVal = 100;
			UpdatePBar(progVal);
		}

		/// <summary>
		/// Maps a blob name without extension to its component type, ignoring case. Any other name
		/// throws and stops the install.
		/// </summary>
		private Constants.UpdateType GetUpdateType(string type)
		{
			if (string.Compare(type, "appfiles", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.AppFiles;
			if (string.Compare(type, "application", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Application;
			if (string.Compare(type, "chroma", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Chroma;
			if (string.Compare(type, "dealers", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Dealers;
			if (string.Compare(type, "extra01", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra01;
			if (string.Compare(type, "extra02", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra02;
			if (string.Compare(type, "extra03", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra03;
			if (string.Compare(type, "extra04", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra04;
			if (string.Compare(type, "extra05", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra05;
			if (string.Compare(type, "extra06", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra06;
			if (string.Compare(type, "extra07", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra07;
			if (string.Compare(type, "extra08", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra08;
			if (string.Compare(type, "extra09", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra09;
			if (string.Compare(type, "extra10", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra10;
			if (string.Compare(type, "extra11", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra11;
			if (string.Compare(type, "extra12", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra12;
			if (string.Compare(type, "extra13", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra13;
			if (string.Compare(type, "extra14", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra14;
			if (string.Compare(type, "extra15", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra15;
			if (string.Compare(type, "extra16", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra16;
			if (string.Compare(type, "extra17", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra17;
			if (string.Compare(type, "extra18", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra18;
			if (string.Compare(type, "extra19", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra19;
			if (string.Compare(type, "extra20", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra20;
			if (string.Compare(type, "extra21", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra21;
			if (string.Compare(type, "extra22", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra22;
			if (string.Compare(type, "extra23", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra23;
			if (string.Compare(type, "extra24", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra24;
			if (string.Compare(type, "extra25", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra25;
			if (string.Compare(type, "extra26", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra26;
			if (string.Compare(type, "extra27", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra27;
			if (string.Compare(type, "extra28", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra28;
			if (string.Compare(type, "extra29", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra29;
			if (string.Compare(type, "extra30", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Extra30;
			if (string.Compare(type, "flags", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Flags;
			if (string.Compare(type, "glyphs", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Glyphs;
			if (string.Compare(type, "h2o", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.H2O;
			if (string.Compare(type, "helpfiles", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.HelpFiles;
			if (string.Compare(type, "masterdata", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.MasterData;
			if (string.Compare(type, "newimg", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.NewImg;
			if (string.Compare(type, "profiles", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Profiles;
			if (string.Compare(type, "sql", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.SQL;
			if (string.Compare(type, "workdata", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.WorkData;
			if (string.Compare(type, "xceed", StringComparison.OrdinalIgnoreCase) == 0)
				return Constants.UpdateType.Xceed;
			throw new Exception("Unknown installation type " + type);
		}

		/// <summary>
		/// Deletes the listed app folders and every top-level file. Under FinalKeep it spares the
		/// DB and DemoDB folders and EzStamp.sdf. Folders not in appFolders are left. It then
		/// clears ~~ folders under Images and Backup\EzStamp, and removes Backup and Images if they
		/// are empty.
		/// </summary>
		private void PurgeExisting()
		{
			DirHelper	dir = new DirHelper(installPath);
			if (!dir.LoadDirectory())
				throw new Exception(dir.ErrorMessage);
			if (dir.TotalEntries == 0)
				return;
			lblBottom.Text = "Removing existing EzStamp files and folders...";
			tree = new TreeHelper(0, false);
			tree.SetAttrFilter(true, true, true, true);
			// Hooking TreeEvents lets Cancel stop a tree delete and lets FinalKeep protect the
			// country data during it.
			tree.TreeHelperEvent += new TreeHelper.TreeHelperEventDelegate(this.TreeEvents);
			for (int i=0; i<dir.TotalEntries; i++)
			{
				if (dir.IsFolder(i))
				{
					if (Common.ListIndexOf(appFolders, dir.GetName(i)) >= 0)
					{
						// TreeDelete empties the folder first, because RemoveFolder uses a
						// non-recursive Directory.Delete.
						if (!tree.TreeDelete(dir.GetFullName(i), new Structures.FilterList(), true))
							throw new Exception(tree.ErrorMessage);
						if (dir.GetName(i).ToUpper().Equals("DB") || dir.GetName(i).ToUpper().Equals("DEMODB"))
						{
							if (currentStep != SetupState.FinalKeep)
							{
								if (!RemoveFolder(dir.GetFullName(i)))
									throw new Exception("Unable to delete folder " + dir.GetFullName(i));
							}
						}
						else
						{
							if (!RemoveFolder(dir.GetFullName(i)))
								throw new Exception("Unable to delete folder " + dir.GetFullName(i));
						}
					}
				}
				else
				{
					if (currentStep == SetupState.FinalKeep)
					{
						if (!dir.GetName(i).ToUpper().Equals("EZSTAMP.SDF"))
						{
							if (!RemoveFile(dir.GetFullName(i)))
								throw new Exception("Unable to delete file " + dir.GetFullName(i));
						}
					}
					else
					{
						if (!RemoveFile(dir.GetFullName(i)))
							throw new Exception("Unable to delete file " + dir.GetFullName(i));
					}
				}
			}
			//	We want to check for incomplete downloads from updates
			dir.PathName = Path.Combine(installPath, "Images");
			if (Directory.Exists(dir.PathName))
			{
				if (!dir.LoadDirectory())
					throw new Exception(dir.ErrorMessage);
				for (int i=0; i<dir.TotalEntries; i++)
				{
					// Folders starting with ~~ under Images are cleared on every purge, whichever
					// step is running.
					if (dir.IsFolder(i) && dir.GetName(i).StartsWith("~~"))
					{
						if (!tree.TreeDelete(dir.GetFullName(i), new Structures.FilterList(), true))
							throw new Exception(tree.ErrorMessage);
						if (!RemoveFolder(dir.GetFullName(i)))
							throw new Exception("Unable to delete folder " + dir.GetFullName(i));
					}
				}
			}
			//
			//	Remove EzStamp backup folder
			//
			dir.PathName = Path.Combine(installPath, "Backup") + Path.DirectorySeparatorChar + "EzStamp";
			if (Directory.Exists(dir.PathName))
			{
				if (!tree.TreeDelete(dir.PathName, new Structures.FilterList(), true))
					throw new Exception(tree.ErrorMessage);
				if (!RemoveFolder(dir.PathName))
					throw new Exception("Unable to delete folder " + dir.PathName);
			}
			//
			//	Remove Backup folder - Note: We leave and folders or files that might be in backup still alone
			//
			dir.PathName = Path.Combine(installPath, "Backup");
			if (Directory.Exists(dir.PathName))
			{
				if (!dir.LoadDirectory())
					throw new Exception(dir.ErrorMessage);
				if (dir.TotalEntries == 0)
				{
					if (!RemoveFolder(dir.PathName))
						throw new Exception("Unable to delete folder " + dir.PathName);
				}
			}
			//
			//	Remove images folder - Note: We leave and folders or files that might be in images still alone
			//
			dir.PathName = Path.Combine(installPath, "Images");
			if (Directory.Exists(dir.PathName))
			{
				if (!dir.LoadDirectory())
					throw new Exception(dir.ErrorMessage);
				if (dir.TotalEntries == 0)
				{
					if (!RemoveFolder(dir.PathName))
						throw new Exception("Unable to delete folder " + dir.PathName);
				}
			}
		}

		/// <summary>
		/// Sets app.DirDB, collects the country files already installed, unpacks every EzData.zip
		/// entry into ~~TEMP, reads Patch.dat into patch, and checks the edition and each blob's
		/// size and CRC. Any failure clears and removes ~~TEMP, then passes the exception on.
		/// </summary>
		public void ValidatePackage()
		{
			BlobMaker	blob = null;
			string		tempPath = Path.Combine(installPath, "~~TEMP");
			try
			{
				//	Determine the country path
				if (trial)
					app.DirDB = Path.Combine(installPath, "DemoDB");
				else
					app.DirDB = Path.Combine(installPath, "DB");
				//	Get a list of all local country names
				int			i;
				DirHelper	curDir = new DirHelper(app.DirDB);
				if (Directory.Exists(app.DirDB))
				{
					curDir.OnlyFiles = true;
					curDir.FileFilter = "*.SDF";
					if (!curDir.LoadDirectory())
						throw new Exception(curDir.ErrorMessage);
					for (i=0; i<curDir.TotalFiles; i++)
						currentCountries.Add(curDir.GetNameNoExt(i).ToUpper());
				}
				//	We need a directory class to validate crc
				curDir.OnlyFiles = false;
				curDir.FileFilter = string.Empty;
				btnBrowse.Enabled = false;
				Application.DoEvents();
				//
				//	Check out our components...
				//
				string		zPath = Path.Combine(app.DirApplication, "EzData.zip");
				if (!File.Exists(zPath))
					throw new Exception("The installation file " + Path.GetFileName(zPath) + " can't be found.");
				if (!Common.CreateDirectory(tempPath))
					throw new Exception("Unable to access the workspace folder " + tempPath);
				//
				//	Unpack the package files...
				//
				Xceed.FileSystem.DiskFile	zf = new Xceed.FileSystem.DiskFile(zPath);
				ZipArchive	zip = new ZipArchive(zf);
				// Lists the archive root. A folder entry anywhere in that list rejects the
				// package.
				if (!curDir.LoadDirectory("\\", zip, zf))
					throw new Exception(curDir.ErrorMessage);
				DirHelper.DirectoryItem	dItem;
				dItem = new DirHelper.DirectoryItem();
				bool	patchFound = false;
				int		fileCount = 0;
				for (i=0; i<curDir.TotalEntries; i++)
				{
					if (stopJob)
						throw new Exception(INSTALLCANCELLED);
					curDir.GetDirectoryItem(i, ref dItem);
					lblBottom.Text = "Unpacking file " + dItem.Name + "...";
					Application.DoEvents();
					if (dItem.Folder)
						throw new Exception("File is not a valid EzStamp update format.");
					if (string.Compare("Patch.dat", dItem.Name, true) == 0)
					{
						patchFound = true;
						RestoreFile(dItem.Name, tempPath, zip, zf);     //restore patch.dat
					}
					else
					{
						RestoreFile(dItem.Name, tempPath, zip, zf);
						fileCount++;
					}
				}
				if (!patchFound)
					throw new Exception("Installation configuration file is missing.");
				if (fileCount == 0)
					throw new Exception("The installation package contains no installation data.");
				//
				//	Validate the patch configuration and list of files...
				//
				if (stopJob)
					throw new Exception(INSTALLCANCELLED);
				lblBottom.Text = "Checking installation configuration...";
				Application.DoEvents();
				string	patchFile = Path.Combine(tempPath, "Patch.dat");
				if (!Common.ReadPatchFile(ref this.patch, patchFile, app.PNBK, app.PNCK))
					throw new Exception("Unable to read the installation configuration file.");
				// The package's Trial flag must equal the setup's own trial flag; a Free package
				// is always refused.
				if (this.patch.Free)
					throw new Exception("The installation file is not valid for the EzSetup application (E101).");
				if (this.patch.Trial)
				{
					if (!trial)
						throw new Exception("The installation file is not valid for the EzSetup application (E102).");
				}
				else
				{
					if (trial)
						throw new Exception("The installation file is not valid for the EzSetup application (E103).");
				}
				if (stopJob)
					throw new Exception(INSTALLCANCELLED);
				lblBottom.Text = "Validating installation files...";
				Application.DoEvents();
				for (i=0; i<this.patch.BlobNames.Count; i++)
				{
					if (stopJob)
						throw new Exception(INSTALLCANCELLED);
					lblBottom.Text = "Validating " + this.patch.BlobNames[i] + "...";
					Application.DoEvents();
					patchFile = Path.Combine(tempPath, this.patch.BlobNames[i]);
					if (!File.Exists(patchFile))
						throw new Exception("Expected file " + this.patch.BlobNames[i] + " not found.");
					uint	crcValue;
					if (!curDir.CalcCRC(patchFile, out crcValue))
						throw new Exception(curDir.ErrorMessage);
					long	pSize = Common.GetFileSize64(patchFile);
					// Size is compared before CRC, so a truncated blob is reported as an invalid
					// size rather than as corrupted.
					if (pSize != this.patch.BlobSizes[i])
						throw new Exception("Installation file " + this.patch.BlobNames[i] + " has an invalid file size.");
					if (crcValue != this.patch.BlobCRC[i])
						throw new Exception("Installation file " + this.patch.BlobNames[i] + " is corrupted and can't be read.");
				}
			}
			catch(Exception error)
			{
				if (blob != null)
					blob.Close(false);
				Common.ClearDir(tempPath, true);
				Common.SafeRmDir(tempPath);
				throw error;
			}
		}

		/// <summary>
		/// Copies one archive entry into tarPath, replacing any file of the same name.
		/// </summary>
		private void RestoreFile(string fileName, string tarPath, ZipArchive zip, Xceed.FileSystem.DiskFile zipFile)
		{
			Application.DoEvents();
			AbstractFile	fileInArchive = zip.GetFile(fileName);
			DiskFolder	   tmpFolder = new DiskFolder(tarPath);
			fileInArchive.CopyTo(tmpFolder, true);
		}

		/// <summary>
		/// Called by TreeHelper for each item during TreeDelete. DoEvents keeps the UI live, and a
		/// set stopJob answers Cancel so the delete stops.
		/// </summary>
		protected void TreeEvents(TreeHelperEventArgs eventArgs)
		{
			Application.DoEvents();
			if (stopJob)
			{
				eventArgs.Action = ResponseAction.Cancel;
				return;
			}

			switch (eventArgs.EventType)
			{
				case TreeHelperEventType.OnFolderDelete:
					// installPath\DB and DemoDB, the country folders FinalKeep keeps, are protected.
					if (currentStep == SetupState.FinalKeep)
					{
						if (Common.PathsEqual(Path.Combine(installPath, "DB"), eventArgs.FolderName) || Common.PathsEqual(Path.Combine(installPath, "DemoDB"), eventArgs.FolderName))
							eventArgs.Delete = false;
					}
					else if (currentStep == SetupState.FinalRemove)
						lblBottom.Text = "Removing folder " + Path.GetFileName(eventArgs.FolderName) + "...";
					break;
				case TreeHelperEventType.OnFileDelete:
					if (currentStep == SetupState.FinalKeep)
					{
						// The comparison ignores case, so EzStamp.sdf is kept under FinalKeep
						// however its name is written.
						if (string.Compare(Path.Combine(installPath, "EzStamp.sdf"), eventArgs.FileName, true) == 0)
							eventArgs.Delete = false;
					}
					break;
				case TreeHelperEventType.NewFolder:
					lblBottom.Text = "Checking existing folder " + eventArgs.Name;
					break;
			}
		}

		#endregion

		/// <summary>
		/// While installing is true every close is refused, both the window's close box and Close
		/// calls from code.
		/// </summary>
		private void Setup1_FormClosing(object sender, FormClosingEventArgs e)
		{
			//	Don't allow exit until the installation has been completed...
			if (installing)
				e.Cancel = true;
		}

		/// <summary>
		/// Method will create (or removed) specified shortcut.
		/// </summary>
		/// <param name="create">True to create the shortcut, false to remove it</param>
		/// <param name="programMenu">True for program folder, false for desktop</param>
		/// <param name="programPath">Program menu path</param>
		/// <param name="targetPath">Target path and file name</param>
		/// <param name="linkName">Link file name, empty for only folder</param>
		/// <returns>Error string, empty if no error</returns>
		private string CreateShortCut(bool create, bool programMenu, string programPath, string targetPath, string linkName)
		{
			try
			{
				string							lnkPath;
				IWshRuntimeLibrary.WshShell		shell;
				IWshRuntimeLibrary.IWshShortcut	myLink;
				if (programMenu)
				{
					// Start Menu links go in Programs plus programPath. A missing folder is
					// created first, and an existing link is deleted and recreated so its target
					// is current.
					lnkPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
					lnkPath = Path.Combine(lnkPath, "Programs") + Path.DirectorySeparatorChar + programPath;
					if (create)
					{
						if (!Directory.Exists(lnkPath))
						{
							string	err;
							if (!Common.CreateDirectory(lnkPath, out err))
								return err;
							lnkPath = Path.Combine(lnkPath, linkName + ".lnk");
							if (File.Exists(lnkPath))
								Common.SafeDelete(lnkPath);
							if (!File.Exists(lnkPath))
							{
								shell = new IWshRuntimeLibrary.WshShell();
								myLink = (IWshRuntimeLibrary.IWshShortcut) shell.CreateShortcut(lnkPath);
								myLink.TargetPath = targetPath;
								myLink.Save();
							}
						}
						else
						{
							lnkPath = Path.Combine(lnkPath, linkName + ".lnk");
							if (File.Exists(lnkPath))
								Common.SafeDelete(lnkPath);
							if (!File.Exists(lnkPath))
							{
								shell = new IWshRuntimeLibrary.WshShell();
								myLink = (IWshRuntimeLibrary.IWshShortcut) shell.CreateShortcut(lnkPath);
								myLink.TargetPath = targetPath;
								myLink.Save();
							}
						}
					}
					else
					{
						if (linkName.Length == 0)
						{
							if (Directory.Exists(lnkPath))
								Common.SafeRmDir(lnkPath);
						}
						else
						{
							lnkPath = Path.Combine(lnkPath, linkName + ".lnk");
							if (File.Exists(lnkPath))
								Common.SafeDelete(lnkPath);
						}
					}
				}
				else
				{
					// Desktop links ignore programPath and go straight into the desktop folder.
					lnkPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), linkName + ".lnk");
					if (create)
					{
						if (File.Exists(lnkPath))
							Common.SafeDelete(lnkPath);
						shell = new IWshRuntimeLibrary.WshShell();
						myLink = (IWshRuntimeLibrary.IWshShortcut) shell.CreateShortcut(lnkPath);
						myLink.TargetPath = targetPath;
						myLink.Save();
					}
					else
					{
						if (File.Exists(lnkPath))
							Common.SafeDelete(lnkPath);
					}
				}
				return string.Empty;
			}
			catch(Exception error)
			{
				// Any exception is returned as its message, so callers decide whether to show it.
				return error.Message;
			}
		}

		/// <summary>
		/// Shared by both license options. Only on the License page does it enable Next, and only
		/// while Accept is checked.
		/// </summary>
		private void rbAccept_CheckedChanged(object sender, System.EventArgs e)
		{
			if (currentStep == SetupState.License)
				btnNext.Enabled = rbAccept.Checked;
		}

		/// <summary>
		/// Used to remove a file that might be read only or hidden...
		/// </summary>
		private bool RemoveFile(string file)
		{
			bool result = true;
			try
			{
				FileAttributes	a = File.GetAttributes(file);
				if ((a & FileAttributes.ReadOnly) != 0)
					File.SetAttributes(file, a & ~FileAttributes.ReadOnly);
				if ((a & FileAttributes.Hidden) != 0)
					File.SetAttributes(file, a & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				File.Delete(file);
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Same attribute clearing for a folder. Directory.Delete here is not recursive, so a
		/// folder that is not empty gives false.
		/// </summary>
		private bool RemoveFolder(string folder)
		{
			bool result = true;
			try
			{
				FileAttributes	a = File.GetAttributes(folder);
				if ((a & FileAttributes.ReadOnly) != 0)
					File.SetAttributes(folder, a & ~FileAttributes.ReadOnly);
				if ((a & FileAttributes.Hidden) != 0)
					File.SetAttributes(folder, a & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				Directory.Delete(folder);
			}
			catch
			{
				result = false;
			}
			return result;
		}
	}
}
