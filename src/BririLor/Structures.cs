using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Drawing.Printing;

namespace BririLor
{
    public static class Structures
    {
        #region coin keys and metal prices

        /// <summary>
        /// Free-text notes, comments and an image reference attached to one record by RecordID.
        /// </summary>
        public class SpecialInfo
        {
            public long RecordID;
            public string Notes;
            public string Comments;
            public string Image;

        }

        /// <summary>
        /// Identifying text for a coin, with DenomSort giving the numeric order for denominations
        /// and Alt1..Alt4 holding alternate catalog references.
        /// </summary>
        public class Key5
        {
            public string Denomination;
            public string Year;
            public string TypeReign;
            public string Variety;
            public string MintMark;
            public int DenomSort;
            public string UID;
            public string Alt1;
            public string Alt2;
            public string Alt3;
            public string Alt4;
        }

        /// <summary>
        /// Member-by-member copy of a coin key; strings are reference types and immutable, so
        /// sharing them between src and tar is harmless. Both arguments must be non-null.
        /// </summary>
        public static void Copy(Structures.Key5 src, Structures.Key5 tar)
        {
            // remember to keep these synchronized when adding fields

            tar.Alt1 = src.Alt1;
            tar.Alt2 = src.Alt2;
            tar.Alt3 = src.Alt3;
            tar.Alt4 = src.Alt4;
            tar.Denomination = src.Denomination;
            tar.DenomSort = src.DenomSort;
            tar.MintMark = src.MintMark;
            tar.TypeReign = src.TypeReign;
            tar.UID = src.UID;
            tar.Variety = src.Variety;
            tar.Year = src.Year;
        }

        /// <summary>
        /// Spot price per metal, each with the date it became effective.
        /// </summary>
        public class PreciousMetalPrices
        {
            public decimal Gold;
            public decimal Silver;
            public decimal Platinum;
            public decimal Palladium;
            public DateTime EffGold;
            public DateTime EffSilver;
            public DateTime EffPlatinum;
            public DateTime EffPalladium;
        }

        /// <summary>
        /// Copies each metal price together with its effective date, so a price and its date always
        /// move as a pair.
        /// </summary>
        public static void Copy(Structures.PreciousMetalPrices src, Structures.PreciousMetalPrices tar)
        {
            // remember to keep these synchronized when adding fields

            tar.Gold = src.Gold;
            tar.Palladium = src.Palladium;
            tar.Platinum = src.Platinum;
            tar.Silver = src.Silver;
            tar.EffGold = src.EffGold;
            tar.EffPalladium = src.EffPalladium;
            tar.EffPlatinum = src.EffPlatinum;
            tar.EffSilver = src.EffSilver;

        }

        #endregion

        #region custom copy filters
        /// <summary>
        /// Copy mode for a custom copy filter.
        /// </summary>
        public enum CustCopyType
        {
            All,
            None,
            CopyEnabled
        }

        /// <summary>
        /// Per-field switches that choose which parts of a record are copied; Custom selects the
        /// overall mode.
        /// </summary>
        public class CustomCopyFilter
        {
            public CustCopyType Custom;
            public bool Enabled;
            public bool Location;
            public bool Serial;
            public bool Comments;
            public bool TypeYears;
            public bool Mintage;
            public bool ProofMintage;
            public bool Designer;
            public bool MintLoc;
            public bool Diameter;
            public bool Weight;
            public bool Thickness;
            public bool Composition;
            public bool Edge;
            public bool Description;
            public bool Links;
            public bool Prices;
            public bool Grades;
            public bool Metals;
        }

        /// <summary>
        /// Copies every filter flag and the Custom mode; a field added to CustomCopyFilter is not
        /// copied until a line is added here.
        /// </summary>
        public static void Copy(Structures.CustomCopyFilter src, Structures.CustomCopyFilter tar)
        {
            // remember to keep these synchronized when adding fields

            tar.Custom = src.Custom;
            tar.Enabled = src.Enabled;
            tar.Location = src.Location;
            tar.Serial = src.Serial;
            tar.Comments = src.Comments;
            tar.TypeYears = src.TypeYears;
            tar.Mintage = src.Mintage;
            tar.ProofMintage = src.ProofMintage;
            tar.Designer = src.Designer;
            tar.MintLoc = src.MintLoc;
            tar.Diameter = src.Diameter;
            tar.Weight = src.Weight;
            tar.Thickness = src.Thickness;
            tar.Composition = src.Composition;
            tar.Edge = src.Edge;
            tar.Description = src.Description;
            tar.Links = src.Links;
            tar.Prices = src.Prices;
            tar.Grades = src.Grades;
            tar.Metals = src.Metals;

        }
        #endregion

        #region quickhelp loading
        /// <summary>
        /// Quick-help text for one form, with Tags and Text kept as parallel lists.
        /// </summary>
        public class QHData
        {
            public string Form;
            public System.Collections.Generic.List<string> Tags;
            public System.Collections.Generic.List<string> Text;
            public int Offset;
        }
        #endregion

        #region import support
        /// <summary>
        /// Include and exclude patterns for files and folders used during import.
        /// </summary>
        public class FilterList
        {
            public string IncludeFiles;
            public string ExcludeFiles;
            public string IncludeFolders;
            public string ExcludeFolders;
        }
        #endregion

        #region data backup management
        /// <summary>
        /// Description of one backup set: its size, file counts, CRC and the application, master
        /// and country versions it was taken with.
        /// </summary>
        public class BackupControl
        {
            public string Name;
            public string Description;
            public Constants.BackupType Type;
            public bool Trial;
            public DateTime Created;
            public uint CRC;
            public long FileSize;
            public int TotalFiles;
            public long TotalBytes;
            public short AppMajor;
            public short AppMinor;
            public short MasterMajor;
            public short MasterMinor;
            public short CountryMajor;
            public short CountryMinor;
        }
        #endregion

        #region ezmenu
        #region ezmenu
        // version info 'denotes applicable version of ezMainMenu.Dat
        // Ver(02.08.0003)
        public class EzMenu // denotes various menu structure components and variables
        {
            #region required for basic menu: index tags, command, menu path, menu name and short cut
            public int Tag; // 1 -based index into BM. Main menu is >= 100
            public Constants.EzCommand Command; // Command ID for clicked menu
            public bool Ctrl; // if true, ctrl key used in keyboard shortcut
            public bool Shift; // if true, shift key used in keyboard shortcut
            public bool Alt; // if true, alt key used in keyboard shortcut
            public string Key; // textual representation of keyboard shortcut
            public Keys ShortCut; // penum used to identify user controlled keyboard menu shortcuts
            public string MenuPath; // menu path for parent navigation
            public string Menu; // text of the actual menu item
            #endregion

            #region additional components
            public string Hint; // text that appears in ToolTip for this menu
            public string Message; // text that appears in status bar for this menu
            public string Image; // image file name if present
            #endregion
        }
        #endregion
        #endregion

        #region quickview
        // version info 'denotes applicable version of ezQVtemplates.Dat
        // Ver(02.08.0003)
        public class QVDataCell // denotes a single cell in a typical QV row
        {
            // identity
            public long UserID;         // do not set for grade row: -1 for grade row, -2 for qty row
            /// <summary>
            /// Negative values mark the special rows: -1 for the grade row, -2 for the quantity
            /// row.
            /// </summary>
            public int SeqNum;          // do not set for grade row: -1 for grade row, -2 for qty row
            public Constants.BasDataType Type;

            // data cell members below: the basic design is as follows:
            // MFI fields that are not supplier or calculated have a field name.
            // In essence, we want to take the grid value as a string and save it to the bucket in the correct format
            // so we try to convert values based on their type. There are varying definitions of what the "correct"
            // format should be, so this can be changed during debug.
            public string vString; // text string
            public decimal vCurrency; // currency
            public Int64 vInteger; // integer
            public double vDouble; // double
            public bool vBool; // true/false
            public DateTime vDate; // defaults to minimum SQL datetime (recognized as NULL)
        }

        /// <summary>
        /// Resets a cell to an empty string cell: every value slot is zeroed, and the date is set
        /// to the application's no-date value instead of DateTime.MinValue, so a later save treats
        /// it as no date. UserID and SeqNum are left untouched, so identity survives a reset.
        /// </summary>
        public static void Init(Structures.QVDataCell cell)
        {
            cell.Type = Constants.BasDataType.String;
            cell.vBool = false;
            cell.vCurrency = 0m;
            // Uses Common.NoDate rather than default(DateTime), matching the vDate field comment
            // that its default stands for a missing date.
            cell.vDate = Common.NoDate();
            cell.vDouble = 0d;
            cell.vInteger = 0L;
            cell.vString = string.Empty;
        }

        // denotes a single row from QV source data
        // Major version format is Mmmm, minor version format is Rrrr, Build version is bbbb
        public class QVDataRow
        {
            // perimeter index
            public long UserID; // signed to permit rows containing Grand totals and grade statistics
            /// <summary>
            /// Signed so that total and statistics rows can use negative keys.
            /// </summary>
            public int SeqNum; // signed to permit rows containing Grand totals and grade statistics

            // array of cells in the same order as the QV grid
            public System.Collections.Generic.List<QVDataCell> Columns;
        }
        #endregion

        #region common support
        // denotes a shortcut combination and the command it triggers. This must match Runner.KeyCommands
        public class CommandKeys
        {
            public Keys ShortCut;
            public Constants.EzCommand Command;
        }

        // grandtotals
        // version info 'denotes applicable version of ezGTtemplates.Dat, also see Data.GTControl
        // Ver(02.08.0004)
        public class GTProfile
        {
            public bool Horizontal;
            public bool ShowNoTotals;
            public bool CountryOnly;
            public bool SingleGrades;
            public bool GroupCountries;
            public bool DisplayImage;
            public bool ReportImage;
            public string Profile;

            // values stored in DB
            public bool ShowGRD;
            public bool ShowPWL;
            public bool ShowPSL;
            public bool AllGrades;
            public Constants.GTGradeType GradeType;
            public bool USD;
            public string CurrencyFile; // path to supplied XML file
            public System.Collections.Generic.List<string> Grades;
            public System.Collections.Generic.List<string> Files; // complete path specifications for included files

            // extracted promoted values from the XML at load time
            public decimal CurFactor;
            public int CurDecimals;
            public string CurSymbol;
        }

        // For a given grade, denotes the computed data
        public class GTGrade
        {
            public int GradeIndex; // index of the grade, used by Report
            public int Records;
            public int Items; // non-zero quantity only
            public int Coins; // equals total quantity
            public decimal NetValue;
            public decimal TotalBuy;
            public decimal TotalSell;
            public decimal ANP;
            public decimal Gold;
            public decimal Silver;
            public decimal Palladium;
            public decimal Platinum;
        }

        /// <summary>
        /// Flat copy of one grade's totals; every member is a value type, so tar is fully
        /// independent of src after the call.
        /// </summary>
        public static void Copy(Structures.GTGrade src, Structures.GTGrade tar)
        {
            tar.ANP = src.ANP;
            tar.Coins = src.Coins;
            tar.Gold = src.Gold;
            tar.GradeIndex = src.GradeIndex;
            tar.Items = src.Items;
            tar.NetValue = src.NetValue;
            tar.Palladium = src.Palladium;
            tar.Platinum = src.Platinum;
            tar.Records = src.Records;
            tar.Silver = src.Silver;
            tar.TotalBuy = src.TotalBuy;
            tar.TotalSell = src.TotalSell;
        }

        // For each country, denotes a particular GT report invocation
        public class GTData
        {
            public int CountryID; // if zero, indicates general totals (as distinguished from country specific totals)
            public System.Collections.Generic.List<string> FileNames; // list of database files processed
            public System.Collections.Generic.List<GTGrade> GradeData; // array of grade data indexed same as Grades
        }

        /// <summary>
        /// Deep copy: tar ends up with its own FileNames list and fresh GTGrade objects, so later
        /// edits to tar's grade rows do not change src. Existing tar lists are cleared and reused
        /// rather than replaced, which keeps any other holder of those list references seeing the
        /// new contents. src.FileNames and src.GradeData must both be non-null.
        /// </summary>
        public static void Copy(Structures.GTData src, Structures.GTData tar)
        {
            tar.CountryID = src.CountryID;

            // Clearing before the loops below means a repeated Copy into the same target replaces
            // the contents instead of appending a second set.
            if (tar.FileNames == null)
                tar.FileNames = new System.Collections.Generic.List<string>();
            else
                tar.FileNames.Clear();

            if (tar.GradeData == null)
                tar.GradeData = new System.Collections.Generic.List<GTGrade>();
            else
                tar.GradeData.Clear();

            foreach (string fileName in src.FileNames)
                tar.FileNames.Add(fileName);

            // Each grade gets a new GTGrade so the index order of GradeData is kept, one copy per
            // source entry, matching the Grades indexing noted on the field.
            foreach (GTGrade grade in src.GradeData)
            {
                GTGrade copy = new GTGrade();
                Copy(grade, copy);
                tar.GradeData.Add(copy);
            }
        }

        // denotes control data for user label fields
        public class LabelData // must match DataUserFields
        {
            public Constants.MFI MFI;
            public string DisplayName;
            public string ShortName;
            public string PrintShort;
            public string PrintLong;
        }

        /// <summary>
        /// Flat copy of a label definition; all members are strings or an enum value.
        /// </summary>
        public static void Copy(Structures.LabelData src, Structures.LabelData tar)
        {
            tar.DisplayName = src.DisplayName;
            tar.MFI = src.MFI;
            tar.PrintShort = src.PrintShort;
            tar.PrintLong = src.PrintLong;
            tar.ShortName = src.ShortName;
        }

        public class NavListEntry // denotes a database file, description and sizes
        {
            /// <summary>
            /// Name only; the path is supplied elsewhere.
            /// </summary>
            public string FileName; // file name, no path
            public string Description; // description if supplied
            public int Entries; // total cataloger records
            public long Size; // in bytes

        }

        #endregion

        #region fcac externals
        // denotes the identity and local configuration of an catalog. What gets locally-stored is different
        // for this than the other configuration fields because of deployment issues related to CIDs. So a WebID
        // must be provided to maintain the cross-reference... See External
        // Version info Denotes required version of ezConfig.Xml to support inclusion of this class
        // Ver(02.07.0032)
        public class FAConfig
        {
            // fields inherited from Issue... FID, perhaps Type, Year, VID, Revision
            // all subject to duplication scrutiny/update
            public short FID; // ^|uniqueness, change requires detection of item identity & Issue.FID change
            public Constants.FTCType Type; // used for group naming
            public int CID; // ^|uniqueness, change requires detection of item identity
            public short VID; // ^|uniqueness, change requires detection of item identity
            public short Revision;
        }

        // denotes the identity and local configuration of an variety. What gets locally-stored is different
        // for this than the other configuration fields because of deployment issues related to CIDs. So a WebID
        // must be provided to maintain the cross-reference... See External
        // Version info Denotes required version of ezConfig.Xml to support inclusion of this class
        // Ver(02.07.0032)
        public class FVConfig
        {
            // fields inherited from Issue... FID, perhaps Type, Year, VID, Revision
            // all subject to duplication scrutiny/update
            public short FID; // ^|uniqueness, change requires detection of item identity & Issue.FID change
            public short VID; // ^|uniqueness, change requires detection of item identity

            public string Desc;
        }

        // denotes the identity and local configuration of an catalog. What gets locally-stored is different
        // for this than the other configuration fields because of deployment issues related to CIDs. So a WebID
        // must be provided to maintain the cross-reference... See External
        // Version info Denotes required version of ezConfig.Xml to support inclusion of this class
        // Ver(02.07.0032)
        public class FCConfig
        {
            // fields inherited from Issue... FID, perhaps Type, Year, VID, Revision
            // all subject to duplication scrutiny/update
            public short FID; // ^|uniqueness, change requires detection of item identity & Issue.FID change
            public short VID; // ^|uniqueness, change requires detection of item identity
            public int CID; // ^|uniqueness, change requires detection of item identity
        }
        #endregion

        #region quickdup processing
        // denotes a set of user/mfi values we're maintaining
        // version info 'denotes applicable version of ezMain.Dat
        // Ver(02.08.0008)
        public class QuickDup
        {
            // convenient controller to cascade changes
            public bool BV;

            // no values allow null by design(today)
            public DateTime BuyDate;
            public decimal BuyPrice;
            public string BuyFrom;
            public DateTime SellDate;
            public decimal SellPrice;
            public string SellTo;
            public string MainLocation;
            public string Location;
            public string MainComments;
            public string Comments;
            public string GradedBy;
            public System.Collections.Generic.List<string> GradeName;
            public System.Collections.Generic.List<int> GradeQty;
        }

        /// <summary>
        /// Values applied during rapid entry; Grades is deep-copied by the Copy below.
        /// </summary>
        public class RapidEntry
        {
            public DateTime BuyDate;
            public DateTime SellDate;
            public bool BV;// convenient controller to cascade changes
            public bool BVgtMV;
            public string BuyFrom;
            public string SellTo;
            public string MainLocation;
            public string MainComments;
            public string Location;
            public string Comments;
            public string GradedBy;
            public Constants.RMEInvMode InvMode;
            public System.Collections.Generic.List<string> Grades;
            public int Quantity;
            public bool GlobalPrice;
            public decimal Price;
            public decimal BuyPrice;
            public decimal SellPrice;
        }

        /// <summary>
        /// Copies every RapidEntry member; Grades is rebuilt element by element so tar owns a
        /// separate list. src.Grades must be non-null; a null or existing tar.Grades is handled by
        /// creating or clearing it first.
        /// </summary>
        public static void Copy(Structures.RapidEntry src, Structures.RapidEntry tar)
        {
            // Reusing and clearing the existing list keeps shared references to tar.Grades valid
            // while dropping any grades left from an earlier copy.
            if (tar.Grades == null)
                tar.Grades = new System.Collections.Generic.List<string>();
            else
                tar.Grades.Clear();

            foreach (string grade in src.Grades)
                tar.Grades.Add(grade);

            tar.BuyDate = src.BuyDate;
            tar.BuyFrom = src.BuyFrom;
            tar.BuyPrice = src.BuyPrice;
            tar.BV = src.BV;
            tar.BVgtMV = src.BVgtMV;
            tar.Comments = src.Comments;
            tar.GlobalPrice = src.GlobalPrice;
            tar.GradedBy = src.GradedBy;
            tar.InvMode = src.InvMode;
            tar.Location = src.Location;
            tar.MainComments = src.MainComments;
            tar.MainLocation = src.MainLocation;
            tar.Price = src.Price;
            tar.Quantity = src.Quantity;
            tar.SellDate = src.SellDate;
            tar.SellPrice = src.SellPrice;
            tar.SellTo = src.SellTo;
        }
        #endregion

        #region update patching
        /// <summary>
        /// Header of an update patch: versions, counts, and parallel lists describing each stored
        /// type, build and blob by position.
        /// </summary>
        public class PatchFile
        {
            public int UpdateVersion;
            public bool Trial; // if true, GTC fields will be set to zero and no Master will be applied
            public bool Free; // if true, no cost for the update
            public short MajorApp;
            public short MajorMaster;
            public short MajorCountry;
            public short MajorRequired;
            public short MinorApp;
            public short MinorMaster;
            public short MinorCountry;
            public short MinorRequired;
            public int BuildVersion;
            public string Name; // options: master | standard | image1..image4
            public int ID;
            public string Seed;
            public int TotalCountry;
            public bool HasImages;
            public string Description;
            public string Notes;
            public string Password; // used 'in place' of eBlowfish strings; retain as plain text
            public DateTime PatchDate;
            public int TotalDataStores;
            public int TotalBuilds;
            public int TotalFiles;
            public int TotalTypes;

            // encapsulated storage TYPES and matching versions
            public System.Collections.Generic.List<DataStore.StorageType> StoreTypes;
            public System.Collections.Generic.List<int> StoreVersions;
            public System.Collections.Generic.List<EXEBuildInfo> BuildInfo;

            // blob details
            public System.Collections.Generic.List<Constants.UpdateType> UpdateTypes;
            public System.Collections.Generic.List<string> UpdateDates;
            public System.Collections.Generic.List<string> BlobNames;
            public System.Collections.Generic.List<int> BlobSizes;
            public System.Collections.Generic.List<uint> BlobCRC;
        }

        /// <summary>
        /// Version numbers for one executable build, split into major, minor, build and private
        /// parts.
        /// </summary>
        public class EXEBuildInfo
        {
            public short MajorApp;
            public short MajorMaster;
            public short MajorCountry;
            public short MinorApp;
            public short MinorMaster;
            public short MinorCountry;
            public int BuildVersion;
            public short MajorPart;
            public short MinorPart;
            public short BuildPart;
            public short PrivatePart;
        }

        /// <summary>
        /// Disc name with the list of numbers assigned to it.
        /// </summary>
        public class DiscDist // denotes an array of 1..x zero-based unique numbers that have been assigned to a disc name
        {
            public string DiscName;
            public System.Collections.Generic.List<int> Indices;
        }
        #endregion
        
        #region master data and spreadsheet actions
        // version info 'denotes applicable version of ezEnvironMenu.Dat
        // Ver(02.08.0004)
        public class CellColumn
        {
            #region coded attributes
            public Constants.MFI MFI; // internal identity code for this field
            public int CFI; // instance field identity (generated on the fly, used to reference CFTL)
            public string Name; // field name as used in SQL database.dbf
            public Constants.TableSource Source; // which table of Source is this object from
            public string DisplayMask; // ##,##0 mask applied formats for display
            public Constants.FieldType Type; // numeric, text, date, etc.
            public Constants.FieldClass Class; // standard, user-managed, system...
            public Constants.TextAlign Align; // generic text alignment
            public int GradeGroupIndex; // index of "stock" column group if not -1
            public short MaxChars; // max number of characters for numeric and text fields only
            public double PrintWidth; // fractional inches for use with printing and QV margin calculations
            public Constants.FieldRender RenderMode; // source, control or calculated
            public bool IsTotaled;
            public bool IsSortable;
            #endregion

            #region images and accessors
            public string DisplayName;
            public string ShortName; // should be by far the most compact textual representation
            public string PrintShort;
            public string PrintLong;
            #endregion

            #region operational controls
            public bool Hidden; // replaced several years ago by a vector bit, maintained for legacy code  [length]
            public int Width; // in pixels with 100% DPI, rest is derived from this width
            public decimal TotalCur;
            public decimal TotalDec;
            public double TotalDbl;
            public Int64 TotalInt;
            public bool Added; // managed by group-change logic
            public bool Empty; // added for SQLbox
            public double PWidth; // "printable" gridcolumn width in inches
            #endregion
        }

        /// <summary>
        /// Member-by-member copy of a grid column including running totals and derived print
        /// widths, so the copy carries the source column's current totals as well as its
        /// definition.
        /// </summary>
        public static void Copy(Structures.CellColumn src, Structures.CellColumn tar)
        {
            tar.Added = src.Added;
            tar.Align = src.Align;
            tar.CFI = src.CFI;
            tar.Class = src.Class;
            tar.DisplayMask = src.DisplayMask;
            tar.DisplayName = src.DisplayName;
            tar.Empty = src.Empty;
            tar.GradeGroupIndex = src.GradeGroupIndex;
            tar.Hidden = src.Hidden;
            tar.IsSortable = src.IsSortable;
            tar.IsTotaled = src.IsTotaled;
            tar.MaxChars = src.MaxChars;
            tar.MFI = src.MFI;
            tar.Name = src.Name;
            tar.PrintLong = src.PrintLong;
            tar.PrintShort = src.PrintShort;
            tar.PrintWidth = src.PrintWidth;
            tar.PWidth = src.PWidth;
            tar.RenderMode = src.RenderMode;
            tar.ShortName = src.ShortName;
            tar.Source = src.Source;
            tar.TotalCur = src.TotalCur;
            tar.TotalDec = src.TotalDec;
            tar.TotalDbl = src.TotalDbl;
            tar.TotalInt = src.TotalInt;
            tar.Type = src.Type;
            tar.Width = src.Width;
        }

        // version info 'denotes applicable version of CtrlList.Dat, also see Macro.CatalogData
        // Ver(02.08.0004)
        public class RegCountry // local denormalized data from regData, one per Country
        {
            public string FileName; // database filename, extension not shown
            public int CountryID; // denormalized: see regMstCountry.FileName
            public string Description;
            public bool ListHide; // from regCountry
            public short MajorVersion; // copied in from CRData.Dat::ENTRY
            public short MinorVersion; // copied in from CRData.Dat::ENTRY
            public bool Loaded; // false after Reset(), true after initialization, then only if forced
            public string DataName; // assigned from connected file
        }

        /// <summary>
        /// Flat copy of one country registration entry, including the Loaded flag, so a copy of an
        /// unloaded entry stays unloaded.
        /// </summary>
        public static void Copy(Structures.RegCountry src, Structures.RegCountry tar)
        {
            tar.CountryID = src.CountryID;
            tar.DataName = src.DataName;
            tar.Description = src.Description;
            tar.FileName = src.FileName;
            tar.ListHide = src.ListHide;
            tar.Loaded = src.Loaded;
            tar.MajorVersion = src.MajorVersion;
            tar.MinorVersion = src.MinorVersion;
        }
        #endregion

        #region "master" repository
        // version info 'denotes applicable version of MRData.Dat
        // Ver(02.08.0029)
        public class MasterField
        {
            // primary fields
            public string Name; // field name as used by ezDatabase
            public Constants.MFI MFI; // bririLor code value for this field (source)
            public int CFI; // control index for custom fields
            public Constants.TableSource Source; // allows Profile to handle both repository and standard sources
            public Constants.FieldType Type; // numeric, text, date, etc
            public Constants.FieldClass Class; // standard, user-managed, system...
            public Constants.TextAlign Align; // generic text alignment
            public short MaxChars; // max number of characters for numeric and text fields only
            public string DisplayMask; // formats for display
            public double PrintWidth; // fractional inches for use with printing and QV margin calculations
            public Constants.FieldRender RenderMode; // source, control or calculated
            public bool IsSearchable;
            public bool IsReportable;
            public bool IsTotaled;
            public bool IsRestricted; // used for embargoed fields when registering for the first time
            public bool IsSortable;
            public bool IsDisabled;

            // basic names  
            public string InternalName; // leave this in the User(short) naming scheme
            public string DisplayName; // user-assigned for user fields, "friendly" name for standard fields
            public string ShortName; // USER_nnnnn, 10-character prefix, etc
            public string PrintShort; // maximum abbreviated name for printing
            public string PrintLong; // maximum label name for printing
            public string Description; // tooltip descriptor for UserMatrix Browse and other contexts

            // utility
            public Int16 SortOrder; // incrementing values for user field only
        }

        /// <summary>
        /// Reports whether two field definitions differ in any of the compared members, checking
        /// the cheap alignment first and returning on the first mismatch found. String members are
        /// compared with Equals on the first argument, so every compared string in f1 must be
        /// non-null or the call throws; an empty string and null are not treated as equal. String
        /// comparison is ordinal and case-sensitive, so "Year" and "year" count as different.
        /// </summary>
        public static bool Different(Structures.MasterField f1, Structures.MasterField f2)
        {
            if (f1.Align != f2.Align) return true;
            if (!f1.Description.Equals(f2.Description)) return true;
            if (!f1.DisplayMask.Equals(f2.DisplayMask)) return true;
            if (!f1.DisplayName.Equals(f2.DisplayName)) return true;
            if (!f1.InternalName.Equals(f2.InternalName)) return true;
            if (!f1.Name.Equals(f2.Name)) return true;
            if (!f1.PrintLong.Equals(f2.PrintLong)) return true;
            if (!f1.PrintShort.Equals(f2.PrintShort)) return true;
            if (!f1.ShortName.Equals(f2.ShortName)) return true;
            if (f1.Class != f2.Class) return true;
            if (f1.IsDisabled != f2.IsDisabled) return true;
            if (f1.IsReportable != f2.IsReportable) return true;
            if (f1.IsRestricted != f2.IsRestricted) return true;
            if (f1.IsSearchable != f2.IsSearchable) return true;
            if (f1.IsSortable != f2.IsSortable) return true;
            if (f1.IsTotaled != f2.IsTotaled) return true;
            if (f1.MaxChars != f2.MaxChars) return true;
            if (f1.RenderMode != f2.RenderMode) return true;
            if (f1.Source != f2.Source) return true;
            if (f1.Type != f2.Type) return true;
            if (f1.SortOrder != f2.SortOrder) return true;
            return false;
        }

        /// <summary>
        /// Copies every MasterField member, including PrintWidth, MFI and CFI, which Different does
        /// not compare.
        /// </summary>
        public static void Copy(Structures.MasterField src, Structures.MasterField tar)
        {
            tar.Align = src.Align;
            tar.Class = src.Class;
            tar.Description = src.Description;
            tar.DisplayName = src.DisplayName;
            tar.InternalName = src.InternalName;
            tar.IsDisabled = src.IsDisabled;
            tar.IsReportable = src.IsReportable;
            tar.IsRestricted = src.IsRestricted;
            tar.IsSearchable = src.IsSearchable;
            tar.IsSortable = src.IsSortable;
            tar.IsTotaled = src.IsTotaled;
            tar.MaxChars = src.MaxChars;
            tar.DisplayMask = src.DisplayMask;
            tar.PrintWidth = src.PrintWidth;
            tar.Name = src.Name;
            tar.PrintLong = src.PrintLong;
            tar.PrintShort = src.PrintShort;
            tar.RenderMode = src.RenderMode;
            tar.Source = src.Source;
            tar.Type = src.Type;
            tar.ShortName = src.ShortName;
            tar.SortOrder = src.SortOrder;
            tar.MFI = src.MFI;
            tar.CFI = src.CFI;
        }

        /// <summary>
        /// Replaces the whole target list with independent copies of each source field, keeping
        /// source order. tarList is cleared first, so passing the same list as both arguments
        /// leaves it empty. Both lists must be non-null.
        /// </summary>
        public static void CopyList(System.Collections.Generic.List<Structures.MasterField> srcList, System.Collections.Generic.List<Structures.MasterField> tarList)
        {
            tarList.Clear();
            foreach (MasterField field in srcList)
            {
                MasterField copy = new MasterField();
                Copy(field, copy);
                tarList.Add(copy);
            }
        }
        #endregion

        #region user field control table
        /// <summary>
        /// Saved grid position together with the coin key it pointed to.
        /// </summary>
        public class BookMark
        {
            public int Position;
            public long UserID;
            public int SeqNum;
            public string Denomination;
            public string Year;
            public string TypeReign;
            public string Variety;
            public string MintMark;
        }

        /// <summary>
        /// Flat copy of a bookmark position and its coin key strings.
        /// </summary>
        public static void Copy(Structures.BookMark src, Structures.BookMark tar)
        {
            tar.Denomination = src.Denomination;
            tar.MintMark = src.MintMark;
            tar.Position = src.Position;
            tar.SeqNum = src.SeqNum;
            tar.TypeReign = src.TypeReign;
            tar.UserID = src.UserID;
            tar.Variety = src.Variety;
            tar.Year = src.Year;
        }

        /// <summary>
        /// Two-part record key: UserID plus SeqNum.
        /// </summary>
        public class CoinKey
        {
            public long UserID;
            public int SeqNum;
        }

        /// <summary>
        /// Display data for one thumbnail: catalog references, four image names and the coin key
        /// text.
        /// </summary>
        public class ThumbEntry
        {
            public long UserID;
            public string UserCat1;
            public string UserCat2;
            public string UserCat3;
            public string UserCat4;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public string ImgObverse;
            public string ImgReverse;
            public string ImgObverse2;
            public string ImgReverse2;
            public string Denomination;
            public string Year;
            public string TypeReign;
            public string Variety;
            public string MintMark;
            public string Notes;
            public bool Custom;
            public bool Inventoried;
        }

        /// <summary>
        /// Flat copy of a thumbnail entry, including image file names and the Custom and
        /// Inventoried flags.
        /// </summary>
        public static void Copy(Structures.ThumbEntry src, Structures.ThumbEntry tar)
        {
            tar.AltCat1 = src.AltCat1;
            tar.AltCat2 = src.AltCat2;
            tar.AltCat3 = src.AltCat3;
            tar.AltCat4 = src.AltCat4;
            tar.Custom = src.Custom;
            tar.Denomination = src.Denomination;
            tar.ImgObverse = src.ImgObverse;
            tar.ImgObverse2 = src.ImgObverse2;
            tar.ImgReverse = src.ImgReverse;
            tar.ImgReverse2 = src.ImgReverse2;
            tar.Inventoried = src.Inventoried;
            tar.MintMark = src.MintMark;
            tar.Notes = src.Notes;
            tar.TypeReign = src.TypeReign;
            tar.UserCat1 = src.UserCat1;
            tar.UserCat2 = src.UserCat2;
            tar.UserCat3 = src.UserCat3;
            tar.UserCat4 = src.UserCat4;
            tar.UserID = src.UserID;
            tar.Variety = src.Variety;
            tar.Year = src.Year;
        }

        /// <summary>
        /// Replaces the target list with independent copies of each entry in source order. tarList
        /// is cleared first, so passing one list as both arguments empties it.
        /// </summary>
        public static void CopyList(System.Collections.Generic.List<Structures.ThumbEntry> srcList, System.Collections.Generic.List<Structures.ThumbEntry> tarList)
        {
            tarList.Clear();
            foreach (ThumbEntry entry in srcList)
            {
                ThumbEntry copy = new ThumbEntry();
                Copy(entry, copy);
                tarList.Add(copy);
            }
        }
        #endregion

        #region grade sequencing
        // version info 'denotes applicable version of MGData.Dat
        // Ver(02.08.0007)
        public class MasterGrade // denotes a Grade with it's sortordering, visibility and a user group
        {
            // basic key
            public string Grade; // unique external 'primary key'

            // local attributes
            public Int16 SortOrder;
            public bool Visible;
            public string Group;

        }

        /// <summary>
        /// Flat copy of one grade's key, order, visibility and group.
        /// </summary>
        public static void Copy(Structures.MasterGrade src, Structures.MasterGrade tar)
        {
            tar.Group = src.Group;
            tar.Grade = src.Grade;
            tar.SortOrder = src.SortOrder;
            tar.Visible = src.Visible;
        }

        /// <summary>
        /// Replaces the target list with independent grade copies in source order; the order
        /// matters because it is the grade sequence. Clearing first means the same list passed
        /// twice ends up empty.
        /// </summary>
        public static void CopyList(System.Collections.Generic.List<Structures.MasterGrade> srcList, System.Collections.Generic.List<Structures.MasterGrade> tarList)
        {
            tarList.Clear();
            foreach (MasterGrade grade in srcList)
            {
                MasterGrade copy = new MasterGrade();
                Copy(grade, copy);
                tarList.Add(copy);
            }
        }

        /// <summary>
        /// Compares grade, group and visibility only; two grades that differ just in SortOrder are
        /// reported as the same. Grade and Group in d1 must be non-null because Equals is called on
        /// them.
        /// </summary>
        public static bool Different(Structures.MasterGrade d1, Structures.MasterGrade d2)
        {
            if (!d1.Grade.Equals(d2.Grade)) return true;
            if (!d1.Group.Equals(d2.Group)) return true;
            if (d1.Visible != d2.Visible) return true;
            return false;
        }
        #endregion

        #region denominations
        // version info 'denotes applicable version of MRData.Dat
        // Ver(02.08.0029)
        public class Denomination
        {
            // basic key
            public string DenomValue; // unique external 'primary key'

            // local attributes
            public Int16 SortOrder;
            public bool Supplied;
        }

        /// <summary>
        /// Flat copy of one denomination's key, order and supplied flag.
        /// </summary>
        public static void Copy(Structures.Denomination src, Structures.Denomination tar)
        {
            tar.DenomValue = src.DenomValue;
            tar.SortOrder = src.SortOrder;
            tar.Supplied = src.Supplied;
        }

        /// <summary>
        /// Replaces the target list with independent denomination copies in source order. Clearing
        /// first means the same list passed twice ends up empty.
        /// </summary>
        public static void CopyList(System.Collections.Generic.List<Structures.Denomination> srcList, System.Collections.Generic.List<Structures.Denomination> tarList)
        {
            tarList.Clear();
            foreach (Denomination denomination in srcList)
            {
                Denomination copy = new Denomination();
                Copy(denomination, copy);
                tarList.Add(copy);
            }
        }

        /// <summary>
        /// Linear search for the first entry whose DenomValue equals value exactly (ordinal,
        /// case-sensitive). Returns -1 when the list is empty or nothing matches, so callers must
        /// test for -1 before indexing. With duplicate keys only the lowest index is ever returned.
        /// Every DenomValue in the list must be non-null, because Equals is called on the list
        /// entry rather than on value; a null value simply never matches.
        /// </summary>
        public static int IndexOf(System.Collections.Generic.List<Structures.Denomination> list, string value)
        {
            for (int index = 0; index < list.Count; index++)
            {
                if (list[index].DenomValue.Equals(value))
                    return index;
            }
            return -1;
        }

        /// <summary>
        /// Two denominations count as different only when their DenomValue keys differ; SortOrder
        /// and Supplied are not part of the comparison. d1.DenomValue must be non-null.
        /// </summary>
        public static bool Different(Structures.Denomination d1, Structures.Denomination d2)
        {
            return !d1.DenomValue.Equals(d2.DenomValue);
        }
        #endregion

        #region Control
        // version info 'denotes applicable version of Control.Data
        // Ver(02.08.0050)
        public class ControlData
        {
            // working fields
            public short MajorVersion;
            public short MinorVersion;
            public string Country;
            public string FileName;
            public string DataName;
            public string Description;
            public bool Custom; // if true, DataName derived from Description, else FileName
            public bool PricingHave;
            public string PricingDate; // always yyyymmdd
            public bool Initialized;
            public bool UseTotals; // f=regular, t=special-case for control table in user databases
            public DateTime CreatedOn;
            public bool Release;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public short CurDecimals;
            public decimal CurFactor;
            public string CurSymbol;
            public DateTime FirstRun;

            public string Extender;
            public int Elapsed;
            public bool Expired;
            public DateTime LastCompacted;

            public string CurrentPricing;

            public bool Pending;
        }

        /// <summary>
        /// Member-by-member copy of control data into an existing target.
        /// </summary>
        public static void Copy(Structures.ControlData src, Structures.ControlData tar)
        {
            tar.AltCat1 = src.AltCat1;
            tar.AltCat2 = src.AltCat2;
            tar.AltCat3 = src.AltCat3;
            tar.AltCat4 = src.AltCat4;
            tar.Country = src.Country;
            tar.CreatedOn = src.CreatedOn;
            tar.CurDecimals = src.CurDecimals;
            tar.CurFactor = src.CurFactor;
            tar.CurSymbol = src.CurSymbol;
            tar.Custom = src.Custom;
            tar.DataName = src.DataName;
            tar.Description = src.Description;
            tar.FileName = src.FileName;
            tar.Initialized = src.Initialized;
            tar.MajorVersion = src.MajorVersion;
            tar.MinorVersion = src.MinorVersion;
            tar.PricingDate = src.PricingDate;
            tar.PricingHave = src.PricingHave;
            tar.Release = src.Release;
            tar.UseTotals = src.UseTotals;
            tar.FirstRun = src.FirstRun;
            tar.LastCompacted = src.LastCompacted;
            tar.CurrentPricing = src.CurrentPricing;
            tar.Pending = src.Pending;
        }
        #endregion

        #region Control
        // version info 'denotes applicable version of ezUserTemplates.Dat
        // Ver(02.07.0038)
        public class TextData
        {
            // path in which to find the report form
            public string Form;

            // hook int line number, used to position cursor when past line will
            // show up.  the cursor is actually position on the next line.
            //
            public int Tag;

            // This is displayed when the cursor hovers over the line before clicking.
            // this will have a sequence like this: in the rptt file, use &tt up front
            // for the text, then we can place a "Learn more.." hyperlink.  If &tt is
            // not at the front of the sentence, it will not be displayed as a tooltip.
            //
            public string ToolTip;

            // This message will be displayed in the StatusStrip.  In the rptt file, & is used
            // for the label to display it.
            //
            public string Message;

            // overlays Country z-reserved fields. do not enable if no countries
            public bool Country;

            // overlays DataChange z-reserved fields. do not enable if no datachange ids
            public bool DataChange;

            // Name of an image to display on the report
            public string Image;
        }
        #endregion

        #region QVColumn
        // denotes the user's column (sort) choice
        // Ver(02.06.0047)
        public class SortField
        {
            public string fieldName;

            // Master or Catalog Set
            //
            public Constants.TableSource tableSource;

            public bool ascendOrder;

            // true for case-insensitive sortfields
            // false for case-sensitive (application default)
            //
            public bool caseInsensitive;
        }

        // denotes a user label, similar to an MFI structure
        // also see: Data.UserFields
        // version info 'denotes applicable version of ezUserFields.Dat
        // Ver(02.08.0004)
        public class UserField
        {
            // used for update management
            public string FieldName; // unique external ID, ex. USER_99999
            public Constants.UserDataType DataType;

            // attributes
            public string DisplayName;
            public string PrintShortName;
            public string PrintLongName;
            public Constants.TextAlign Align;
            public bool Visible;
            public bool Totals;
            public bool Searchable;
            public bool Reportable;
            public bool Copy;
            public short MaxChars; // max number of characters for numeric and text fields only
            public double PrintWidth; // fractional inches for use with printing and QV margin calculations
            public Constants.FieldRender RenderMode; // source, control or calculated
            public string DisplayMask;
            public short SortOrder;
        }

        /// <summary>
        /// Member-by-member copy of a user field definition into an existing target.
        /// </summary>
        public static void Copy(Structures.UserField src, Structures.UserField tar)
        {
            tar.Align = src.Align;
            tar.Copy = src.Copy;
            tar.DataType = src.DataType;
            tar.DisplayName = src.DisplayName;
            tar.FieldName = src.FieldName;
            tar.PrintLongName = src.PrintLongName;
            tar.PrintShortName = src.PrintShortName;
            tar.Totals = src.Totals;
            tar.Visible = src.Visible;
            tar.MaxChars = src.MaxChars;
            tar.PrintWidth = src.PrintWidth;
            tar.RenderMode = src.RenderMode;
            tar.Searchable = src.Searchable;
            tar.Reportable = src.Reportable;
            tar.DisplayMask = src.DisplayMask;
            tar.SortOrder = src.SortOrder;
        }

        /// <summary>
        /// Replaces the target list with independent copies produced by the UserField Copy above,
        /// in source order. Clearing first means the same list passed twice ends up empty.
        /// </summary>
        public static void CopyList(System.Collections.Generic.List<Structures.UserField> srcList, System.Collections.Generic.List<Structures.UserField> tarList)
        {
            tarList.Clear();
            foreach (UserField field in srcList)
            {
                UserField copy = new UserField();
                Copy(field, copy);
                tarList.Add(copy);
            }
        }
        #endregion

        #region Country
        // version info 'denotes applicable version of ezCountries.Dat
        // Ver(02.07.0001)
        public class Country
        {
            // basic key
            public int CountryID; // unique external 'primary key'
            public string DataName; // name to use for printed/displayed output

            // local attributes
            public string UpperName; // uppercase
            public string MixedName; // longer names than DataName, America becomes United States, etc
            public string FlagFile; // file name portion only (path supplied at runtime)
            public string Alt1;
            public string Alt2;
            public string Alt3;
            public string Alt4;
            public string FileName; // name in CRData.Dat, used to count and calculate files
            public bool Supplied; // f=LocalCountry, t=supplied
        }

        /// <summary>
        /// Flat copy of a country record; the flag file name is copied as stored, without a path.
        /// </summary>
        public static void Copy(Structures.Country src, Structures.Country tar)
        {
            tar.Alt1 = src.Alt1;
            tar.Alt2 = src.Alt2;
            tar.Alt3 = src.Alt3;
            tar.Alt4 = src.Alt4;
            tar.CountryID = src.CountryID;
            tar.DataName = src.DataName;
            tar.FileName = src.FileName;
            tar.FlagFile = src.FlagFile;
            tar.MixedName = src.MixedName;
            tar.Supplied = src.Supplied;
            tar.UpperName = src.UpperName;
        }

        /// <summary>
        /// Replaces the target list with independent country copies in source order. Clearing first
        /// means the same list passed twice ends up empty.
        /// </summary>
        public static void CopyList(System.Collections.Generic.List<Structures.Country> srcList, System.Collections.Generic.List<Structures.Country> tarList)
        {
            tarList.Clear();
            foreach (Country country in srcList)
            {
                Country copy = new Country();
                Copy(country, copy);
                tarList.Add(copy);
            }
        }
        #endregion

        #region
        /// <summary>
        /// One paper size as reported for a printer, with its PaperKind.
        /// </summary>
        public class PageSize
        {
            public int Width;
            public int Height;
            public string Name;
            public PaperKind Kind;
        }

        // version info 'denotes applicable version of ezConfig.Dat
        // Ver(02.07.0001)
        public class PrinterProp // denotes a particular printer's supported page sizes
        {
            // known identifiers
            public string Name; // full name of printer, ex. Send To OneNote 2010 is typical for test HP PhotoSmart

            // variable data
            public System.Collections.Generic.List<PageSize> Sizes; // list of page sizes available
        }

        /// <summary>
        /// Deep copy of a printer entry: each PageSize is rebuilt field by field, so tar never
        /// shares PageSize objects with src. src.Sizes must be non-null; tar.Sizes is created when
        /// null and cleared otherwise, so repeated copies do not accumulate sizes.
        /// </summary>
        public static void Copy(Structures.PrinterProp src, Structures.PrinterProp tar)
        {
            tar.Name = src.Name;

            if (tar.Sizes == null)
                tar.Sizes = new System.Collections.Generic.List<PageSize>();
            else
                tar.Sizes.Clear();

            // Width, Height, Name and Kind are copied one by one, so a member added to PageSize
            // also needs a line here.
            foreach (PageSize size in src.Sizes)
            {
                PageSize copy = new PageSize();
                copy.Height = size.Height;
                copy.Kind = size.Kind;
                copy.Name = size.Name;
                copy.Width = size.Width;
                tar.Sizes.Add(copy);
            }
        }

        /// <summary>
        /// Replaces the target list with independent printer copies, each with its own page-size
        /// list. Clearing first means the same list passed twice ends up empty.
        /// </summary>
        public static void CopyList(System.Collections.Generic.List<Structures.PrinterProp> srcList, System.Collections.Generic.List<Structures.PrinterProp> tarList)
        {
            tarList.Clear();
            foreach (PrinterProp printer in srcList)
            {
                PrinterProp copy = new PrinterProp();
                Copy(printer, copy);
                tarList.Add(copy);
            }
        }
        #endregion
    }
}
