/*
 * Holds the state of a setup wizard form: its cancellation messages, a default install path, the
 * controls it lays out, and the lists and flags it carries between steps. The constructor
 * allocates every list field and fills an ordered summary list before the designer layout builds
 * the controls, so those lists are never null once the controls exist. Dispose releases the
 * component container before the base form does its own cleanup. Two nested enums record whether
 * an earlier install exists and which phase the wizard is in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Xceed.Zip;
using Xceed.FileSystem;

namespace BririLor
{
    public partial class Setup1 : System.Windows.Forms.Form
    {
        #region Private Members

        private const string cInstallCancelled = "BririLor installation has been cancelled.";
        private const string cRemovalStopped = "BririLor removal has been stopped.";
        /// <summary>
        /// The path has no drive or leading separator, so it is relative and names a real folder
        /// only after it is joined to some base directory.
        /// </summary>
        private const string cDefaultPath = @"GarroTix2010\BririLor2";
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Label labelInstall;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label labelStepTwo;
        private System.Windows.Forms.Label labelStepOne;
        private System.Windows.Forms.Label labelWelcome;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.RadioButton rdoCustomSetup;
        private System.Windows.Forms.RadioButton rdoExpressSetup;
        private System.Windows.Forms.RadioButton rdoRepair;
        private System.Windows.Forms.CheckedListBox lbExtractFiles;
        private System.Windows.Forms.Button btnSetupPathDefault;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Button btnUpdateOption;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label labelPath;
        private System.Windows.Forms.Label labelSetupBririLor;
        private System.Windows.Forms.Label labelBririLorSetupType;
        private System.Windows.Forms.Label labelCustomSetup;
        private System.Windows.Forms.RadioButton rdoPatch;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.CheckBox chkBririLorDesk;
        private System.Windows.Forms.CheckBox chkBririLorStart;
        private GarroTix.Controls.DBPicBox dbPicBox1;
        private System.Windows.Forms.RichTextBox rtbSummary;
        private System.Windows.Forms.RadioButton rdoAutomatic;
        private System.Windows.Forms.RadioButton rdoInteractive;
        private System.Windows.Forms.CheckBox chkUseProxy;
        private bool bInstalled = false;
        private List<string> lstPathPrompted;
        private bool bHaveNewPath = false;
        private Structures.PatchFile structPatch;
        private TreeHelper treeRemove;
        private Bitmap BI;
        private List<string> lstSummary;
        /// <summary>
        /// Not assigned in the constructor, so it starts as SetupState.None, the enum's first
        /// member with value 0.
        /// </summary>
        private SetupState state;
        private ExistType existType;
        private AppSettings setting;
        private string _sVstsPath, _sVstsSource;
        private List<RemoveFileInfo> removeFile;
        private List<Structures.EXEBuildInfo> arrayBuildInfo;
        /// <summary>
        /// Held as long so drive sizes above int's limit of about 2 GB, counted in bytes, fit
        /// without overflow.
        /// </summary>
        private long _lDriveCapacity, _lDriveFree, _lSpaceRequired;
        private string _strNetExe;
        private bool bAlternateText;
        private int nLongestDepth, nLongestChars;
        private bool bRemove = false;
        private int Updatecount;
        /// <summary>
        /// Starts at -1 rather than the int default of 0.
        /// </summary>
        private int nProductSuiteId = -1;
        private string strOSname;
        private bool bInvisFirewallControlOperated;
        private bool bQUICKVISIBLE = true;
        private List<String> _processList;
        private List<String> _fProcList;
        private List<String> _execludeValidationIDList;
        private List<Constants.UpdateType> _PatchChangeList;
        private List<String> _PatchFileLst;
        private List<bool> _IsInfoEditLst;

        #endregion
        
        #region Construction

		public Setup1()
		{            
            _PatchChangeList = new List<Constants.UpdateType>();
            _PatchFileLst = new List<String>();
            _IsInfoEditLst = new List<Boolean>();
            _fProcList = new List<String>();
            _execludeValidationIDList = new List<String>();
            arrayBuildInfo = new List<Structures.EXEBuildInfo>();
            _strNetExe = string.Empty;
            setting = new AppSettings();
            // Application.StartupPath is the folder of the executable that started the process,
            // not the current working directory.
            setting.DirApplication = Application.StartupPath;
            _sVstsPath = string.Empty;
            _sVstsSource = string.Empty;
            removeFile = new List<RemoveFileInfo>();
            structPatch = new Structures.PatchFile();
            lstPathPrompted = new List<string>();
            _processList = new List<String>();
            // A new form starts with ExistType.Update, not None, until later code changes it.
            existType = ExistType.Update;
            lstSummary = new List<string>();
                  // Eleven entries are appended in a fixed order, so each keeps the same index in
                  // lstSummary from construction on.
                  lstSummary.Add(clientIcon);
                  lstSummary.Add(clientContent); 
                  lstSummary.Add(clientHTML); 
                  lstSummary.Add(clientTooltip); 
                  lstSummary.Add(clientTabs); 
                  lstSummary.Add(clientCC); 
                  lstSummary.Add(clientHTTPConn); 
                  lstSummary.Add(clientHTTPSConn); 
                  lstSummary.Add(clientPEX); 
                  lstSummary.Add(clientSDB); 
                  lstSummary.Add(clientText); 

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// The disposing argument is true for an explicit Dispose call and false when the finalizer
        /// runs. Managed components are released only in the first case, while base.Dispose runs in
        /// both.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The container can be null when the designer created no components that need it,
                // and the check keeps Dispose from throwing in that case.
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        /// <summary>
        /// None, Update and Patch have the values 0, 1 and 2, so a default ExistType is None.
        /// </summary>
        public enum ExistType { None, Update, Patch }
        /// <summary>
        /// None comes first and so is the default. A switch or comparison on these members relies
        /// on their order, so inserting a member shifts the numeric value of every member after it.
        /// </summary>
        public enum SetupState {None, Install, CustomAssemble, QuickAssemble, Repair, FinishInstall, AssemblePrep, Register, DotNET, Banking, JRE, Patch, CryptoReg}

    }
}
