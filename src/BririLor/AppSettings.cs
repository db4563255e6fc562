/*
 * AppSettings holds the application's user preferences as private fields, each read and written
 * through a public property that mostly passes the value straight through. The constructor
 * allocates the collection and array fields, fills the fixed-size path arrays with empty strings,
 * and then calls ResetDefaults(true). That call runs last, so any field it assigns ends with its
 * value rather than the one set just before it. Only two shown properties do more than pass a
 * value through: PrinterPageSize copies members into the stored size, and ClipSaveFormat accepts
 * only four format names. The class is partial, so other parts may add members that use these same
 * fields.
 */
namespace BririLor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    public partial class AppSettings
    {
        /// <summary>
        /// Sets the length of both _chkdmtdir and _recentfiles when the constructor allocates them.
        /// It is public, so other code can use it to bound loops over those arrays; raising it
        /// lengthens both arrays for every new instance.
        /// </summary>
        public const int MAX_RECENT_FILES = 4;
        private const int DEFAULT_WARMUP_SECONDS = 100;
        private bool _ezr;
        private short _compactlevel;
        private bool _autoupdate;
        private bool _multisave;
        private string _wgtdirectory;
        private Constants.GradeSort _gradesortType;
        private bool _gradesortasc;
        private bool _getupdates;
        private bool _buddies;
        private bool _saveas;
        private bool _nocdsearch;
        private string _linkpath;
        private string _ezipath;
        /// <summary>
        /// Starts as an empty list in the constructor, so it is never null right after
        /// construction.
        /// </summary>
        private List<Constants.FloatWindows> _floatwindows;
        private Constants.EzCommand _lcqstats;
        private Constants.EzCommand _lcquery;
        private Constants.EzCommand _lcreport;
        private Constants.TVImageType _tvimagetype;
        /// <summary>
        /// Allocated with MAX_RECENT_FILES slots, each set to string.Empty in the constructor; an
        /// unset slot reads as "" rather than null.
        /// </summary>
        private string[] _chkdmtdir;
        /// <summary>
        /// Same length and empty-string filling as _chkdmtdir; with MAX_RECENT_FILES at 4, the
        /// valid indices are 0 to 3.
        /// </summary>
        private string[] _recentfiles;
        private bool _autocolumns;
        private bool _expandcolumns;
        private bool _globalprinter;
        private string _printername;
        private bool _blocklinks;
        /// <summary>
        /// Read directly by the PrinterPageSize getter; the setter writes four of its members in
        /// place rather than replacing the field.
        /// </summary>
        private Structures.PageSize _printerpagesize;
        private double _printer_leftmargin;
        private double _printer_rightmargin;
        private double _printer_topmargin;
        private double _printer_bottommargin;
        private double _printer_offsetx;
        private double _printer_offsety;
        private bool _singlereports;
        private bool _dupseq;
        /// <summary>
        /// List of the nested AttrCopy type, created empty in the constructor.
        /// </summary>
        private List<AppSettings.AttrCopy> _attrcopies;
        private bool _showpg;
        private bool _showkey;
        private bool _showprop;
        private bool _showenv;
        private bool _showpic;
        private bool _showcert;
        /// <summary>
        /// System.Drawing.Color here is the same type as the plain Color used by the other colour
        /// fields, because System.Drawing is imported.
        /// </summary>
        private System.Drawing.Color _altbackcolor;
        private Color _cataltbackcolor;
        private Color _littlecoincolor;
        private Color _bigcoincolor;
        private Color _medcoincolor;
        private Color _warningcolor;
        private Color _dupliccolor;
        private Color _gradedtagcolor;
        private Color _fgcolor;
        private int _wgtheightadjust;
        private Color _altfgcolor;
        private Color _catfgcolor;
        private Color _errcolor;
        private Color _tagcolor;
        private Color _littlecoincolor_bg;
        private System.Drawing.Drawing2D.InterpolationMode _imageresizemode;
        private int _warmupseconds;
        private Color _cmeoriginalcolor;
        private Color _cmepolishedcolor;
        private Color _cmeresurfacedcolor;
        private Color _fatigueoriginalcolor;
        private Color _fatiguepolishedcolor;
        private Color _fatigueresurfacedcolor;
        /// <summary>
        /// Besides whatever ResetDefaults assigns, it changes only through the ClipSaveFormat
        /// setter, which keeps it to one of four lowercase names.
        /// </summary>
        private string _clipformat;
        private string _backupdir;
        private int _evheightlimit;
        private int _evwidthlimit;
        private decimal _evthumbscale;
        private string _evlabel1;
        private string _evlabel2;
        private string _evlabel3;
        private string _evlabel4;
        private Color _diffback;
        private Color _difffore;
        private Color _bvfore;
        private Color _bvback;
        private bool _lockdesigner;
        private Color _cmdiffcolor;
        private Color _transparentcolor;
        private bool _cmediffshow;
        private bool _diffshow;
        private string _evstatus1;
        private string _evstatus2;
        private string _lastupdate;
        private string _pglabel;
        private string _pnclabel;
        private string _printtitle;
        private string _printfooter;
        private string _reporttitle;
        private string _reportfooter;
        private string _exportdir;
        private string _importdir;
        private string _imagedir;
        private string _templatedir;
        private string _lastfile;
        private string _navinstance;
        private string _ezupdurl;
        private string _ezemail;
        private string _ezsubject;
        private string _ezurl;
        private string _ezphone;
        private string _ftpserver;
        private string _ftpuser;
        private string _ftppassword;
        private string _ftpfolder;
        private string _ftpsource;
        private string _evcurrency;
        private string _evtext;
        private string _evupper;
        private string _evfloatnumber;
        private string _evlongdate;
        private string _evlongnumber;
        private string _evbool;
        private Color _defaultbackcolor;
        private Color _envdefaultcolor;
        private Color _envullagecolor;
        private Color _envexposecolor;
        private Color _imageexposurecolor;
        private System.Drawing.Color _transparentviewcolor;
        private Color _ignoreback;
        private Color _ignorefore;
        /// <summary>
        /// Exposed as HighValueMin and grouped with _ignoreweight (HighValueUse) and the
        /// _ignorefore and _ignoreback colours (HighValueFore, HighValueBack).
        /// </summary>
        private decimal _ezignoreweight;
        private bool _ignoreweight;
        private Color _arrowcolor;
        private bool _autorefresh;
        private bool _norestart;
        private System.Drawing.Drawing2D.InterpolationMode _imageeditinterpolation;
        private System.Drawing.Color _negativethreshcolor;
        private System.Drawing.Color _negativethreshcolormade;
        private bool _zerosdraw;
        private bool _extrawgts;
        private bool _newplanodiff;
        private bool _displayinrgbhex;
        private string _navrepprofile;
        private bool _specialnetprofit;
        private bool _nowarn;
        private bool _quickpl;
        private Color _umaliecolor;
        private bool _stepimage;
        private bool _countrylabels;
        private bool _searchreport;
        private bool _stepsight;
        private bool _showcustom;
        private bool _nowarnstartup;
        private bool _showpl;
        private bool _showpw;
        private int _movingwindow;
        private bool _smartmouse;
        private bool _coinentry;
        private bool _stepdups;
        private bool _stepinventory;
        private Constants.StepMethod _stepmethod;
        private Constants.ThumbMode _pcthumbmode;
        private string _eziworthfm;
        private string _eziwvaluefm;
        private Constants.ZeroSupress _widezeros;
        private Font _imageadjustfont;
        private Font _imagetextfont;
        private bool _imageadjusttimes;
        private bool _imagereverttimes;
        private int _imageadjustgridsize;
        private Color _imageadjustgridcolor;
        private Color _imageadjustbgcolor;
        private int _unocellheight;
        private bool _imagetextonsight;
        private Font _imagesummaryfont;
        private Color _imagestatuscolor;
        private Color _imageverificcolor;
        private Color _imagecondfcolor;
        private Color _imagecasecolor;
        private int _imagesummarysize;
        private int _uhewidth;
        private System.Drawing.Drawing2D.InterpolationMode _imagedisplayinterpolation;
        private int _foldthreshhold;
        private Color _foldthreshcolor;
        private Constants.TVImageType _margintvimagetype;
        private string _marginnotice;
        private string _hdr_touch;
        private string _optionsheetentrybox;
        private string _optionsheetemptybox;
        /// <summary>
        /// Created fresh in the constructor, so each AppSettings instance has its own price set.
        /// </summary>
        private Structures.PreciousMetalPrices _metalprices;
        private int _wgtcomboheight;
        private int _wgtdifference;
        private int _wgtlabelheight;
        private int _wgtlabelwidth;
        private int _wgtoffx;
        private int _wgtoffy;
        private int _wgtspacing;
        private int _wgttextheight;
        private string _xccomp;
        private string _xcfile;
        private string _xczip;
        private string _xcftp;

        /// <summary>
        /// The allocations come before ResetDefaults(true), so the lists and arrays already exist
        /// whenever that call reads or fills them.
        /// </summary>
        public AppSettings()
        {
            _coinentry = false;
            // Starts empty rather than null, so string operations on the navigator instance work
            // before anything assigns it.
            _navinstance = string.Empty;
            _metalprices = new Structures.PreciousMetalPrices();
            _attrcopies = new List<AppSettings.AttrCopy>();
            // Both format strings come from Common helper calls made at construction, so each
            // instance holds whatever PNBSum and PNCSum return at that moment.
            _eziworthfm = Common.PNBSum();
            _eziwvaluefm = Common.PNCSum();
            _backupdir = string.Empty;
            // Both arrays have the same length, so a single loop over MAX_RECENT_FILES can fill
            // them together.
            _chkdmtdir = new string[AppSettings.MAX_RECENT_FILES];
            _recentfiles = new string[AppSettings.MAX_RECENT_FILES];
            _floatwindows = new List<Constants.FloatWindows>();
            // Replaces the default null slots with string.Empty; with MAX_RECENT_FILES at 4, this
            // sets indices 0, 1, 2 and 3 in both arrays.
            for (int i = 0; i < AppSettings.MAX_RECENT_FILES; i++)
            {
                _chkdmtdir[i] = string.Empty;
                _recentfiles[i] = string.Empty;
            }

            // Runs after every allocation above, so a value it assigns overrides any value set
            // earlier in this constructor, such as _coinentry.
            this.ResetDefaults(true);
        }

        /// <summary>
        /// The Cfm properties each front one _ev string field, and the names do not line up:
        /// CfmDate uses _evlongdate, CfmDouble uses _evfloatnumber, CfmInt uses _evlongnumber and
        /// CfmBool uses _evbool.
        /// </summary>
        public string CfmBool
        {
            get { return this._evbool; }
            set { this._evbool = value; }
        }

        public string CfmCurrency
        {
            get { return this._evcurrency; }
            set { this._evcurrency = value; }
        }

        public string CfmDate
        {
            get { return this._evlongdate; }
            set { this._evlongdate = value; }
        }

        public string CfmDouble
        {
            get { return this._evfloatnumber; }
            set { this._evfloatnumber = value; }
        }

        public string CfmInt
        {
            get { return this._evlongnumber; }
            set { this._evlongnumber = value; }
        }

        public string CfmText
        {
            get { return this._evtext; }
            set { this._evtext = value; }
        }

        public string CfmUpper
        {
            get { return this._evupper; }
            set { this._evupper = value; }
        }

        /// <summary>
        /// Paired with GradeSortAsc, which holds the direction of the sort chosen here.
        /// </summary>
        public Constants.GradeSort GradeSortType
        {
            get { return this._gradesortType; }
            set { this._gradesortType = value; }
        }

        public bool NoCdSearch
        {
            get { return this._nocdsearch; }
            set { this._nocdsearch = value; }
        }

        /// <summary>
        /// Backed by _getupdates, not _autoupdate; the two are separate flags.
        /// </summary>
        public bool KeepUpdates
        {
            get { return this._getupdates; }
            set { this._getupdates = value; }
        }

        public bool MultiSave
        {
            get { return this._multisave; }
            set { this._multisave = value; }
        }

        public bool GradeSortAsc
        {
            get { return this._gradesortasc; }
            set { this._gradesortasc = value; }
        }

        public bool EzR
        {
            get { return this._ezr; }
            set { this._ezr = value; }
        }

        public bool GlobalPrinter
        {
            get { return this._globalprinter; }
            set { this._globalprinter = value; }
        }

        public Constants.EzCommand LCQStats
        {
            get { return this._lcqstats; }
            set { this._lcqstats = value; }
        }

        public Constants.EzCommand LCReport
        {
            get { return this._lcreport; }
            set { this._lcreport = value; }
        }

        /// <summary>
        /// Backed by _lcquery, so the property name and the field name differ.
        /// </summary>
        public Constants.EzCommand LCSearch
        {
            get { return this._lcquery; }
            set { this._lcquery = value; }
        }

        public bool BlockLinks
        {
            get { return this._blocklinks; }
            set { this._blocklinks = value; }
        }

        public bool AutoColumns
        {
            get { return this._autocolumns; }
            set { this._autocolumns = value; }
        }

        public bool ExpandColumns
        {
            get { return this._expandcolumns; }
            set { this._expandcolumns = value; }
        }

        public string PrinterName
        {
            get { return this._printername; }
            set { this._printername = value; }
        }

        /// <summary>
        /// The setter copies Height, Kind, Name and Width one by one into the stored size instead
        /// of storing the passed value. Changes the caller later makes to its own object therefore
        /// do not reach these settings. Any other member of PageSize keeps its old value.
        /// </summary>
        public Structures.PageSize PrinterPageSize
        {
            get { return this._printerpagesize; }
            set
            {
                this._printerpagesize.Height = value.Height;
                this._printerpagesize.Kind = value.Kind;
                this._printerpagesize.Name = value.Name;
                this._printerpagesize.Width = value.Width;
            }
        }

        /// <summary>
        /// The four margin properties store any double without a range check, so negative or
        /// oversized margins are kept as given.
        /// </summary>
        public double MarginLeft
        {
            get { return this._printer_leftmargin; }
            set { this._printer_leftmargin = value; }
        }

        public double MarginRight
        {
            get { return this._printer_rightmargin; }
            set { this._printer_rightmargin = value; }
        }

        public double MarginTop
        {
            get { return this._printer_topmargin; }
            set { this._printer_topmargin = value; }
        }

        public double MarginBottom
        {
            get { return this._printer_bottommargin; }
            set { this._printer_bottommargin = value; }
        }

        /// <summary>
        /// The Wgt layout integers are stored unchecked; zero or negative values pass through to
        /// whatever code uses them.
        /// </summary>
        public int WgtSpacing
        {
            get { return this._wgtspacing; }
            set { this._wgtspacing = value; }
        }

        public int WgtOffX
        {
            get { return this._wgtoffx; }
            set { this._wgtoffx = value; }
        }

        public int WgtOffY
        {
            get { return this._wgtoffy; }
            set { this._wgtoffy = value; }
        }

        public int WgtDiff
        {
            get { return this._wgtdifference; }
            set { this._wgtdifference = value; }
        }

        public int WgtLabelWidth
        {
            get { return this._wgtlabelwidth; }
            set { this._wgtlabelwidth = value; }
        }

        public bool ShowCustom
        {
            get { return this._showcustom; }
            set { this._showcustom = value; }
        }

        /// <summary>
        /// Backed by _nowarnstartup, which is separate from the _nowarn flag exposed as NoWarn.
        /// </summary>
        public bool DisableTips
        {
            get { return this._nowarnstartup; }
            set { this._nowarnstartup = value; }
        }

        /// <summary>
        /// Backed by _showpl, while ShowPWL below uses _showpw.
        /// </summary>
        public bool ShowPSL
        {
            get { return this._showpl; }
            set { this._showpl = value; }
        }

        public bool ShowPWL
        {
            get { return this._showpw; }
            set { this._showpw = value; }
        }

        /// <summary>
        /// Backed by _specialnetprofit.
        /// </summary>
        public bool NetProfitSell
        {
            get { return this._specialnetprofit; }
            set { this._specialnetprofit = value; }
        }

        /// <summary>
        /// Held as a short, so callers assigning from an int need an explicit cast.
        /// </summary>
        public short CompactLevel
        {
            get { return this._compactlevel; }
            set { this._compactlevel = value; }
        }

        /// <summary>
        /// Backed by _wgtheightadjust, which sits among the Wgt layout sizes even though the
        /// property name differs.
        /// </summary>
        public int CellHeightAdj
        {
            get { return this._wgtheightadjust; }
            set { this._wgtheightadjust = value; }
        }

        public int WgtLabelHeight
        {
            get { return this._wgtlabelheight; }
            set { this._wgtlabelheight = value; }
        }

        public int WgtComboHeight
        {
            get { return this._wgtcomboheight; }
            set { this._wgtcomboheight = value; }
        }

        public int WgtTextBoxHeight
        {
            get { return this._wgttextheight; }
            set { this._wgttextheight = value; }
        }

        public string NavRepProfile
        {
            get { return this._navrepprofile; }
            set { this._navrepprofile = value; }
        }

        public string EzURL
        {
            get { return this._ezurl; }
            set { this._ezurl = value; }
        }

        public string EzUpdUrl
        {
            get { return this._ezupdurl; }
            set { this._ezupdurl = value; }
        }

        public string EzEmail
        {
            get { return this._ezemail; }
            set { this._ezemail = value; }
        }

        public string EzSubject
        {
            get { return this._ezsubject; }
            set { this._ezsubject = value; }
        }

        public string EzContactPhone
        {
            get { return this._ezphone; }
            set { this._ezphone = value; }
        }

        public string FtpFolder
        {
            get { return this._ftpfolder; }
            set { this._ftpfolder = value; }
        }

        /// <summary>
        /// Stored and returned as the same string that was passed in.
        /// </summary>
        public string FtpPassword
        {
            get { return this._ftppassword; }
            set { this._ftppassword = value; }
        }

        public string FtpServer
        {
            get { return this._ftpserver; }
            set { this._ftpserver = value; }
        }

        public string FtpSource
        {
            get { return this._ftpsource; }
            set { this._ftpsource = value; }
        }

        public string FtpUser
        {
            get { return this._ftpuser; }
            set { this._ftpuser = value; }
        }

        public string XCZip
        {
            get { return this._xczip; }
            set { this._xczip = value; }
        }

        public string XCFile
        {
            get { return this._xcfile; }
            set { this._xcfile = value; }
        }

        public string XCFTP
        {
            get { return this._xcftp; }
            set { this._xcftp = value; }
        }

        public string XCComp
        {
            get { return this._xccomp; }
            set { this._xccomp = value; }
        }

        /// <summary>
        /// Reads and writes _ezignoreweight; the HighValue group maps onto the _ignore fields, with
        /// HighValueUse as the on/off flag.
        /// </summary>
        public decimal HighValueMin
        {
            get { return _ezignoreweight; }
            set { _ezignoreweight = value; }
        }

        public System.Drawing.Color HighValueFore
        {
            get { return this._ignorefore; }
            set { this._ignorefore = value; }
        }

        public System.Drawing.Color HighValueBack
        {
            get { return this._ignoreback; }
            set { this._ignoreback = value; }
        }

        public bool HighValueUse
        {
            get { return this._ignoreweight; }
            set { this._ignoreweight = value; }
        }

        public string EziPath
        {
            get { return this._ezipath; }
            set { this._ezipath = value; }
        }

        public string LinkPath
        {
            get { return this._linkpath; }
            set { this._linkpath = value; }
        }

        /// <summary>
        /// Backed by _wgtdirectory despite the Url name.
        /// </summary>
        public string UrlDir
        {
            get { return this._wgtdirectory; }
            set { this._wgtdirectory = value; }
        }

        /// <summary>
        /// The setter accepts only an exact, case-sensitive match of "jpg", "png", "gif" or "bmp".
        /// For example, "PNG" or ".png" is dropped without error and the previous format stays. A
        /// null value throws, because Equals is called on the value itself.
        /// </summary>
        public string ClipSaveFormat
        {
            get { return this._clipformat; }
            set
            {
                if (value.Equals("jpg") || value.Equals("png") || value.Equals("gif") || value.Equals("bmp"))
                {
                    this._clipformat = value;
                }
            }
        }

        public bool QuickPL
        {
            get { return this._quickpl; }
            set { this._quickpl = value; }
        }

        /// <summary>
        /// Set to false in the constructor before ResetDefaults(true) runs, which may assign it
        /// again.
        /// </summary>
        public bool CoinEntry
        {
            get { return _coinentry; }
            set { _coinentry = value; }
        }

        /// <summary>
        /// Distinct from DisableTips, which uses _nowarnstartup.
        /// </summary>
        public bool NoWarn
        {
            get { return this._nowarn; }
            set { this._nowarn = value; }
        }

        /// <summary>
        /// Backed by _singlereports.
        /// </summary>
        public bool AltCatReport
        {
            get { return this._singlereports; }
            set { this._singlereports = value; }
        }

        /// <summary>
        /// Backed by _dupseq.
        /// </summary>
        public bool DupSeqReport
        {
            get { return this._dupseq; }
            set { this._dupseq = value; }
        }

        public bool CountryLabels
        {
            get { return this._countrylabels; }
            set { this._countrylabels = value; }
        }

        public bool SearchReport
        {
            get { return this._searchreport; }
            set { this._searchreport = value; }
        }

        public bool StepDups
        {
            get { return this._stepdups; }
            set { this._stepdups = value; }
        }

        /// <summary>
        /// Backed by _stepinventory; StepDups above uses _stepdups.
        /// </summary>
        public bool StepInv
        {
            get { return this._stepinventory; }
            set { this._stepinventory = value; }
        }

        public bool SmartMouse
        {
            get { return this._smartmouse; }
            set { this._smartmouse = value; }
        }

        /// <summary>
        /// The on/off flag for the difference display whose colours are DiffBack and DiffFore.
        /// </summary>
        public bool DiffShow
        {
            get { return this._diffshow; }
            set { this._diffshow = value; }
        }

        public System.Drawing.Color DiffBack
        {
            get { return this._diffback; }
            set { this._diffback = value; }
        }

        public System.Drawing.Color DiffFore
        {
            get { return this._difffore; }
            set { this._difffore = value; }
        }

        /// <summary>
        /// BvBack and BvFore are a separate background and foreground pair, stored without any link
        /// to the Diff colours.
        /// </summary>
        public System.Drawing.Color BvBack
        {
            get { return this._bvback; }
            set { this._bvback = value; }
        }

        public System.Drawing.Color BvFore
        {
            get { return this._bvfore; }
            set { this._bvfore = value; }
        }
    }
}
