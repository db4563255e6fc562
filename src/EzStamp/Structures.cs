using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace EzStamp
{
    /// <summary>
    /// Shared record types and field-by-field copy helpers. Every record is a struct, so assigning
    /// one copies its members, but a List member still points to the same list object afterward.
    /// </summary>
    public static class Structures
    {
        /// <summary>
        /// Initializes a QVDataCell structure
        /// </summary>
        /// <param name="cell">QVDataCell structure</param>
        public static void Init(ref QVDataCell cell)
        {
            // Resets the value members to a String-typed cell holding an empty string. Minkus and
            // SeqNum are not touched, so they keep whatever the caller set.
            cell.Type = Constants.BasDataType.String;
            cell.vBool = false;
            cell.vCurrency = 0;
            // The empty date comes from Common.NoDate(), not default(DateTime), so test a reset
            // cell against that value.
            cell.vDate = Common.NoDate();
            cell.vDouble = 0;
            cell.vInteger = 0;
            cell.vString = String.Empty;
        }

        /// <summary>
        /// Copy one RegCountry structure to another
        /// </summary>
        /// <param name="src">Source RegCountry structure</param>
        /// <param name="tar">Target RegCountry destination</param>
        public static void Copy(ref RegCountry src, ref RegCountry tar)
        {
            // Assigns every RegCountry member, so the target ends equal to the source. Strings end
            // up shared, and since .NET strings are immutable neither side can change the other's
            // text.
            tar.CountryID = src.CountryID;
            tar.DataName = src.DataName;
            tar.Description = src.Description;
            tar.FileName = src.FileName;
            tar.ListHide = src.ListHide;
            tar.Loaded = src.Loaded;
            tar.MajorVersion = src.MajorVersion;
            tar.MinorVersion = src.MinorVersion;
        }

        /// <summary>
        /// Copy one source MasterField structure to another
        /// </summary>
        /// <param name="src">MasterField source</param>
        /// <param name="tar">MasterField destination</param>
        public static void Copy(ref MasterField src, ref MasterField tar)
        {
            // Assigns all twenty-four MasterField members. A member added to the struct needs its
            // own line here, or it keeps the target's old value.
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
        /// Copy one list of MasterField structures to another.
        /// </summary>
        /// <param name="srcList">Source MasterField list</param>
        /// <param name="tarList">Target MasterField list</param>
        public static void CopyList(ref List<MasterField> srcList, ref List<MasterField> tarList)
        {
            // Clears first, so the target ends with exactly srcList.Count entries. Passing the
            // same list as both arguments empties it before the loop reads anything, and a null
            // list throws.
            tarList.Clear();
            // After Clear, tarList.Count equals i at the top of each pass, so the entry just added
            // sits at index i.
            for (int i = 0; i < srcList.Count; i++)
            {
                MasterField src = srcList[i];
                tarList.Add(new MasterField());
                // The List indexer returns a copy of the struct, so Copy fills a local and the
                // next line writes it back. Without the write-back the list keeps a default
                // MasterField.
                MasterField tar = tarList[i];
                Copy(ref src, ref tar);
                tarList[i] = tar;
            }
        }

        /// <summary>
        /// Copy source MasterGrade to MasterGrade destination
        /// </summary>
        /// <param name="src">Source MasterGrade </param>
        /// <param name="tar">Target MasterGrade </param>
        public static void Copy(ref MasterGrade src, ref MasterGrade tar)
        {
            // Members not assigned below keep whatever the target held before the call.
            tar.InternalName = src.InternalName;
            tar.ReadOnly = src.ReadOnly;
            tar.SortOrder = src.SortOrder;
            tar.Multiplier = src.Multiplier;
            tar.Derived = src.Derived;
            tar.NHRatio = src.NHRatio;
            tar.NHGrade = src.NHGrade;
            tar.PrintLongName = src.PrintLongName;
            tar.PrintShortName = src.PrintShortName;
            tar.ScreenName = src.ScreenName;
            tar.SourceValue = src.SourceValue;
            tar.StampsPerGrade = src.StampsPerGrade;
            tar.Visible = src.Visible;
        }

        /// <summary>
        /// Copy list of MasterGrade structures
        /// </summary>
        /// <param name="srcList">Source MasterGrade list</param>
        /// <param name="tarList">Target MasterGrade list</param>
        public static void CopyList(ref List<MasterGrade> srcList, ref List<MasterGrade> tarList)
        {
            // Same steps as the MasterField list copy: clear, add a placeholder at index i, fill a
            // local copy, then write it back, because the indexer hands out struct copies. The
            // same list passed twice ends empty.
            tarList.Clear();
            for (int i = 0; i < srcList.Count; i++)
            {
                MasterGrade src = srcList[i];
                tarList.Add(new MasterGrade());
                MasterGrade tar = tarList[i];
                Copy(ref src, ref tar);
                tarList[i] = tar;
            }
        }

        /// <summary>
        /// Copy source ControlData to ControlData destination
        /// </summary>
        /// <param name="src">Source ControlData</param>
        /// <param name="tar">Target ControlData</param>
        public static void Copy(ref ControlData src, ref ControlData tar)
        {
            // Members not assigned below keep the target's previous values. DateTime and decimal
            // members are value types and copy exactly.
            tar.AltCat1 = src.AltCat1;
            tar.AltCat2 = src.AltCat2;
            tar.AltCat3 = src.AltCat3;
            tar.AltCat4 = src.AltCat4;
            tar.CalcAuto = src.CalcAuto;
            tar.CalcNH = src.CalcNH;
            tar.CalcNPerc = src.CalcNPerc;
            tar.CFAlt1 = src.CFAlt1;
            tar.CFAlt2 = src.CFAlt2;
            tar.CFAlt3 = src.CFAlt3;
            tar.CFAlt4 = src.CFAlt4;
            tar.CFUser1 = src.CFUser1;
            tar.CFUser2 = src.CFUser2;
            tar.CFUser3 = src.CFUser3;
            tar.CFUser4 = src.CFUser4;
            tar.Country = src.Country;
            tar.CreatedOn = src.CreatedOn;
            tar.CurDecimals = src.CurDecimals;
            tar.CurFactor = src.CurFactor;
            tar.CurSymbol = src.CurSymbol;
            tar.Custom = src.Custom;
            tar.DataName = src.DataName;
            tar.Description = src.Description;
            tar.FDC = src.FDC;
            tar.FileName = src.FileName;
            tar.Initialized = src.Initialized;
            tar.MajorVersion = src.MajorVersion;
            tar.MinorVersion = src.MinorVersion;
            tar.PNB = src.PNB;
            tar.PNC = src.PNC;
            tar.PricingDate = src.PricingDate;
            tar.PricingHave = src.PricingHave;
            tar.Release = src.Release;
            tar.UseTotals = src.UseTotals;
            tar.FirstRun = src.FirstRun;
            tar.LastCompacted = src.LastCompacted;
            tar.CurrentPricing = src.CurrentPricing;
            tar.Pending = src.Pending;
        }

        /// <summary>
        /// Copy source UserField structure to UserField destination
        /// </summary>
        /// <param name="src">Source UserField </param>
        /// <param name="tar">Target UserField </param>
        public static void Copy(ref UserField src, ref UserField tar)
        {
            // Members not assigned below keep whatever the target held before the call.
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
        /// Copy list of UserField structures
        /// </summary>
        /// <param name="srcList">Source UserField list</param>
        /// <param name="tarList">Target UserField list</param>
        public static void CopyList(ref List<UserField> srcList, ref List<UserField> tarList)
        {
            // Clear, add, fill a local copy, write back. The write-back is needed because
            // UserField is a struct and the indexer returns a copy.
            tarList.Clear();
            for (int i = 0; i < srcList.Count; i++)
            {
                UserField src = srcList[i];
                tarList.Add(new UserField());
                UserField tar = tarList[i];
                Copy(ref src, ref tar);
                tarList[i] = tar;
            }
        }

        /// <summary>
        /// Copy source Country structure to Country destination
        /// </summary>
        /// <param name="src">Source</param>
        /// <param name="tar">Target</param>
        public static void Copy(ref Country src, ref Country tar)
        {
            // Assigns every Country member, so the target ends equal to the source.
            tar.Alt1 = src.Alt1;
            tar.Alt2 = src.Alt2;
            tar.Alt3 = src.Alt3;
            tar.Alt4 = src.Alt4;
            tar.AltForm1 = src.AltForm1;
            tar.AltForm2 = src.AltForm2;
            tar.AltForm3 = src.AltForm3;
            tar.AltForm4 = src.AltForm4;
            tar.CalcAuto = src.CalcAuto;
            tar.CalcNH = src.CalcNH;
            tar.CalcNPerc = src.CalcNPerc;
            tar.CountryID = src.CountryID;
            tar.DataName = src.DataName;
            tar.EbayCat = src.EbayCat;
            tar.FileName = src.FileName;
            tar.FlagFile = src.FlagFile;
            tar.HaveFDC = src.HaveFDC;
            tar.HavePNB = src.HavePNB;
            tar.HavePNC = src.HavePNC;
            tar.MixedName = src.MixedName;
            tar.StampWants = src.StampWants;
            tar.UpperName = src.UpperName;
            tar.Supplied = src.Supplied;
        }

        /// <summary>
        /// Copy list of Country structures
        /// </summary>
        /// <param name="srcList">Source</param>
        /// <param name="tarList">Target</param>
        public static void CopyList(ref List<Country> srcList, ref List<Country> tarList)
        {
            // Clear, add, fill a local copy, write back, as for the other lists. The same list
            // passed as both arguments ends empty.
            tarList.Clear();
            for (int i = 0; i < srcList.Count; i++)
            {
                Country src = srcList[i];
                tarList.Add(new Country());
                Country tar = tarList[i];
                Copy(ref src, ref tar);
                tarList[i] = tar;
            }
        }

        /// <summary>
        /// Copy source PrinterProp structure to PrinterProp destination
        /// </summary>
        /// <param name="src">PrinterProp source</param>
        /// <param name="tar">PrinterProp target</param>
        public static void Copy(ref PrinterProp src, ref PrinterProp tar)
        {
            // Copies the name, then rebuilds the size list entry by entry, so the target ends with
            // its own list rather than the source's.
            tar.Name = src.Name;

            // A target made with new PrinterProp() has a null Sizes list, so one is created.
            // Otherwise the existing list is emptied and reused. The target's Sizes must not be
            // the same list object as the source's, as it is after a plain struct assignment,
            // because Clear would then empty the source before the loop reads it.
            if (tar.Sizes == null)
                tar.Sizes = new List<PageSize>();
            else
                tar.Sizes.Clear();

            // src.Sizes must not be null. An empty source list leaves the target with an empty,
            // non-null list.
            for (int i = 0; i < src.Sizes.Count; i++)
            {
                tar.Sizes.Add(new PageSize());
                // PageSize is a struct and the indexer returns a copy, so the four members are set
                // on a local and stored back at the end of the pass.
                PageSize tarSz = tar.Sizes[i];
                PageSize srcSz = src.Sizes[i];
                tarSz.Height = srcSz.Height;
                tarSz.Kind = srcSz.Kind;
                tarSz.Name = srcSz.Name;
                tarSz.Width = srcSz.Width;
                tar.Sizes[i] = tarSz;
            }
        }

        /// <summary>
        /// Copy list of PrinterProp structures
        /// </summary>
        /// <param name="srcList">PrinterProp source list</param>
        /// <param name="tarList">PrinterProp target list</param>
        public static void CopyList(ref List<PrinterProp> srcList, ref List<PrinterProp> tarList)
        {
            // Each new PrinterProp starts with a null Sizes list, so Copy gives every entry a list
            // of its own.
            tarList.Clear();
            for (int i = 0; i < srcList.Count; i++)
            {
                PrinterProp src = srcList[i];
                tarList.Add(new PrinterProp());
                PrinterProp tar = tarList[i];
                Copy(ref src, ref tar);
                tarList[i] = tar;
            }
        }

        /// <summary>
        /// Agency Export structure
        /// </summary>
        public struct AGenExport
        {
            public string Minkus;
            public int SeqNum;
            public string Scott;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public string UserCat1;
            public string UserCat2;
            public string UserCat3;
            public string UserCat4;
            public string DenomColor;
            public string Image;
            public double Width;
            public double Height;
            public AppSettings.ImageLoc ImageLoc;
        }

        /// <summary>
        /// Backup control structure
        /// </summary>
        public struct BackupControl
        {
            public string Name;
            public string Description;
            public Constants.BackupType Type;
            public bool Trial;
            public System.DateTime Created;
            /// <summary>
            /// CRC is an unsigned 32-bit value. FileSize and TotalBytes are 64-bit, so sizes past
            /// int's 2,147,483,647 bytes fit.
            /// </summary>
            public uint CRC;
            public long FileSize;
            public int TotalFiles;
            public long TotalBytes;
            /// <summary>
            /// Version parts are Int16, so each holds at most 32767.
            /// </summary>
            public short AppMajor;
            public short AppMinor;
            public short MasterMajor;
            public short MasterMinor;
            public short CountryMajor;
            public short CountryMinor;

        }

        public struct BookMark
        {
            public int Position;
            public string Scott;
            public string Minkus;
            public int SeqNum;
        }

        /// <summary>
        /// Column entry used for reports
        /// </summary>
        public struct CellColumn
        {
            public Constants.MFI MFI;       // Master Field Index
            public int CFI;                 // Country field index
            public string Name;             // Internal or user field name
            public Constants.TableSource Source;    // Table, Category or Grade
            public string DisplayMask;
            public Constants.FieldType Type;   // Field type
            public Constants.FieldClass Class; // Field class
            public Constants.TextAlign Align;  // Cell alignment
            public int GradeGroupIndex;
            public short MaxChars;          // Max used characters
            public double PrintWidth;       // Column width on printed page
            public Constants.FieldRender RenderMode;
            public bool IsTotaled;          // Total column entries
            public bool IsSortable;         // Can be sorted on
            public string DisplayName;      // Grid display name
            public string ShortName;        // Short display name
            public string PrintShort;       // Short print name
            public string PrintLong;        // Long print name
            public bool Hidden;             // Hidden (Stamps per page)
            public int Width;               // Column Width
            /// <summary>
            /// Three running totals, one per numeric kind. decimal keeps currency sums exact in
            /// base ten, where double drifts on fractions such as 0.1. A default CellColumn starts
            /// all three at zero.
            /// </summary>
            public decimal TotalCur;        // Column total currency
            public double TotalDbl;         // Column total double
            public long TotalInt;           // Column total integer
            public bool Added;              // Column is a grade and data has been added
            public bool Empty;              // Column is empty
            public double PWidth;           // Printed column width
        }

        public struct CommandKeys
        {
            /// <summary>
            /// A Windows Forms Keys value can carry modifiers combined with a key code, such as
            /// Keys.Control | Keys.S, so one member holds the whole shortcut.
            /// </summary>
            public Keys ShortCut;
            public Constants.EzCommand Command;
        }

        /// <summary>
        /// Control File data structure
        /// </summary>
        public struct ControlData
        {
            public Int16 MajorVersion;          // Application major version
            public Int16 MinorVersion;          // Application minor version
            public string Country;              // Country English name
            public string Description;          // Data description
            public bool Custom;                 // User data content
            public bool PricingHave;            // Price supplied in data files
            public string PricingDate;          // Current pricing file date
            public bool Initialized;            // Data file initialized
            public string FileName;             // Name of this data file
            public string DataName;             // Name of data file
            public bool UseTotals;              // Use totals in reporting
            /// <summary>
            /// In a default ControlData every DateTime member is DateTime.MinValue and CurFactor is
            /// 0.
            /// </summary>
            public DateTime CreatedOn;          // First data file creation
            public bool Release;                // Released data need upgrade
            public bool CalcNH;                 // Calculate NH pricing
            public bool CalcAuto;               // Calculate auto valuations
            public bool CalcNPerc;              // Calculate using NHPercent
            public string AltCat1;              // Alternate catalog
            public string AltCat2;              // Alternate catalog
            public string AltCat3;              // Alternate catalog
            public string AltCat4;              // Alternate catalog
            public string CFAlt1;               // Alt catalog index
            public string CFAlt2;               // Alt catalog index
            public string CFAlt3;               // Alt catalog index
            public string CFAlt4;               // Alt catalog index
            public string CFUser1;              // User custom field
            public string CFUser2;              // User custom field
            public string CFUser3;              // User custom field
            public string CFUser4;              // User custom field
            public bool FDC;                    // Supports FDC pricing
            public bool PNB;                    // Supports PNB pricing
            public bool PNC;                    // Supports PNC pricing
            public Int16 CurDecimals;           // Currency display decimals
            /// <summary>
            /// decimal holds the factor exactly in base ten.
            /// </summary>
            public decimal CurFactor;           // Currency conversion factor
            public string CurSymbol;            // Currency symbol
            public DateTime FirstRun;           // First execution date
            public string Extender;             // Extender 
            public int Elapsed;                 // Days elapsed
            public bool Expired;                // Trial period expired
            public DateTime LastCompacted;      // Last compacted (daily check)
            public string CurrentPricing;       // Name of current pricing file
            public bool Pending;                // Pricing update pending
        }

        /// <summary>
        /// Control File Country entry
        /// </summary>
        public struct Country
        {
            public int CountryID;               // Country enumeration ID
            public bool Supplied;               // Method supplied (CFC controlled)
            public string FileName;             // Country file name
            public string DataName;             // Data storage tag name
            public string FlagFile;             // Flag country file name
            public string UpperName;            // For country name sorting purposes;
            public string EbayCat;              // EBay category name
            public string MixedName;            // Mixed case country name
            public string StampWants;           // StampWants category name
            public bool HaveFDC;                // Country supports FDC pricing
            public bool HavePNB;                // Country supports PNB pricing
            public bool HavePNC;                // Country supports PNC pricing
            public bool CalcAuto;               // Calculate auto valuations
            public bool CalcNH;                 // Calculate NH pricing
            public bool CalcNPerc;              // Calculate using NHPercent
            public string AltForm1;             // Alternate catalog number format
            public string AltForm2;             // Alternate catalog-2 number format
            public string AltForm3;             // Alternate catalog-3 number format
            public string AltForm4;             // Alternate catalog-4 number format
            public string Alt1;                 // Alternate catalog name
            public string Alt2;                 // Alternate catalog-2 name
            public string Alt3;                 // Alternate catalog-3 name
            public string Alt4;                 // Alternate catalog-4 name
        }

        /// <summary>
        /// Custom Report Menu structure
        /// </summary>
        public struct CustReportMenu
        {
            public bool Assigned;           // Profile assigned
            public string Description;      // Report description
            public string Profile;          // Profile according to type
            public Constants.ReportType Type;    // Report type
        }

        /// <summary>
        /// Distribution by Disc and Index
        /// </summary>
        public struct DiscDist
        {
            public string DiscName;        // Column Name
            /// <summary>
            /// Null in a default DiscDist. It must be created before Add is called.
            /// </summary>
            public List<int> Indices;      // Grade index
        }

        /// <summary>
        /// EXEBuildInfo structure
        /// </summary>
        public struct EXEBuildInfo
        {
            public Int16 MajorApp;              // Application major
            public Int16 MajorMaster;           // Master file major
            public Int16 MajorCountry;          // Country file major
            public Int16 MinorApp;              // Application minor
            public Int16 MinorMaster;           // Master file minor
            public Int16 MinorCountry;          // Country file minor
            public Int32 BuildVersion;          // Build Version
            public Int16 MajorPart;             // File major
            public Int16 MinorPart;             // File minor
            public Int16 BuildPart;             // File build
            public Int16 PrivatePart;           // File private
        }

        /// <summary>
        /// Export specification structure
        /// </summary>
        public struct ExportSpec
        {
            public string FileName;             // File name
            public string Description;          // Description
            public string DataName;             // Data name
            /// <summary>
            /// Null in a default ExportSpec. Assigning one ExportSpec to another shares this list.
            /// </summary>
            public List<string> CustFields;     // Field name
            public string Location;             // Location field
            public string XRef;                 // Index
            public string UserCat;              // Override
            public int AutoCalcVG;              // Vg Auto calc value
            public int AutoCalcF;               // F Auto Calc value
            public int AutoCalcXF;              // XF Auto Calc value
            public decimal Conversion;          // Currency conversion
            public bool PLDetail;               // Disc in Location
            public bool UsNHSurcharge;          // Use price surcharge
        }

        /// <summary>
        /// Values run 0 to 12 with no gaps, one per MasterGrade member of the same name.
        /// MasterGrade.SourceDerived has no entry.
        /// </summary>
        public enum RsGradeEntry : int
        {
            InternalName = 0,
            ScreenName = 1,
            PrintShortName = 2,
            PrintLongName = 3,
            Multiplier = 4,
            NHRatio = 5,
            Derived = 6,
            SourceValue = 7,
            NHGrade = 8,
            StampsPerGrade = 9,
            SortOrder = 10,
            ReadOnly = 11,
            Visible = 12
        }

        public struct FAConfig
        {
            /// <summary>
            /// FID, CID and VID in these three structs are Int16, while Country.CountryID and
            /// UserGrade.CountryID are int. Moving a value between them needs an explicit cast, and
            /// values above 32767 do not fit.
            /// </summary>
            public Int16 FID;                   // Field ID
            public Constants.FTCType Type;      // Field Type
            public Int16 CID;                   // Country ID
            public Int16 VID;                   // Version ID
            public Int16 Revision;              // Revision
        }

        public struct FCConfig
        {
            public Int16 FID;                   // Field ID
            public Int16 VID;                   // Version ID
            public Int16 CID;                   // Country ID
        }

        public struct FVConfig
        {
            public Int16 FID;                   // Field ID
            public Int16 VID;                   // Version ID
            public string Desc;                 // Description
        }

        public struct FilterList
        {
            public string IncludeFiles;
            public string ExcludeFiles;
            public string IncludeFolders;
            public string ExcludeFolders;
        }

        public struct GTData
        {
            public int CountryID;
            /// <summary>
            /// Both lists are null in a default GTData.
            /// </summary>
            public List<string> FileNames;
            public List<GTGrade> GradeData;
        }

        public struct GTGrade
        {
            public int GradeIndex;
            /// <summary>
            /// Counts are 32-bit ints and money members are decimal, as in GradeTotal and
            /// GrandTotal. Outside a checked context an int count that passes 2,147,483,647 wraps
            /// to a negative number without an error.
            /// </summary>
            public int Records;
            public int Items;
            public int Stamps;
            public decimal NetValue;
            public decimal TotalBuy;
            public decimal TotalSell;
            public decimal ANP;
        }

        public struct GTProfile
        {
            public bool Horizontal;             // Report orientation
            public bool ShowNoTotals;           // Show Grades w/o totals
            public bool CountryOnly;            // Synopsis report
            public bool SingleGrades;           // Limit to single grade columns
            public bool GroupCountries;         // Group countries
            public bool DisplayImage;           // Display image
            public bool ReportImage;            // Report image to disc
            public string Profile;              // User Profile
            public bool ShowGRD;                // Show grades
            public bool ShowPNC;                // Exclude PNC
            public bool ShowPNB;                // Exclude PNB
            public bool ShowFDC;                // Exclude FDC
            public bool ShowPWL;                // Zero PNC pricing
            public bool ShowPSL;                // Zero FDC pricing
            public bool AllGrades;              // Used when grades word
            public Constants.GTGradeType GradeType;      // Grade type
            public bool USD;                    // Use alt curr
            public string CurrencyFile;         // Curr file name
            /// <summary>
            /// Grades and Files are null in a default GTProfile. Assigning a profile shares both
            /// lists with the original.
            /// </summary>
            public List<string> Grades;         // Report on grades
            public List<string> Files;          // Report on files
            public decimal CurFactor;           // Currency conversion factor
            /// <summary>
            /// int here, while ControlData.CurDecimals is Int16.
            /// </summary>
            public int CurDecimals;             // Currency display decimals
            public string CurSymbol;            // Currency symbol
        }

        public struct GradeGroup
        {
            public string GroupName;
            public bool Supplied;
            /// <summary>
            /// Null in a default GradeGroup.
            /// </summary>
            public List<string> Grades;
        }

        public struct GradeTotal
        {
            public string GradeName;
            public int Records;
            public int ItemQty;
            public int StampQty;
            public decimal NetValue;
            public decimal TotalBuy;
            public decimal TotalSell;
            public decimal ANP;
        }

        public struct GrandTotal
        {
            public int CountryID;
            public string FileName;
            public string GradeName;
            public int Records;
            public int ItemQty;
            public int StampQty;
            public decimal NetValue;
            public decimal TotalBuy;
            public decimal TotalSell;
            public decimal ANP;
        }

        public struct LabelData
        {
            public Constants.MFI MFI;
            public string DisplayName;
            public string ShortName;
            public string PrintShort;
            public string PrintLong;
        }

        public struct ListData
        {
            public string Name;
            public bool Supplied;
        }

        /// <summary>
        /// Master Field Control File entry
        /// </summary>
        public struct MasterField
        {
            public string Name;             // Field name
            public Constants.MFI MFI;       // Field Enumeration index
            public int CFI;                 // Country file index (custom user fields)
            public Constants.TableSource Source;    // Table Source
            public Constants.FieldType Type;  
            public Constants.FieldClass Class;
            public Constants.TextAlign Align;
            public Int16 MaxChars;
            public string DisplayMask;
            public double PrintWidth;
            public Constants.FieldRender RenderMode;
            public bool IsSearchable;
            public bool IsReportable;
            public bool IsTotaled;
            public bool IsRestricted;
            public bool IsSortable;
            public bool IsDisabled;
            public string InternalName;     // Marshaling field name
            public string DisplayName;      // Grid display name
            public string ShortName;        // Table ref name
            public string PrintShort;       // Short print name
            public string PrintLong;        // Long print name
            public string Description;      // Field use description
            public Int16 SortOrder;
        }

        /// <summary>
        /// Master Grade Control File entry
        /// </summary>
        public struct MasterGrade
        {
            public string InternalName;
            public string ScreenName;
            public string PrintShortName;
            public string PrintLongName;
            public Int16 Multiplier;
            public Int16 NHRatio;
            public string Derived;
            public Constants.PriceSource SourceValue;
            public bool NHGrade;
            public Int16 StampsPerGrade;
            public Int16 SortOrder;
            public bool ReadOnly;
            public bool Visible;
            public Constants.PriceSource SourceDerived;
        }

        public struct MinkusKey
        {
            public string Minkus;
            public int SeqNum;
        }

        /// <summary>
        /// Summarized data structure (in Navigation)
        /// </summary>
        public struct NavListEntry
        {
            public string FileName;
            public string Description;
            public int Entries;
            public long Size;
        }

        public struct PageSize
        {
            public int Width;
            public int Height;
            public string Name;
            public PaperKind Kind;
        }

        public struct PatchFile
        {
            public int UpdateVersion;
            public bool Trial;
            public bool Free;
            public Int16 MajorApp;
            public Int16 MajorMaster;
            public Int16 MajorCountry;
            public Int16 MajorRequired;
            public Int16 MinorApp;
            public Int16 MinorMaster;
            public Int16 MinorCountry;
            public Int16 MinorRequired;
            public int BuildVersion;
            public string Name;
            public int ID;
            public string Seed;
            public int TotalCountry;
            public bool HasImages;
            public string Description;
            public string Notes;
            public string Password;
            public DateTime PatchDate;
            public int TotalDataStores;
            public int TotalBuilds;
            public int TotalFiles;
            public int TotalTypes;
            /// <summary>
            /// Each list is a separate object: StoreTypes and StoreVersions, BuildInfo, UpdateTypes
            /// and UpdateDates, and BlobNames, BlobSizes and BlobCRC. Nothing in the struct keeps
            /// their counts equal to each other or to the Total members.
            /// </summary>
            public List<DataStore.StorageType> StoreTypes;
            public List<int> StoreVersions;
            public List<EXEBuildInfo> BuildInfo;
            public List<Constants.UpdateType> UpdateTypes;
            public List<string> UpdateDates;
            public List<string> BlobNames;
            public List<long> BlobSizes;
            /// <summary>
            /// uint, the same type as BackupControl.CRC.
            /// </summary>
            public List<uint> BlobCRC;
        }

        public struct PrinterProp
        {
            public string Name;
            /// <summary>
            /// Null in new PrinterProp(). Copy creates it when needed.
            /// </summary>
            public List<PageSize> Sizes;
        }

        public struct ProfileData
        {
            public string Name;
            public string FileName;
            public string Description;
            public bool Supplied;
        }

        /// <summary>
        /// Data transport structure.
        /// </summary>
        public struct QHData
        {
            public string Form;
            /// <summary>
            /// Tags and Text are separate lists, both null in a default QHData.
            /// </summary>
            public List<string> Tags;
            public List<string> Text;
            public int Offset;
        }

        /// <summary>
        /// Quick View Data Cell used by Agency Export
        /// </summary>
        public struct QVDataCell
        {
            public string Minkus;               // Minkus Inventory Number
            public int SeqNum;                  // Unique item number
            /// <summary>
            /// The v-prefixed members are ordinary separate fields, not overlaid storage, so each
            /// keeps its own value whatever Type says. Init pairs String with an empty vString.
            /// </summary>
            public Constants.BasDataType Type;  // Type of data
            public string vString;              // String Value
            public decimal vCurrency;           // Currency value
            /// <summary>
            /// Int64, so whole numbers beyond int's range fit.
            /// </summary>
            public Int64 vInteger;              // Integer value
            public double vDouble;              // Double value
            public bool vBool;                  // Boolean value
            public DateTime vDate;              // Date Value
        }

        /// <summary>
        /// Quick View Data Row  (Agency Export)
        /// </summary>
        public struct QVDataRow
        {
            public string Minkus;               // Minkus by itself
            public int SeqNum;                  // SeqNum by itself
            public string Scott;
            /// <summary>
            /// Null in a default QVDataRow. Assigning a row to another shares the same cell list.
            /// </summary>
            public List<QVDataCell> Columns;
        }

        /// <summary>
        /// Rapid Entry Structure
        /// </summary>
        public struct RapidEntry
        {
            public string FromScott;
            public string ToScott;
            public bool MainNumbers;
            public decimal MintValue;
            public decimal UsedValue;
            public decimal FDCValue;
            /// <summary>
            /// Int16 percentage.
            /// </summary>
            public Int16 NHPercent;
            /// <summary>
            /// Both dates are DateTime.MinValue in a default RapidEntry.
            /// </summary>
            public DateTime BuyDate;
            public DateTime SellDate;
            public bool UsePreSupplied;
            public string Location;
            public string XRef;
            public string Comments;
            public Constants.RMEInvMode InvMode;
            /// <summary>
            /// GradeName and GradeQty are separate lists, and nothing here keeps their counts
            /// equal.
            /// </summary>
            public List<string> GradeName;
            public List<int> GradeQty;
        }

        public struct RegCountry
        {
            public string FileName;
            public int CountryID;
            public string Description;
            public bool ListHide;
            public Int16 MajorVersion;
            public Int16 MinorVersion;
            public bool Loaded;
            public string DataName;
        }

        public struct SortField
        {
            public string fieldName;
            public Constants.TableSource tableSource;
            public bool ascendOrder;
            public bool caseInsensitive;
        }

        /// <summary>
        /// Album Thumbnail entry structure
        /// </summary>
        public struct ThumbEntry
        {
            public string Minkus;
            public string ScottNormal;
            public string ScottDisplay;
            public string UserCat1;
            public string UserCat2;
            public string UserCat3;
            public string UserCat4;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public int Seq;
            public string Image;
            public AppSettings.ImageLoc ImageLoc;
            public string Year;
            public string DOI;
            public string DenomColor;
            public string H2O;
            public string Perf;
            public string Notes;
            public decimal VFMint;
            public decimal VFUsed;
            public bool Custom;
            public bool Inventoried;
        }

        /// <summary>
        /// Typeset prescription structure.
        /// </summary>
        public struct TypeRecord
        {
            public string Country;  // Country
            public string Description;  // Description
            public string From;     // Starting format
            public string To;       // Finish format
        }

        /// <summary>
        /// User Field Control File entry
        /// </summary>
        public struct UserField
        {
            public string FieldName;        // Field name (schema column name)
            public Constants.UserDataType DataType; // Native Type
            public string DisplayName;      // Field display name
            public string PrintShortName;   // Field print name short
            public string PrintLongName;    // Field print name long
            public Constants.TextAlign Align;    // Text alignment
            public bool Visible;            // Control variable
            public bool Totals;             // Totals detail in reports
            public bool Searchable;
            public bool Reportable;
            public bool Copy;               // Permit field in copy
            public Int16 MaxChars;
            public double PrintWidth;
            public Constants.FieldRender RenderMode;  // Display mode
            public string DisplayMask;
            public Int16 SortOrder;      
        }

        public struct UserGrade
        {
            public string FileName;         // Country file name
            public string GradeName;        // Name of grade
            public int CountryID;           // Enumerated country
            public Constants.PriceSource SourceValue;    // External pricing source
        }
    }
}
