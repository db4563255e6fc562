/*
 * Holds the program's user settings as private fields, most behind plain get/set properties, and
 * sets them back to defaults through ResetDefaults, which the constructor calls once the
 * collections it touches exist. Three small collections have their own methods: a
 * most-recent-first list of four database paths with descriptions, the set of floating windows
 * marked as shown, and the set of attribute kinds copied by default. The date methods parse text
 * with the DateInput pattern, then DatePattern, then a general parse, and leave a message in
 * ErrorMessage when all of these fail. The Find* methods build candidate image paths from the
 * directory fields, the country folder and the image location, then probe them in a fixed order
 * and return the first file that exists, or an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Xceed.Compression;
using System.Xml;

namespace EzStamp
{
	public class AppSettings
	{
        /// <summary>
        /// Sizes both recentFiles and recentDesc, so valid slot numbers for GetRecentFile run from
        /// 0 to 3. AddRecentFile drops whatever sits in the last slot when a new path arrives.
        /// </summary>
        public const int MAX_RECENT_FILES = 4;
        /// <summary>
        /// Inside this class it is read only by ResetDefaults, where it becomes the starting
        /// maxListSize of 100; changing the constant changes that default as well.
        /// </summary>
        private const int AppSettingsVersion = 100;


        public enum RXChecks : short
        {
            EzStamp = 0,
            SRS,
            WFID,
            EzScan,
            Stuff
        }

		
		/// <summary>
		/// The Cfm* strings are stored and returned as given, with no checks. ResetDefaults fills
		/// each one with a fixed pattern string, for example $9,999,999.99 for the currency one.
		/// </summary>
		public string CfmBool
		{
			get
			{
				return cfmBool;
			}

			set
			{
				cfmBool = value;
			}
		}
		
		public string CfmCategory
		{
			get
			{
				return cfmCategory;
			}

			set
			{
				cfmCategory = value;
			}
		}		
		
		public string CfmCurrency
		{
			get
			{
				return cfmCurrency;
			}

			set
			{
				cfmCurrency = value;
			}
		}
		public string CfmDate
		{
			get
			{
				return cfmDate;
			}

			set
			{
				cfmDate = value;
			}
		}
		public string CfmDouble
		{
			get
			{
				return cfmDouble;
			}

			set
			{
				cfmDouble = value;
			}
		}
		public string CfmInt
		{
			get
			{
				return cfmInt;
			}

			set
			{
				cfmInt = value;
			}
		}
		public string CfmText
		{
			get
			{
				return cfmText;
			}

			set
			{
				cfmText = value;
			}
		}
		public string CfmUpper
		{
			get
			{
				return cfmUpper;
			}

			set
			{
				cfmUpper = value;
			}
		}
		
        public Constants.GradeSort GradeSortType
        {
            get
            {
                return gradeSortType;
            }

            set
            {
                gradeSortType = value;
            }
        }


        public bool KeepUpdates
        {
            get
            {
                return keepUpdates;
            }

            set
            {
                keepUpdates = value;
            }
        }

        public bool GradeSortAsc
        {
            get
            {
                return gradeSortAsc;
            }

            set
            {
                gradeSortAsc = value;
            }
        }


        public bool EzR
        {
            get
            {
                return ezr;
            }

            set
            {
                ezr = value;
            }
        }


        public System.Drawing.Icon AppIcon
        {
            get
            {
                return appIcon;
            }

            set
            {
                appIcon = value;
            }
        }

        public bool GlobalPrinter
        {
            get
            {
                return globalPrinter;
            }

            set
            {
                globalPrinter = value;
            }
        }


	
        public Constants.TVImageType AgexImageType
        {
            get
            {
                return agexImageType;
            }

            set
            {
                agexImageType = value;
            }
        }




		
        public Constants.EzCommand LCQStats
        {
            get
            {
                return lcQStats;
            }

            set
            {
                lcQStats = value;
            }
        }



		
        public Constants.EzCommand LCReport
        {
            get
            {
                return lcReport;
            }

            set
            {
                lcReport = value;
            }
        }


		
        public Constants.EzCommand LCSearch
        {
            get
            {
                return lcSearch;
            }

            set
            {
                lcSearch = value;
            }
        }


		
        public bool SRSMainOnly
        {
            get
            {
                return srsMainOnly;
            }

            set
            {
                srsMainOnly = value;
            }
        }

        public bool VFOnly
        {
            get
            {
                return vfOnly;
            }

            set
            {
                vfOnly = value;
            }
        }

		public bool AutoColumns
        {
            get
            {
                return autoColumns;
            }

            set
            {
                autoColumns = value;
            }
        }

        public bool TabRefresh
        {
            get
            {
                return tabRefresh;
            }

            set
            {
                tabRefresh = value;
            }
        }

        public bool ExpandColumns
        {
            get
            {
                return expandColumns;
            }

            set
            {
                expandColumns = value;
            }
        }

        public string PrinterName
        {
            get
            {
                return printerName;
            }

            set
            {
                printerName = value;
            }
        }

        /// <summary>
        /// The getter returns the stored value. The setter copies Height, Kind, Name and Width one
        /// at a time into printerPageSize instead of replacing the stored value, so only these four
        /// members come across.
        /// </summary>
        public Structures.PageSize PrinterPageSize
        {
            get
            {
                return printerPageSize;
            }

            set
            {
                printerPageSize.Height = value.Height;
                printerPageSize.Kind = value.Kind;
                printerPageSize.Name = value.Name;
                printerPageSize.Width = value.Width;
            }
        }
	
        public double MarginLeft
        {
            get
            {
                return marginLeft;
            }

            set
            {
                marginLeft = value;
            }
        }

        public double MarginRight
        {
            get
            {
                return marginRight;
            }

            set
            {
                marginRight = value;
            }
        }

        public double MarginTop
        {
            get
            {
                return marginTop;
            }

            set
            {
                marginTop = value;
            }
        }

        public double MarginBottom
        {
            get
            {
                return marginBottom;
            }

            set
            {
                marginBottom = value;
            }
        }

        public double MarginHeader
        {
            get
            {
                return marginHeader;
            }

            set
            {
                marginHeader = value;
            }
        }

        public double MarginFooter
        {
            get
            {
                return marginFooter;
            }

            set
            {
                marginFooter = value;
            }
        }
		
		public int WgtSpacing
		{
			get
			{
				return wgtSpacing;
			}

			set
			{
				wgtSpacing = value;
			}
		}
		
		public int WgtOffX
		{
			get
			{
				return wgtOffX;
			}

			set
			{
				wgtOffX = value;
			}
		}
		
		public int WgtOffY
		{
			get
			{
				return wgtOffY;
			}

			set
			{
				wgtOffY = value;
			}
		}
		public int WgtDiff
		{
			get
			{
				return wgtDiff;
			}

			set
			{
				wgtDiff = value;
			}
		}
		public int WgtLabelWidth
		{
			get
			{
				return wgtLabelWidth;
			}

			set
			{
				wgtLabelWidth = value;
			}
		}
		
        public bool ShowCustom
        {
            get
            {
                return showCustom;
            }

            set
            {
                showCustom = value;
            }
        }


        public string AGenPath
        {
            get
            {
                return agenPath;
            }

            set
            {
                agenPath = value;
            }
        }

		public bool ShowPSL
		{
			get
			{
				return showPSL;
			}

			set
			{
				showPSL = value;
			}
		}
		
        public bool ShowPWL
        {
            get
            {
                return showPWL;
            }

            set
            {
                showPWL = value;
            }
        }

		
        public bool NetProfitSell
        {
            get
            {
                return netProfitSell;
            }

            set
            {
                netProfitSell = value;
            }
        }

		
		public short CompactLevel
		{
			get
			{
				return compactLevel;
			}

			set
			{
				compactLevel = value;
			}
		}
		public int CellHeightAdj
		{
			get
			{
				return cellHeightAdj;
			}

			set
			{
				cellHeightAdj = value;
			}
		}
		public int WgtLabelHeight
		{
			get
			{
				return wgtLabelHeight;
			}

			set
			{
				wgtLabelHeight = value;
			}
		}
		public int WgtComboHeight
		{
			get
			{
				return wgtComboHeight;
			}

			set
			{
				wgtComboHeight = value;
			}
		}
		public int WgtTextBoxHeight
		{
			get
			{
				return wgtTextBoxHeight;
			}

			set
			{
				wgtTextBoxHeight = value;
			}
		}
		
        public string NavRepProfile
        {
            get
            {
                return navRepProfile;
            }

            set
            {
                navRepProfile = value;
            }
        }
		
        public string EzURL
        {
            get
            {
                return ezURL;
            }

            set
            {
                ezURL = value;
            }
        }
		public string EzEmail
		{
			get
			{
				return ezEmail;
			}

			set
			{
				ezEmail = value;
			}
		}
		public string EzSubject
		{
			get
			{
				return ezSubject;
			}

			set
			{
				ezSubject = value;
			}
		}
		public string EzContactPhone
		{
			get
			{
				return ezContactPhone;
			}

			set
			{
				ezContactPhone = value;
			}
		}

        public string FtpFolder
        {
            get
            {
                return ftpFolder;
            }

            set
            {
                ftpFolder = value;
            }
        }
        public string FtpPassword
        {
            get
            {
                return ftpPassword;
            }

            set
            {
                ftpPassword = value;
            }
        }
        public string FtpServer
        {
            get
            {
                return ftpServer;
            }

            set
            {
                ftpServer = value;
            }
        }
        public string FtpSource
        {
            get
            {
                return ftpSource;
            }

            set
            {
                ftpSource = value;
            }
        }
        public string FtpUser
        {
            get
            {
                return ftpUser;
            }

            set
            {
                ftpUser = value;
            }
        }
		
		
		
		public string XCZip
		{
			get
			{
				return xcZip;
			}
			set
			{
				xcZip = value;
			}
		}
		public string XCFile
		{
			get
			{
				return xcFile;
			}
			set
			{
				xcFile = value;
			}
		}
		public string XCFTP
		{
			get
			{
				return xcFTP;
			}
			set
			{
				xcFTP = value;
			}
		}
		public string XCComp
		{
			get
			{
				return xcComp;
			}
			set
			{
				xcComp = value;
			}
		}
		
		
		
        public bool DelInvSupp
        {
            get
            {
                return delInvSupp;
            }

            set
            {
                delInvSupp = value;
            }
        }

		
        public decimal HighValueMin
        {
            get
            {
                return highValueMin;
            }

            set
            {
                highValueMin = value;
            }
        }
		public Color HighValueFore
		{
			get
			{
				return highValueFore;
			}

			set
			{
				highValueFore = value;
			}
		}
		public Color HighValueBack
		{
			get
			{
				return highValueBack;
			}

			set
			{
				highValueBack = value;
			}
		}
		public bool HighValueUse
		{
			get
			{
				return highValueUse;
			}

			set
			{
				highValueUse = value;
			}
		}
		public Constants.ListSortMode ListSortMode
		{
			get
			{
				return listSort;
			}

			set
			{
				listSort = value;
			}
		}
		public int MaxListSize
		{
			get
			{
				return maxListSize;
			}

			set
			{
				maxListSize = value;
			}
		}
		
        /// <summary>
        /// Only the exact upper-case strings TIF, BMP and JPG are kept. Anything else, such as bmp
        /// or PNG, leaves the previous format in place and raises no error. ResetDefaults starts it
        /// at BMP.
        /// </summary>
        public string ClipSaveFormat
        {
            get
            {
                return clipSaveFormat;
            }

            set
            {
                // error check...
                if (value.Equals("TIF") || value.Equals("BMP") || value.Equals("JPG"))
                    clipSaveFormat = value;
            }
        }
		public bool QuickPL
		{
			get
			{
				return quickPL;
			}

			set
			{
				quickPL = value;
			}
		}
        public bool StampEntry
        {
            get
            {
                return stampEntry;
            }

            set
            {
                stampEntry = value;
            }
        }
        public bool NoWarn
        {
            get
            {
                return noWarn;
            }

            set
            {
                noWarn = value;
            }
        }
        public bool AltCatReport
        {
            get
            {
                return altCatReport;
            }

            set
            {
                altCatReport = value;
            }
        }
        public bool CountryLabels
        {
            get
            {
                return countryLabels;
            }

            set
            {
                countryLabels = value;
            }
        }
        public bool SearchReport
        {
            get
            {
                return searchReport;
            }

            set
            {
                searchReport = value;
            }
        }
        public bool StepDups
        {
            get
            {
                return stepDups;
            }

            set
            {
                stepDups = value;
            }
        }
		
        public bool AdvFromTo
        {
            get
            {
                return advFromTo;
            }

            set
            {
                advFromTo = value;
            }
        }
		
        public bool SmartMouse
        {
            get
            {
                return smartMouse;
            }

            set
            {
                smartMouse = value;
            }
        }
		
        // The show bool simply allows us to turn this feature off
        public bool DiffShow
        {
            get
            {
                return diffShow;
            }

            set
            {
                diffShow = value;
            }
        }				
        public System.Drawing.Color DiffBack
        {
            get
            {
                return diffBack;
            }

            set
            {
                diffBack = value;
            }
        }
        
		public System.Drawing.Color DiffFore
        {
            get
            {
                return diffFore;
            }

            set
            {
                diffFore = value;
            }
        }
	
		/// <summary>
		/// PNBK and PNCK have getters only. The constructor fills them once from Common.PNBSum and
		/// Common.PNCSum, and ResetDefaults does not touch them.
		/// </summary>
		public string PNBK
		{
			get
			{
				return pnbk;
			}
		}
		public string PNCK
		{
			get
			{
				return pnck;
			}
		}	
		/// <summary>
		/// The setter disposes the current font and stores a new Font built from the value's name,
		/// size and style, so this object owns its own font and the caller keeps the one it passed
		/// in. That Font constructor reads the size in points, its default unit. ResetDefaults also
		/// disposes and replaces the font.
		/// </summary>
		public System.Drawing.Font TVFont
		{
			get
			{
				return tvFont;
			}

			set
			{
				tvFont.Dispose();
				tvFont = new Font(value.Name,value.Size,value.Style);
			}
		}
		public System.Drawing.Drawing2D.InterpolationMode TVQuality
		{
			get
			{
				return tvQuality;
			}

			set
			{
				tvQuality = value;
			}
		}
        public System.Drawing.Color TVLabelBUser
        {
            get
            {
                return tvLabelBUser;
            }

            set
            {
                tvLabelBUser = value;
            }
        }
		public System.Drawing.Color TVSelector
		{
			get
			{
				return tvSelector;
			}

			set
			{
				tvSelector = value;
			}
		}
		public Constants.TVImageType TVType
		{
			get
			{
				return tvType;
			}

			set
			{
				tvType = value;
			}
		}
		/// <summary>
		/// Stored as given, with no range check. ResetDefaults derives tvSelector's alpha from this
		/// value through Common.Ten255, but this setter does not recompute tvSelector, so a later
		/// change here leaves the selector colour as it was.
		/// </summary>
		public int TVAlpha
		{
			get
			{
				return tvAlpha;
			}
			set
			{
				tvAlpha = value;
			}
		}
        public System.Drawing.Color TVLabelBNorm
        {
            get
            {
                return tvLabelBNorm;
            }

            set
            {
                tvLabelBNorm = value;
            }
        }
		public System.Drawing.Color TVLabelBCust
		{
			get
			{
				return tvLabelBCust;
			}			
			
			set
			{
				tvLabelBCust = value;
			}			
		}		
		public System.Drawing.Color TVBack
		{
			get
			{
				return tvBack;
			}

			set
			{
				tvBack = value;
			}
		}
		
		public Color TVBorder
		{
			get
			{
				return tvBorder;
			}

			set
			{
				tvBorder = value;
			}
		}
		public int TVRows
		{
			get
			{
				return tvRows;
			}

			set
			{
				tvRows = value;
			}
		}
		public int TVCols
		{
			get
			{
				return tvCols;
			}

			set
			{
				tvCols = value;
			}
		}
		
		public int TVMRows
		{
			get
			{
				return tvMRows;
			}

			set
			{
				tvMRows = value;
			}
		}
		public int TVMCols
		{
			get
			{
				return tvMCols;
			}

			set
			{
				tvMCols = value;
			}
		}
		
		
		public bool TVGridLines
		{
			get
			{
				return tvGridLines;
			}

			set
			{
				tvGridLines = value;
			}
		}
		public bool TVExpand
		{
			get
			{
				return tvExpand;
			}

			set
			{
				tvExpand = value;
			}
		}

		public bool TVLabels
		{
			get
			{
				return tvLabels;
			}

			set
			{
				tvLabels = value;
			}
		}
		public System.Drawing.Color TVLabelText
		{
			get
			{
				return tvLabelText;
			}

			set
			{
				tvLabelText = value;
			}
		}
		
        public System.Drawing.Color ImageBack
        {
            get
            {
                return imageBack;
            }

            set
            {
                imageBack = value;
            }
        }
        public System.Drawing.Drawing2D.InterpolationMode ImageMode
        {
            get
            {
                return imageMode;
            }

            set
            {
                imageMode = value;
            }
        }
        public bool ImageExpand
        {
            get
            {
                return imageExpand;
            }

            set
            {
                imageExpand = value;
            }
        }
        public bool AutoSizeIC
        {
            get
            {
                return autoSizeIC;
            }

            set
            {
                autoSizeIC = value;
            }
        }
        public bool ImageSub
        {
            get
            {
                return imageSub;
            }

            set
            {
                imageSub = value;
            }
        }
		public string UserName
		{
			get
			{
				return userName;
			}

			set
			{
				userName = value;
			}
		}
		
		public string UserKV
		{
			get
			{
				return userKV;
			}

			set
			{
				userKV = value;
			}
		}
		public string UserPhone
		{
			get
			{
				return userPhone;
			}

			set
			{
				userPhone = value;
			}
		}
		public string UserEmail
		{
			get
			{
				return userEmail;
			}

			set
			{
				userEmail = value;
			}
		}
		
        public bool MemSort
        {
            get
            {
                return memSort;
            }

            set
            {
                memSort = value;
            }
        }
		
        public bool AutoOpen
        {
            get
            {
                return autoOpen;
            }

            set
            {
                autoOpen = value;
            }
        }

        public bool AutoAdd
        {
            get
            {
                return autoAdd;
            }

            set
            {
                autoAdd = value;
            }
        }

        public bool QESort
        {
            get
            {
                return qeSort;
            }

            set
            {
                qeSort = value;
            }
        }

        public bool UserDataCopy
        {
            get
            {
                return userDataCopy;
            }

            set
            {
                userDataCopy = value;
            }
        }

        public bool AutoBackup
        {
            get
            {
                return autoBackup;
            }

            set
            {
                autoBackup = value;
            }
        }
		
		public string CountryFolder
		{
			get
			{
				return countryFolder;
			}

			set
			{
				countryFolder = value;
			}
		}
		
		
		
		public string DirDB
		{
			get
			{
				return dirDB;
			}

			set
			{
				dirDB = value;
			}
		}
		
		
		
		public string DirCache
		{
			get
			{
				return dirCache;
			}

			set
			{
				dirCache = value;
			}
		}
		public string TempCache
		{
			get
			{
				return tempCache;
			}

			set
			{
				tempCache = value;
			}
		}
		public string DirBackup
		{
			get
			{
				return dirBackup;
			}

			set
			{
				dirBackup = value;
			}
		}
		
		public string DirApplication
		{
			get
			{
				return dirApplication;
			}

			set
			{
				dirApplication = value;
			}
		}
		
		public string DirHDImage
		{
			get
			{
				return dirHDImage;
			}

			set
			{
				dirHDImage = value;
			}
		}
		public string DirAltImage
		{
			get
			{
				return dirAltImage;
			}

			set
			{
				dirAltImage = value;
			}
		}
		public string DirCD
		{
			get
			{
				return dirCD;
			}

			set
			{
				dirCD = value;
			}
		}
		public string DirCustomImage
		{
			get
			{
				return dirCustomImage;
			}

			set
			{
				dirCustomImage = value;
			}
		}

		/// <summary>
		/// Accepts 0 or any value from 10 to 30; other values are dropped without notice and the
		/// old level stays. For example, setting 5 or 31 keeps the current value, while 0, 10 and
		/// 30 are stored. ResetDefaults starts it at 10.
		/// </summary>
		public int CommentLevel
		{
			get
			{
				return commentLevel;
			}

			set
			{
				// make sure it is valid
				if ((value >= 10 && value <= 30) || (value == 0))
				{
					commentLevel = value;
				}
			}
		}
		public decimal CurFactor
		{
			get
			{
				return currencyFactor;
			}

			set
			{
				currencyFactor = value;
			}
		}

		
		
		public string CurSymbol
		{
			get
			{
				return currencySymbol;
			}

			set
			{
				currencySymbol = value;
			}
		}
		public int CurDec
		{
			get
			{
				return currencyDecimal;
			}

			set
			{
				currencyDecimal = value;
			}
		}
		public string DatePattern
		{
			get
			{
				return datePattern;
			}

			set
			{
				datePattern = value;
			}
		}
		public string DateInput
		{
			get
			{
				return dateInput;
			}

			set
			{
				dateInput = value;
			}
		}
        public Constants.StepMethod StepMethod
        {
            get
            {
                return stepMethod;
            }

            set
            {
                stepMethod = value;
            }
        }

		public System.Drawing.Color CellMarkedBack
		{
			get
			{
				return cellMarkedBack;
			}

			set
			{
				cellMarkedBack = value;
			}
		}
		public System.Drawing.Color CellMarkedText
		{
			get
			{
				return cellMarkedText;
			}

			set
			{
				cellMarkedText = value;
			}
		}
		public System.Drawing.Color CellCursorBack
		{
			get
			{
				return cellCursorBack;
			}

			set
			{
				cellCursorBack = value;
			}
		}
		public System.Drawing.Color CellCursorText
		{
			get
			{
				return cellCursorText;
			}

			set
			{
				cellCursorText = value;
			}
		}
		public System.Drawing.Color CellOddBack
		{
			get
			{
				return cellOddBack;
			}

			set
			{
				cellOddBack = value;
			}
		}
		public System.Drawing.Color CellEvenBack
		{
			get
			{
				return cellEvenBack;
			}

			set
			{
				cellEvenBack = value;
			}
		}
		public System.Drawing.Color CellOddText
		{
			get
			{
				return cellOddText;
			}

			set
			{
				cellOddText = value;
			}
		}
		public System.Drawing.Color CellEvenText
		{
			get
			{
				return cellEvenText;
			}

			set
			{
				cellEvenText = value;
			}
		}
		public System.Drawing.Color CellGrid
		{
			get
			{
				return cellGrid;
			}

			set
			{
				cellGrid = value;
			}
		}
		public System.Drawing.Color CellHiText
		{
			get
			{
				return cellHiText;
			}

			set
			{
				cellHiText = value;
			}
		}
		public System.Drawing.Color CellHiBack
		{
			get
			{
				return cellHiBack;
			}

			set
			{
				cellHiBack = value;
			}
		}
		public System.Drawing.Color CellHiTextRO
		{
			get
			{
				return cellHiTextRO;
			}

			set
			{
				cellHiTextRO = value;
			}
		}
		public System.Drawing.Color CellHiBackRO
		{
			get
			{
				return cellHiBackRO;
			}

			set
			{
				cellHiBackRO = value;
			}
		}
		public System.Drawing.Color CellHeaderBack
		{
			get
			{
				return cellHeaderBack;
			}

			set
			{
				cellHeaderBack = value;
			}
		}
		public System.Drawing.Color CellHeaderText
		{
			get
			{
				return cellHeaderText;
			}

			set
			{
				cellHeaderText = value;
			}
		}
		public System.Drawing.Color CellMatchText
		{
			get
			{
				return cellMatchText;
			}

			set
			{
				cellMatchText = value;
			}
		}
		public System.Drawing.Color CellMatchBack
		{
			get
			{
				return cellMatchBack;
			}

			set
			{
				cellMatchBack = value;
			}
		}
        public System.Drawing.Color HeaderPNCText
        {
            get
            {
                return headerPNCText;
            }

            set
            {
                headerPNCText = value;
            }
        }

        public System.Drawing.Color HeaderPNCBack
        {
            get
            {
                return headerPNCBack;
            }

            set
            {
                headerPNCBack = value;
            }
        }

        public System.Drawing.Color HeaderPNBText
        {
            get
            {
                return headerPNBText;
            }

            set
            {
                headerPNBText = value;
            }
        }

        public System.Drawing.Color HeaderPNBBack
        {
            get
            {
                return headerPNBBack;
            }

            set
            {
                headerPNBBack = value;
            }
        }

        public System.Drawing.Color HeaderFDCText
        {
            get
            {
                return headerFDCText;
            }

            set
            {
                headerFDCText = value;
            }
        }

        public System.Drawing.Color HeaderFDCBack
        {
            get
            {
                return headerFDCBack;
            }

            set
            {
                headerFDCBack = value;
            }
        }

        public System.Drawing.Color HeaderGRDText
        {
            get
            {
                return headerGRDText;
            }

            set
            {
                headerGRDText = value;
            }
        }

        public System.Drawing.Color HeaderGRDBack
        {
            get
            {
                return headerGRDBack;
            }

            set
            {
                headerGRDBack = value;
            }
        }
		
		
        public System.Drawing.Color HeaderPWLText
        {
            get
            {
                return headerPWLText;
            }

            set
            {
                headerPWLText = value;
            }
        }

        public System.Drawing.Color HeaderPWLBack
        {
            get
            {
                return headerPWLBack;
            }

            set
            {
                headerPWLBack = value;
            }
        }
		
		public System.Drawing.Color HeaderPSLText
        {
            get
            {
                return headerPSLText;
            }

            set
            {
                headerPSLText = value;
            }
        }

        public System.Drawing.Color HeaderPSLBack
        {
            get
            {
                return headerPSLBack;
            }

            set
            {
                headerPSLBack = value;
            }
        }
		
		public System.Drawing.Color QVImageBack
		{
			get
			{
				return qvImageBack;
			}

			set
			{
				qvImageBack = value;
			}
		}
		
		
		public System.Drawing.Color InvRecordBack
		{
			get
			{
				return invRecordBack;
			}

			set
			{
				invRecordBack = value;
			}
		}
		public System.Drawing.Color InvRecordText
		{
			get
			{
				return invRecordText;
			}

			set
			{
				invRecordText = value;
			}
		}
		public Constants.ImageViewSet ViewSet
		{
			get
			{
				return viewSet;
			}

			set
			{
				viewSet = value;
			}
		}
		public Constants.ImageViewType ViewType
		{
			get
			{
				return viewType;
			}

			set
			{
				viewType = value;
			}
		}
		public int QVImageCount
		{
			get
			{
				return qvImageCount;
			}

			set
			{
				qvImageCount = value;
			}
		}
		
		public System.Drawing.Drawing2D.InterpolationMode CellImageQuality
		{
			get
			{
				return cellImageQuality;
			}

			set
			{
				cellImageQuality = value;
			}
		}
		public System.Drawing.Color CellImageBack
		{
			get
			{
				return cellImageBack;
			}
			set
			{
				cellImageBack = value;
			}
		}
		public int CellImageSize
		{
			get
			{
				return cellImageSize;
			}

			set
			{
				cellImageSize = value;
			}
		}
		public bool CacheEnable
		{
			get
			{
				return cacheEnable;
			}
			set
			{
				cacheEnable = value;
			}
		}

        public bool MixedScott
        {
            get
            {
                return mixedScott;
            }

            set
            {
                mixedScott = value;
            }
        }
		
        public bool ShortRV
        {
            get
            {
                return shortRV;
            }

            set
            {
                shortRV = value;
            }
        }

		
        public int SlideDelay
        {
            get
            {
                return slideDelay;
            }

            set
            {
                slideDelay = value;
            }
        }
		public bool AutoHide
		{
			get
			{
				return autoHide;
			}
			set
			{
				autoHide = value;
			}
		}
		public bool QVImages
		{
			get
			{
				return qvImages;
			}
			set
			{
				qvImages = value;
			}
		}
		public bool CacheClear
		{
			get
			{
				return cacheClear;
			}
			set
			{
				cacheClear = value;
			}
		}
		public Constants.ZeroSupress SuppressZeroes
		{
			get
			{
				return suppressZeroes;
			}
			set
			{
				suppressZeroes = value;
			}
		}
			
#region Variable Declarations

		// NEW/USERID
        private bool ezr;
        private System.Drawing.Icon appIcon;  // *G

		// LC command settings
		private Constants.EzCommand lcQStats;
		private Constants.EzCommand lcSearch;
		private Constants.EzCommand lcReport;

		// Image Viewer
		private Constants.ImageViewSet viewSet;
		private Constants.ImageViewType viewType;
		private int qvImageCount;
        private Constants.ListSortMode listSort;		// * (lost since update)
        private int maxListSize;						// *

		
        // List Sort/Memory
        private bool memSort;	// *						   
		private bool autoOpen;	// *
        private bool autoAdd;	// *
		private bool qeSort;	// *
		// UserData Copy
		private bool userDataCopy;	// *
		// Auto Backup Function
        private bool autoBackup;	// *
		


		
		// Image Window
        private Constants.GradeSort gradeSortType;	// *G				   
        private bool gradeSortAsc;	// *G				   
		
		// Tab visibility
		private bool showCustom;
		private bool showPSL;
		private bool showPWL;

		// User information
		private string userName;
		private string userKV;
		private string userPhone;
		private string userEmail;
		
		private bool stampEntry; // g
		
		// XChange Plus
		private short compactLevel;	// *
		
		// Table View of Images
		private int cellHeightAdj;	   // *
		
		private int wgtLabelHeight;		// *
		private int wgtComboHeight;		// *
		private int wgtTextBoxHeight;	// *


		// Internet Navigation
		private string navRepProfile;  // *

		private string ezURL; // *G
        // Settings for the mail program
        private string ezEmail;
        private string ezSubject;
        private string ezContactPhone;
        
        // Settings for FTP Access
        private string ftpFolder;
        private string ftpPassword;
        private string ftpServer;
        private string ftpSource;
        private string ftpUser;
		
		
		// Settings for XICon
		private string xcZip;
		private string xcFile;
		private string xcFTP;
		private string xcComp;
		
		
		// API Requests
        private bool delInvSupp;			// *
		
		// High Value Styling
		private decimal highValueMin;	// *
		private Color highValueFore;   // *
		private Color highValueBack;   // *
		private bool highValueUse;		// *
		

		// Advanced Image Search For/From/To
		private bool advFromTo; // *
		
		// Cursor to DefSubtype
		private bool smartMouse; // *
		
		// Field to be highlighted if it comes from the KV1963 data
		private bool diffShow; // *
		private Color diffBack; // *
		private Color diffFore; // *
		
        private string pnbk; //g
		private string pnck; //g


        // Table View Support in Image Viewer
        private System.Drawing.Font tvFont;		// *
		private System.Drawing.Drawing2D.InterpolationMode tvQuality;	// *
		private int tvAlpha;							// *
		private System.Drawing.Color tvLabelBUser;	  // *
		private System.Drawing.Color tvLabelBNorm;	  // *
		private System.Drawing.Color tvLabelBCust;	  // *
		private System.Drawing.Color tvBack;			// *
		private System.Drawing.Color tvBorder;			// *
		private int tvRows;							// *
		private int tvCols;							// *
		private int tvMRows;							// *
		private int tvMCols;							// *
		private bool tvGridLines;						// *
		private bool tvExpand;						// *
		private bool tvLabels;						// *
		private System.Drawing.Color tvLabelText;		// *
		
		private System.Drawing.Color cellImageBack;		// *
		private System.Drawing.Drawing2D.InterpolationMode cellImageQuality;	// *
		private int cellImageSize;							// *
		private System.Drawing.Color tvSelector;
		private Constants.TVImageType tvType; // *


		// Comment Visibility
		private int commentLevel; // *
	

		// Image Display Properties
		private System.Drawing.Color imageBack;		// *
		private bool imageSub;						// *
		private System.Drawing.Drawing2D.InterpolationMode imageMode;		// *
		
		
		private System.Drawing.Color invRecordBack; // *
		private System.Drawing.Color invRecordText; // *
		private bool imageExpand;	// *
		private bool autoSizeIC;	// *

		// Settings for Formatting
		private int		currencyDecimal;
		private decimal currencyFactor;
		private string	currencySymbol;
		private string	datePattern;
		private string	dateInput;

		
		// Adaptive Stepping
		private Constants.StepMethod stepMethod; // *	
		
		private System.Drawing.Color cellMarkedBack;		// *   
		private System.Drawing.Color cellMarkedText;	// *   
		private System.Drawing.Color cellCursorBack;		// *   
		private System.Drawing.Color cellCursorText;	// *   
		private System.Drawing.Color cellOddBack;		// *   
		private System.Drawing.Color cellEvenBack;		// *   
		private System.Drawing.Color cellOddText;		// *   
		private System.Drawing.Color cellEvenText;	// *   
		private System.Drawing.Color cellGrid;		// *   
		private System.Drawing.Color cellHiText;		// *   
		private System.Drawing.Color cellHiBack;		// *   
		private System.Drawing.Color cellHiTextRO;	// *   
		private System.Drawing.Color cellHiBackRO;	// *   
		private System.Drawing.Color cellHeaderBack;	// *   
		private System.Drawing.Color cellHeaderText;	// *   
		private System.Drawing.Color cellMatchText;	// *   
		private System.Drawing.Color cellMatchBack;	// *   

		// Colors for tab page headers
        private System.Drawing.Color headerPNCBack; // * 
        private System.Drawing.Color headerPNCText; // *  
        private System.Drawing.Color headerPNBBack; // * 
        private System.Drawing.Color headerPNBText; // * 
        private System.Drawing.Color headerFDCBack; // * 
        private System.Drawing.Color headerFDCText; // *  
        private System.Drawing.Color headerGRDBack; // * 
        private System.Drawing.Color headerGRDText; // *   
		private System.Drawing.Color headerPWLBack; // * 
        private System.Drawing.Color headerPWLText; // *  
		private System.Drawing.Color headerPSLBack; // * 
        private System.Drawing.Color headerPSLText; // *  
		
		// Quick Peek Image Tab Background
		private System.Drawing.Color qvImageBack; // * 
		// For Quick Peek, set the number of images to be displayed/cycled
		private bool qvImages; // *G
		
		// Slideshow Delay
		private int slideDelay; // *
		private bool autoHide;	// *
		
		// For table mode, use a faster if not exact stepping algorith
		private bool shortRV; // *

		
		// Support for the new Country/CatalogueDesignation/SetNumber scheme
		private bool mixedScott; // *
		
		// For use in new Sell field, net sell if true, maybe gross sell if false.
		// We also need to adapt the Set Number field to NOT use the Catalogue Designation,
		// but just the Set Number.
		private bool netProfitSell; // *

		private bool cacheClear;	// *
		private bool cacheEnable;	// *

        // How to evalutate a range from start/end
		private bool stepDups;	// *
		private bool searchReport;	// *
		private bool srsMainOnly; // *
		private bool vfOnly; // *
		private bool autoColumns;
		private bool tabRefresh; // *
		private bool expandColumns;
		private bool globalPrinter; // *G
		private bool keepUpdates; // *G
		/// <summary>
		/// Holds the floating windows currently marked as shown. UpdateWin never adds a window that
		/// is already present, while SetActivWin copies whatever list it gets, duplicates included.
		/// ResetDefaults empties it.
		/// </summary>
		private System.Collections.Generic.List<Constants.FloatWindows> activeWin; // *G
		
		private Constants.TVImageType agexImageType;  // *
		private Constants.ZeroSupress suppressZeroes; // *

		
        // Support for data validation
        string cfmCurrency;	// *G
        string cfmText;		// *G
        string cfmUpper;	// *G
        string cfmDouble;	// *G
        string cfmDate;		// *G
        string cfmInt;		// *G
        string cfmBool;		// *G
		string cfmCategory;	// *G
		
        bool quickPL; // g
        bool noWarn; // *G
		
		
		
        //for the alt cat report
        bool altCatReport; // *G

        // The AGen filePath
        string agenPath; // *G

        // For the new WantList Report Printout
        string clipSaveFormat; // *

		
		
		
		// Error message information
		private string errorMessage;
		private bool countryLabels;
		
		// Support for default copy attributes
		public enum AttrCopy : int
		{
			/// <summary>
			/// ResetDefaults puts every member except NoCust and CopyCust into attrCopy. The set is
			/// read and changed through GetCopyAttribute and SetCopyAttribute.
			/// </summary>
			AllCust = 0,
			NoCust,
			CopyCust,
			Location,
			XRef,
			Category,
			Comments,
			GradeData,
			PNC,
			PNB,
			FDC
		}
		
		/// <summary>
		/// A kind is switched on when it is in this list. ResetDefaults adds nine distinct kinds
		/// after clearing it, and SetCopyAttribute adds a kind only when it is absent, so each kind
		/// appears at most once.
		/// </summary>
		private System.Collections.Generic.List<AttrCopy> attrCopy;

        // These are the login directories 
        private string dirCustomImage;
        private string dirAltImage;
        private string dirHDImage;
        private string dirCD;
        private string dirApplication;
        private string dirBackup;
		private string dirCache;
		private string tempCache;
        private string dirDB;
		
		// For the image path - use a subfolder below the country
		private string countryFolder; // *G
		
		// Support for up to 4 recently (most recent first) used databases (just the
		// path, no store name).
		private string[] recentFiles;
		/// <summary>
		/// recentDesc runs parallel to recentFiles: slot x of one describes slot x of the other,
		/// slot 0 is the most recent, and an unused slot holds an empty string. Every method that
		/// moves an entry moves it in both arrays so the two stay aligned.
		/// </summary>
		private string[] recentDesc;
		
		
		// For the named printer
		private string printerName;  // *G

		// For the selected Page Size
		private Structures.PageSize printerPageSize;	// *G
		
		// For the Page Margin Settings
		private double marginLeft; // *G
		private double marginRight; // *G
		private double marginTop; // *G
		private double marginBottom; // *G
		private double marginHeader; // *G
		private double marginFooter; // *G
		
		// Enums for image locations
        public enum ImageLoc : int
		{
            /// <summary>
            /// In AdjustSubFolder and SetImageFileName, Primary and Absolute add no subfolder and
            /// FDC and SPI always add one. Extra2 to Extra4 add 2, 3 or 4 only when imageSub is
            /// set. FindUserImage also treats Absolute as a full path.
            /// </summary>
            Primary = 0,
            FDC,
			SPI,
			Extra2,
			Extra3,
			Extra4,
			Absolute
		}
		
		// XPND
		private int wgtSpacing;
		private int wgtOffX;
		private int wgtOffY;
		private int wgtDiff;
		private int wgtLabelWidth;
#endregion

		/// <summary>
		/// Allocates attrCopy, recentFiles, recentDesc and activeWin before calling ResetDefaults,
		/// because that method clears or writes each of them and would hit null references if it
		/// ran first.
		/// </summary>
		public AppSettings()
		{
			stampEntry = false;
			
			// The message starts empty; each date conversion clears it again on entry.
			errorMessage = string.Empty;
			
			// Support for default copy attributes
			attrCopy = new System.Collections.Generic.List<AttrCopy>();
			
			// Net PNB Checksum
			pnbk = Common.PNBSum();
			pnck = Common.PNCSum();
			
			countryFolder = string.Empty;
			
			// Support for up to 4 recently used databases (just the
			// path, no store name).
			recentFiles = new string[MAX_RECENT_FILES];
			recentDesc = new string[MAX_RECENT_FILES];
			activeWin = new System.Collections.Generic.List<Constants.FloatWindows>();
			
			// ResetDefaults writes every recent slot again, so this loop and the reset leave the
			// same empty list.
			for (int x= 0; x < MAX_RECENT_FILES; x++)
			{
				recentFiles[x] = string.Empty;
				recentDesc[x] = string.Empty;
			}
			
			ResetDefaults();
		}
		
		/// <summary>
		/// Replaces the shown-window set with a copy of wins, so later changes to the caller's list
		/// do not reach activeWin. An empty list leaves no window marked as shown.
		/// </summary>
		public void SetActivWin (System.Collections.Generic.List<Constants.FloatWindows> wins)
		{
			activeWin.Clear();
			foreach(Constants.FloatWindows fw in wins)
			{
				activeWin.Add(fw);
			}
		}
		/// <summary>
		/// Marks one window as shown or hidden. Showing adds the window at the end only if it is
		/// absent. Hiding removes the first match and stops. Hiding a window that is not in the
		/// set, or showing one that is, changes nothing.
		/// </summary>
		public void UpdateWin(Constants.FloatWindows win, bool shown)
		{
			int x;
			if (shown)
			{
				for (x = 0; x < activeWin.Count; x++)
				{
					if (activeWin[x] == win) return;
				}
				activeWin.Add(win);
			}
			else
			{
				// search and remove
				for (x = 0; x < activeWin.Count; x++)
				{
					if (activeWin[x] == win)
					{
						activeWin.RemoveAt(x);
						return;
					}
				}
			}
		}
		/// <summary>
		/// A linear search that returns true at the first match; an empty set gives false.
		/// </summary>
		public bool WinShown(Constants.FloatWindows win)
		{
			for (int x = 0; x < activeWin.Count; x++)
			{
				if (activeWin[x] == win)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns slot fileNum of the recent list and passes its description out through desc.
		/// fileNum must be from 0 to MAX_RECENT_FILES - 1, or the array access throws
		/// IndexOutOfRangeException. An unused slot gives two empty strings.
		/// </summary>
		public string GetRecentFile(int fileNum, out string desc)
		{
			desc = recentDesc[fileNum];
			return recentFiles[fileNum];
		}
		
		/// <summary>
		/// Puts fileName at slot 0 with its description. A path not yet listed pushes the others
		/// down one slot and drops the last one. A path already listed is lifted to the top and the
		/// rest keep their order. With A, B, C, D listed, adding E gives E, A, B, C, while adding c
		/// gives c, A, B, D, with the new spelling and description.
		/// </summary>
		public void AddRecentFile(string fileName, string description)
		{
			// If this already exists in the list, promote it to the top. Otherwise
			// add it to the top and bump down all of the other
			int fileIndex = -1;	// Index to the index (if this happens to match the one we are 
								// currently setting.)
			for (int x = 0; x < MAX_RECENT_FILES; x++)
			{
				// The comparison ignores case, so a path that differs from a listed one only in
				// letter case counts as the same file and is moved rather than added twice.
				if (string.Compare(fileName, recentFiles[x], true) == 0)
				{
					fileIndex = x;
					break;
				}
			}
			
			if (fileIndex < 0)
			{
				// Not found, have to bump down all the way to the bottom
				for (int x = (MAX_RECENT_FILES -1); x > 0; x--)
				{
					// Walks from the last slot upward so each entry is copied before its own slot
					// is overwritten. Going the other way would copy slot 0 into every slot.
					recentFiles[x] = recentFiles[x-1];
					recentDesc[x] = recentDesc[x-1];
				}
				recentFiles[0] = fileName;
				recentDesc[0] = description;
			}
			else
			{
				// Found, which means that we will have to build a new list, this being
				// first and all of the others following in order.
				System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
				System.Collections.Generic.List<string> descs = new System.Collections.Generic.List<string>();
				// Collects every entry except the matching one, in order, while blanking all
				// slots, so the rebuild starts from an empty array. A match exists in this branch,
				// so at most MAX_RECENT_FILES - 1 entries are collected, and writing them from
				// slot 1 stays in bounds.
				for (int x = 0; x < MAX_RECENT_FILES; x++)
				{
					if (string.Compare(fileName, recentFiles[x], true) != 0)
					{
						files.Add(recentFiles[x]);
						descs.Add(recentDesc[x]);
					}
					
					// Always clear this out
					recentFiles[x] = string.Empty;
					recentDesc[x] = string.Empty;
				}
				
				// Now most are scattered around so start at the top
				recentFiles[0] = fileName;
				recentDesc[0] = description;
				
				// Refills slots 1 onward in their old order. Empty slots were collected like any
				// other entry, so they keep their relative place.
				for (int x = 0; x < files.Count; x++)
				{
					recentFiles[x+1] = files[x];
					recentDesc[x+1] = descs[x];
				}
			}
		}
		
		/// <summary>
		/// Empties every slot of both arrays; the number of slots stays MAX_RECENT_FILES.
		/// </summary>
		public void ClearRecentFiles()
		{
			for (int x = 0; x < MAX_RECENT_FILES; x++)
			{
				recentFiles[x] = string.Empty;
				recentDesc[x] = string.Empty;
			}
		}
		
		/// <summary>
		/// Turns a copy attribute on by adding it when it is absent, and off by removing it when it
		/// is present. Repeating a call with the same value therefore changes nothing after the
		/// first one.
		/// </summary>
		public void SetCopyAttribute(AttrCopy attr, bool value)
		{
			int index = attrCopy.IndexOf(attr);
			
			if (!value)
			{
				// If the value is false, then remove from the collection if needed
				if (index >= 0) attrCopy.RemoveAt(index);
			}
			else
			{
				// Add if not already found in the collection
				if (index < 0) attrCopy.Add(attr);
			}
		}
		
		/// <summary>
		/// Returns true when attr is in attrCopy. After ResetDefaults this holds for every kind
		/// except NoCust and CopyCust.
		/// </summary>
		public bool GetCopyAttribute(AttrCopy attr)
		{
			int index = attrCopy.IndexOf(attr);
			
			// for "true", the return index must be greater thatn or equal to zero
			return (index >= 0);
		}
		
		/// <summary>
		/// Holds the text left by the last DateFromString or ConvertDateTime call. Both clear it on
		/// entry and set it only when every parse attempt fails, so it is empty after a success.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
		}
		
		/// <summary>
		/// Parses value into outValue by trying the DateInput pattern, then DatePattern, then a
		/// culture-based TryParse. Before each pattern attempt it swaps the separators in value to
		/// match that pattern, so text typed with slashes can still match a dash pattern. Unlike
		/// ConvertDateTime, it keeps any time part and has no special case for empty text.
		/// </summary>
		public bool DateFromString(string value, out System.DateTime outValue)
		{
			errorMessage = string.Empty;
			bool success = true;
			
			// Need additional adjustment here for alternate characters...
			if (DateInput.IndexOf('-') > 0)
			{
				// IndexOf > 0 means a separator at position 0 does not count, in the pattern or in
				// the value. With a dash pattern such as yyyy-M-d, every slash in value becomes a
				// dash; with a slash pattern, every dash becomes a slash.
				if (value.IndexOf('/') > 0)
				{
					value = value.Replace('/', '-');
				}
			}
			else if (DateInput.IndexOf('/') > 0)
			{
				if (value.IndexOf('-') > 0)
				{
					value = value.Replace('-', '/');
				}
			}
			
			System.DateTime testDate;
			// A null provider makes TryParseExact use the current culture. In these custom
			// patterns, '/' stands for that culture's date separator, not for a literal slash.
			if (System.DateTime.TryParseExact(value, DateInput, null, System.Globalization.DateTimeStyles.None, out testDate))
			{
				outValue = testDate;
			}
			else
			{
				// Do eventual adjustment here as well
				if (DatePattern.IndexOf('-') > 0)
				{
					// value may already have been rewritten for DateInput above. It is adjusted
					// again here for DatePattern, which can use the other separator.
					if (value.IndexOf('/') > 0)
					{
						value = value.Replace('/', '-');
					}
				}
				else if (DatePattern.IndexOf('/') > 0)
				{
					if (value.IndexOf('-') > 0)
					{
						value = value.Replace('-', '/');
					}
				}
				
				// This is the second pattern attempt. After it, TryParse accepts any form the
				// current culture can read as a date.
				if (System.DateTime.TryParseExact(value, DatePattern, null, System.Globalization.DateTimeStyles.None, out testDate))
				{
					outValue = testDate;
				}
				else if (System.DateTime.TryParse(value, out testDate))
				{
					// return the converted value as this is the coversion we just made
					outValue = testDate;
				}
				else
				{
					// On failure, outValue still gets the Common.NoDate() value, so callers
					// receive a defined date whether or not the method succeeds.
					outValue = Common.NoDate();
					errorMessage = "Invalid date format.";
					success = false;
				}
			}
			
			return success;
		}
		
		/// <summary>
		/// Parses dateString in the same three steps as DateFromString, but without swapping
		/// separators, and keeps only the year, month and day of the result. dateString must not be
		/// null, because its Length is read first.
		/// </summary>
		public bool ConvertDateTime(string dateString, out DateTime value)
		{
			errorMessage = string.Empty;
			
			// Empty text counts as a blank date rather than an error: the method returns true with
			// Common.NoDate() and leaves ErrorMessage empty.
			if (dateString.Length == 0)
			{
				value = Common.NoDate();
				return true;
			}
			
			System.DateTime td;
			
			if (System.DateTime.TryParseExact(dateString, DateInput, null, System.Globalization.DateTimeStyles.None, out td))
			{
				// Rebuilding the value from year, month and day drops any time of day, so text
				// that also carries a time yields the start of that day.
				value = new DateTime(td.Year, td.Month, td.Day);
				return true;
			}
			
			if (System.DateTime.TryParseExact(dateString, DatePattern, null, System.Globalization.DateTimeStyles.None, out td))
			{
				value = new DateTime(td.Year, td.Month, td.Day);
				return true;
			}
			
			// The last attempt accepts any text the current culture can read as a date; the result
			// is still cut down to its date part.
			if (System.DateTime.TryParse(dateString, out td))
			{
				// return the converted value as this is the coversion we just made
				value = new DateTime(td.Year, td.Month, td.Day);
				return true;
			}
			value = Common.NoDate();
			errorMessage = "Invalid date format.";
			return false;
		}

		/// <summary>
		/// Calls ShowError with a fixed caption. The parameter shadows the errorMessage field, so
		/// the field is neither read nor changed here.
		/// </summary>
		public void ShowInputError(string errorMessage)
		{
			ShowError("Data Input Error", errorMessage);
		}
		
		/// <summary>
		/// Shows a modal EzMessage that receives the smartMouse setting and blocks until it closes.
		/// A form shown with ShowDialog is not disposed when it closes, so it is closed and
		/// disposed here explicitly; every dialog helper below repeats this pattern.
		/// </summary>
		public void ShowError(string caption, string errorMessage)
		{
			EzMessage errMsg = new EzMessage(smartMouse, caption, errorMessage, true);
			errMsg.ShowDialog();
			errMsg.Close();
			errMsg.Dispose();
			errMsg = null;
		}
		
		/// <summary>
		/// Uses the same modal pattern as ShowError, but without the trailing flag and with no
		/// owner form.
		/// </summary>
		public void ShowInfo(string caption, string infoMessage)
		{
			EzMessage infMsg = new EzMessage(smartMouse, caption, infoMessage);
			infMsg.ShowDialog();
			infMsg.Close();
			infMsg.Dispose();
			infMsg = null;
		}
		
		public void ShowInfo(string caption, string infoMessage, System.Windows.Forms.Form owner)
		{
			EzMessage infMsg = new EzMessage(smartMouse, caption, infoMessage);
			// Setting Owner ties the dialog to that form, so WinForms keeps the dialog above its
			// owner while it is open.
			infMsg.Owner = owner;
			infMsg.ShowDialog();
			infMsg.Close();
			infMsg.Dispose();
			infMsg = null;
		}

		/// <summary>
		/// Shows a yes/no confirmation built with defYes and returns true only when ShowDialog
		/// reports DialogResult.OK. Any other result, such as closing the window, counts as false.
		/// The form is disposed before the answer is returned.
		/// </summary>
		public bool ShowConfirm(string caption, string confirmMessage, bool defYes)
		{
			EzMessage conMsg = new EzMessage(smartMouse, 
			                                 caption, 
			                                 confirmMessage, 
			                                 EzMessage.ButtonType.YesNo, 
			                                 EzMessage.MessageType.Confirmation,
			                                defYes);
			                                
			bool ret = (conMsg.ShowDialog() == DialogResult.OK);
			conMsg.Close();
			conMsg.Dispose();
			conMsg = null;
			return ret;
		}
		
		/// <summary>
		/// Works like ShowConfirm but with OK and Cancel buttons; true again means the dialog
		/// returned DialogResult.OK.
		/// </summary>
		public bool ShowOkCancel(string caption, string confirmMessage, bool defYes)
		{
			EzMessage conMsg = new EzMessage(smartMouse, 
			                                 caption, 
			                                 confirmMessage, 
			                                 EzMessage.ButtonType.OkCancel, 
			                                 EzMessage.MessageType.Confirmation,
			                                defYes);
			                                
			bool ret = (conMsg.ShowDialog() == DialogResult.OK);
			conMsg.Close();
			conMsg.Dispose();
			conMsg = null;
			return ret;
		}
			
		/// <summary>
		/// Appends the subfolder for loc to path in place, and callers append the file name
		/// afterwards. For a base path and Extra3 with imageSub true, the builder becomes base,
		/// separator, 3; with imageSub false it stays base. SPI and FDC append their names whatever
		/// imageSub is, and Primary or Absolute append nothing.
		/// </summary>
		public void AdjustSubFolder(System.Text.StringBuilder path, ImageLoc loc)
		{
			if (loc == ImageLoc.SPI)
			{
				path.Append(Path.DirectorySeparatorChar);
				path.Append("SPI");
			}
			if (loc == ImageLoc.FDC)
			{
				path.Append(Path.DirectorySeparatorChar);
				path.Append("FDC");
			}
			if (loc == ImageLoc.Extra2 && imageSub)
			{
				path.Append(Path.DirectorySeparatorChar);
				path.Append("2");
			}
			if (loc == ImageLoc.Extra3 && imageSub)
			{
				path.Append(Path.DirectorySeparatorChar);
				path.Append("3");
			}
			if (loc == ImageLoc.Extra4 && imageSub)
			{
				path.Append(Path.DirectorySeparatorChar);
				path.Append("4");
			}
		}
		
		/// <summary>
		/// Returns path, the subfolder for loc and file, joined with separators. It uses the same
		/// folder rule as AdjustSubFolder but adds no country folder. Path P, file F and loc FDC
		/// give P, separator, FDC, separator, F. A Primary loc, or an Extra loc with imageSub off,
		/// gives P, separator, F.
		/// </summary>
		public string SetImageFileName(string path, string file, ImageLoc loc)
		{
			if (loc == ImageLoc.SPI)
			{
				return Path.Combine(path, "SPI") + Path.DirectorySeparatorChar + file;
			}
			if (loc == ImageLoc.Extra2 && imageSub)
			{
				return Path.Combine(path, "2") + Path.DirectorySeparatorChar + file;
			}
			if (loc == ImageLoc.Extra3 && imageSub)
			{
				return Path.Combine(path, "3") + Path.DirectorySeparatorChar + file;
			}
			if (loc == ImageLoc.Extra4 && imageSub)
			{
				return Path.Combine(path, "4") + Path.DirectorySeparatorChar + file;
			}
			if (loc == ImageLoc.FDC)
			{
				return Path.Combine(path, "FDC") + Path.DirectorySeparatorChar + file;
			}
			return path + Path.DirectorySeparatorChar + file;
		}
		
		/// <summary>
		/// Prefers the HD image folder, then the CD folder, and returns an empty string when
		/// neither is set. These are the same first two stops that FindSuppliedImage checks.
		/// </summary>
		public string SuppliedImagePath()
		{
			if (dirHDImage.Length > 0) return dirHDImage;
			if (dirCD.Length > 0) return dirCD;
			return string.Empty;
		}

        /// <summary>
        /// Finds a supplied image. A name that is empty or contains a directory separator is
        /// handled as a full path on its own. Any other name is probed in dirHDImage, then in dirCD
        /// with a fixed subfolder name, then in the application Images folder, then in DirAltImage.
        /// Each candidate gets the country folder when one is set and the subfolder for loc.
        /// </summary>
        public string FindSuppliedImage(string fileName, ImageLoc loc)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			// ext decides how each location is probed. With no extension, every candidate goes
			// through CheckAllFileTypes; with an extension, only the exact path is checked. Only
			// the length of ext is read in this method.
			string ext = Path.GetExtension(fileName).ToUpper();

			// Check for absloute
            if (fileName.Length == 0 || fileName.IndexOf(Path.DirectorySeparatorChar) >= 0)
			{
				// Absolute path stuff.
				if (fileName.Length == 0) return fileName;
				// An existing full path is returned as it is. A missing one with no extension is
				// retried with .bmp, .jpg, .jpe, .jpeg, .tif and .png, in that order, and the
				// first that exists is returned. A missing path that already has an extension
				// gives an empty string. CheckAllFileTypes uses a different list: it also tries
				// .tiff and .gif and puts .jpeg before .jpe.
				if (!File.Exists(fileName))
				{
					if (ext.Length == 0)
					{
						if (File.Exists(fileName + ".bmp"))
						{
							fileName += ".bmp";
						}
						else if (File.Exists(fileName + ".jpg"))
						{
							fileName += ".jpg";
						}
						else if (File.Exists(fileName + ".jpe"))
						{
							fileName += ".jpe";
						}
						else if (File.Exists(fileName + ".jpeg"))
						{
							fileName += ".jpeg";
						}
						else if (File.Exists(fileName + ".tif"))
						{
							fileName += ".tif";
						}
						else if (File.Exists(fileName + ".png"))
						{
							fileName += ".png";
						}
						else
						{
							return string.Empty;
						}
					}
					else
					{
						return string.Empty;
					}
				}
				return fileName;
			}

			string checkPath;
			
			// Check the HD supplied - this is customer default location
			if (dirHDImage.Length > 0)
			{
				// The same builder is reused for every location, so its length is set back to zero
				// before each candidate is built.
				path.Length = 0;
				path.Append(dirHDImage);
				if (countryFolder.Length > 0)
				{
					path.Append(Path.DirectorySeparatorChar);
					path.Append(countryFolder);
				}
				AdjustSubFolder(path, loc);
				path.Append(Path.DirectorySeparatorChar);
				path.Append(fileName);
				if (ext.Length == 0)
				{
					checkPath = CheckAllFileTypes(path.ToString());
					if (checkPath.Length > 0)
					{
						return checkPath;
					}
				}
				else
				{
					// Check specified file type here.
					checkPath = path.ToString();
					if (System.IO.File.Exists(checkPath)) return checkPath;
				}
			}
			
			// Check the CD supplied - this is the default entry for EzStamp supplied
			if (dirCD.Length > 0)
			{
				path.Length = 0;
				path.Append(dirCD);
				// The fixed folder name is appended straight after dirCD with no separator, so
				// dirCD needs a trailing separator for the name to form a subfolder. FindUserImage
				// and FindSPIImage build the CD path the same way.
				path.Append("EzStamp");
				if (countryFolder.Length > 0)
				{
					path.Append(Path.DirectorySeparatorChar);
					path.Append(countryFolder);
				}
				AdjustSubFolder(path, loc);
				path.Append(Path.DirectorySeparatorChar);
				path.Append(fileName);
				if (ext.Length == 0)
				{
					checkPath = CheckAllFileTypes(path.ToString());
					if (checkPath.Length > 0)
					{
						return checkPath;
					}
				}
				else
				{
					// Check specified file type here.
					checkPath = path.ToString();
					if (System.IO.File.Exists(checkPath)) return checkPath;
				}			
			}
			
			// Check the standard install directory - this is a secondary last stop
			path.Length = 0;
			// This stop runs whether or not any directory is set. With dirApplication empty, as
			// ResetDefaults leaves it, Path.Combine yields just Images, a path relative to the
			// working directory.
			path.Append(Path.Combine(dirApplication, "Images"));
			if (countryFolder.Length > 0)
			{
				path.Append(Path.DirectorySeparatorChar);
				path.Append(countryFolder);
			}
			AdjustSubFolder(path, loc);
			path.Append(Path.DirectorySeparatorChar);
			path.Append(fileName);
			if (ext.Length == 0)
			{
				checkPath = CheckAllFileTypes(path.ToString());
				if (checkPath.Length > 0)
				{
					return checkPath;
				}
			}
			else
			{
				// Check specified file type here.
				checkPath = path.ToString();
				if (System.IO.File.Exists(checkPath)) return checkPath;
			}
			
				// Check the alternate location - this is the last stop
				if (DirAltImage.Length > 0)
				{
					// DirAltImage is read through its property, which returns the dirAltImage
					// field unchanged.
					path.Length = 0;
					path.Append(DirAltImage);
					if (countryFolder.Length > 0)
					{
						path.Append(Path.DirectorySeparatorChar);
						path.Append(countryFolder);
					}
					AdjustSubFolder(path, loc);
					path.Append(Path.DirectorySeparatorChar);
					path.Append(fileName);
					if (ext.Length == 0)
					{
						checkPath = CheckAllFileTypes(path.ToString());
						if (checkPath.Length > 0)
						{
							return checkPath;
						}
					}
					else
					{
						// Check specified file type here.
						checkPath = path.ToString();
						if (System.IO.File.Exists(checkPath)) return checkPath;
					}
				}

			// No Joy
			return string.Empty;
		}

        /// <summary>
        /// Turns a comma-separated list of folder names into a path under dirApplication. For
        /// example, Images,~~Flags gives dirApplication combined with Images, then a separator and
        /// ~~Flags. An empty list gives dirApplication itself, because Split returns one empty
        /// element. Spaces around the commas stay part of the names.
        /// </summary>
        public string GetAppSubfolder(string list)
        {
            // Lets break up the folder string and rebuild it with the proper system path separators
            string[] subFiles = list.Split(',');
            // Lets rebuild this
            System.Text.StringBuilder str = new System.Text.StringBuilder();

            // Build the path
            str.Append(Path.Combine(this.dirApplication, subFiles[0]));
            // Later parts are joined with the platform separator directly rather than through
            // Path.Combine, so a part that starts with a separator does not replace the path built
            // so far.
            for (int x = 1; x < subFiles.Length; x++)
            {
                str.Append(Path.DirectorySeparatorChar);
                str.Append(subFiles[x]);
            }
            return str.ToString();
        }

		/// <summary>
		/// Finds a user image. loc Absolute, an empty name or a name with a separator goes down the
		/// full-path route. Any other name is searched in the application Images folder, then
		/// DirAltImage, then dirHDImage, then dirCD, which is a different order from
		/// FindSuppliedImage. Each candidate gets the country folder and the loc subfolder, and the
		/// first match is returned, or an empty string.
		/// </summary>
		public string FindUserImage(string fileName, ImageLoc loc)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			string ext = Path.GetExtension(fileName).ToUpper();
			
			// Check for absloute
            if (loc == ImageLoc.Absolute || fileName.Length == 0 || fileName.IndexOf(Path.DirectorySeparatorChar) >= 0)
			{
				// Absolute path stuff.
				if (fileName.Length == 0) return fileName;
				// Handles full paths as FindSuppliedImage does: an existing file is returned as
				// is, and a name without an extension is retried with the same six extensions in
				// the same order.
				if (!File.Exists(fileName))
				{
					if (ext.Length == 0)
					{
						if (File.Exists(fileName + ".bmp"))
						{
							fileName += ".bmp";
						}
						else if (File.Exists(fileName + ".jpg"))
						{
							fileName += ".jpg";
						}
						else if (File.Exists(fileName + ".jpe"))
						{
							fileName += ".jpe";
						}
						else if (File.Exists(fileName + ".jpeg"))
						{
							fileName += ".jpeg";
						}
						else if (File.Exists(fileName + ".tif"))
						{
							fileName += ".tif";
						}
						else if (File.Exists(fileName + ".png"))
						{
							fileName += ".png";
						}
						else
						{
							return string.Empty;
						}
					}
					else
					{
						return string.Empty;
					}
				}
				return fileName;
			}

			// Check for extensions - forced by my previous silly operations
			if (ext.Equals(".BMP") || ext.Equals(".TIF") || ext.Equals(".JPG") ||
			    ext.Equals(".PNG") || ext.Equals(".GIF") || ext.Equals(".JPE") ||
			    ext.Equals(".JPEG"))
			{
				// A known image extension is cut off so that every image type is probed: x.JPG
				// becomes x, and an existing x.png is then found. An unknown extension stays in
				// the name, so a.b is probed as a.b.bmp, a.b.jpg and so on. ext is empty after
				// either branch, so each location below goes through CheckAllFileTypes.
				fileName = fileName.Substring(0, fileName.Length - ext.Length);
				ext = string.Empty;
			}
			else
			{
				// No ext supplied
				ext = string.Empty;
			}
			

			// Check the standard install directory
			path.Length = 0;
			path.Append(Path.Combine(dirApplication, "Images"));
			if (countryFolder.Length > 0)
			{
				path.Append(Path.DirectorySeparatorChar);
				path.Append(countryFolder);
			}
			AdjustSubFolder(path, loc);
			path.Append(Path.DirectorySeparatorChar);
			path.Append(fileName);

			string checkPath;

			if (ext.Length == 0)
			{
				checkPath = CheckAllFileTypes(path.ToString());
				if (checkPath.Length > 0)
				{
					return checkPath;
				}
			}
			else
			{
				// Check specified file type here.
				checkPath = path.ToString();
				if (System.IO.File.Exists(checkPath)) return checkPath;
			}

			// Check the HD supplied
			if (DirAltImage.Length > 0)
			{
				path.Length = 0;
				path.Append(DirAltImage);
				if (countryFolder.Length > 0)
				{
					path.Append(Path.DirectorySeparatorChar);
					path.Append(countryFolder);
				}
				AdjustSubFolder(path, loc);
				path.Append(Path.DirectorySeparatorChar);
				path.Append(fileName);
				if (ext.Length == 0)
				{
					checkPath = CheckAllFileTypes(path.ToString());
					if (checkPath.Length > 0)
					{
						return checkPath;
					}
				}
				else
				{
					// Check specified file type here.
					checkPath = path.ToString();
					if (System.IO.File.Exists(checkPath)) return checkPath;
				}
			}

			// Check the HD supplied - this is customer default location
			if (dirHDImage.Length > 0)
			{
				path.Length = 0;
				path.Append(dirHDImage);
				if (countryFolder.Length > 0)
				{
					path.Append(Path.DirectorySeparatorChar);
					path.Append(countryFolder);
				}
				AdjustSubFolder(path, loc);
				path.Append(Path.DirectorySeparatorChar);
				path.Append(fileName);
				if (ext.Length == 0)
				{
					checkPath = CheckAllFileTypes(path.ToString());
					if (checkPath.Length > 0)
					{
						return checkPath;
					}
				}
				else
				{
					// Check specified file type here.
					checkPath = path.ToString();
					if (System.IO.File.Exists(checkPath)) return checkPath;
				}
			}
			
			// Check the CD supplied - this is the default entry for EzStamp supplied
			if (dirCD.Length > 0)
			{
				path.Length = 0;
				path.Append(dirCD);
				path.Append("EzStamp");
				if (countryFolder.Length > 0)
				{
					path.Append(Path.DirectorySeparatorChar);
					path.Append(countryFolder);
				}
				AdjustSubFolder(path, loc);
				path.Append(Path.DirectorySeparatorChar);
				path.Append(fileName);
				if (ext.Length == 0)
				{
					checkPath = CheckAllFileTypes(path.ToString());
					if (checkPath.Length > 0)
					{
						return checkPath;
					}
				}
				else
				{
					// Check specified file type here.
					checkPath = path.ToString();
					if (System.IO.File.Exists(checkPath)) return checkPath;
				}			
			}
			
			// No Joy
			return string.Empty;
		}
		
		/// <summary>
		/// Leaves agenPath unchanged if it already holds AlbumGen.exe. Otherwise it tries
		/// C:\AlbumGen, then the folder named on the first line of BrivaVo\Bin\AGpth.ddc on the
		/// system drive. Any exception clears agenPath.
		/// </summary>
		public void FindAlbumGen()
		{
			// sr is declared outside the try so that the catch can close a reader left open when
			// reading fails.
			System.IO.StreamReader sr = null;
			try
			{
				// A stored path is kept only if its folder exists and holds the executable;
				// otherwise the search below runs and may replace it.
				if (agenPath.Length > 0)
				{
					if (System.IO.Directory.Exists(agenPath))
					{
						if (System.IO.File.Exists(System.IO.Path.Combine(agenPath, "AlbumGen.exe")))
						{
							// We are are house, already found.
							return;
						}
					}
				}
				
				// Check the base directory of C:\AlbumGen
				string checkPath = "C:\\AlbumGen";
				
				// The fixed folder is checked next, and the path is stored only if the executable
				// is inside it.
				if (System.IO.Directory.Exists(checkPath))
				{
					if (System.IO.File.Exists(System.IO.Path.Combine(checkPath, "AlbumGen.exe")))
					{
						agenPath = checkPath;
						return;
					}
				}

				// Start by finding our system directory.
				checkPath = System.Environment.GetEnvironmentVariable("SystemRoot");
				// GetEnvironmentVariable returns null for an unset variable, and reading Length on
				// null throws, which ends in the catch and clears agenPath. windir is read only
				// when SystemRoot exists but is empty.
				if (checkPath.Length == 0)
				{
					checkPath = System.Environment.GetEnvironmentVariable("windir");
				}
				
				// A path of three characters or fewer, such as a bare drive root, skips the lookup
				// and leaves agenPath as it was.
				if (checkPath.Length > 3)
				{
					// A drive path is cut to its letter and colon, so a system folder on drive C
					// gives C:, and the fixed folders and file name are then appended after a
					// separator. A UNC path goes through Common.GetUNCRoot. Anything else leaves
					// checkPath empty, and the file is skipped.
					if (checkPath[1] == ':' && checkPath[2] == System.IO.Path.DirectorySeparatorChar)
					{
						checkPath = checkPath.Substring(0, 2);
					}
					else if (checkPath.StartsWith("\\\\"))
					{
						checkPath = Common.GetUNCRoot(checkPath);
					}
					else
					{
						checkPath = string.Empty;
					}
					
					if (checkPath.Length > 0)
					{
						checkPath = checkPath + System.IO.Path.DirectorySeparatorChar +
							"BrivaVo" + System.IO.Path.DirectorySeparatorChar +
							"Bin" + System.IO.Path.DirectorySeparatorChar +
							"AGpth.ddc";
					}
					
					if (checkPath.Length > 0)
					{
						if (System.IO.File.Exists(checkPath))
						{
							// Only the first line of the file is read, as the folder to check. The
							// reader is closed and set to null before the checks, so the catch
							// does not close it a second time. An empty file makes ReadLine return
							// null, and the Length check then throws into the catch.
							sr = System.IO.File.OpenText(checkPath);
							string instPath = sr.ReadLine();
							sr.Close();
							sr.Dispose();
							sr = null;
							
							if (instPath.Length > 0)
							{
								if (System.IO.Directory.Exists(instPath))
								{
									if (System.IO.File.Exists(System.IO.Path.Combine(instPath, "AlbumGen.exe")))
									{
										// We are are house, already found.
										agenPath = instPath;
										return;
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				// Closes a reader left open by a failed read, then clears agenPath so that callers
				// see that no tool was found.
				if (sr != null)
				{
					sr.Close();
					sr.Dispose();
					sr = null;
				}
				agenPath = string.Empty;
			}
		}
	
		/// <summary>
		/// Looks for the exact fileName in the Images\~~Flags folder under dirApplication, in its
		/// Small or Large subfolder. It does no extension probing and adds no country folder, and
		/// returns the full path if the file exists, otherwise an empty string.
		/// </summary>
		public string FindFlagImage(string fileName, bool small)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();

			path.Append(GetAppSubfolder("Images,~~Flags"));
			path.Append(Path.DirectorySeparatorChar);
            if (small)
            {
                path.Append("Small");
            }
            else
            {
                path.Append("Large");
            }
			path.Append(Path.DirectorySeparatorChar);
			path.Append(fileName);
            string checkPath = path.ToString();
            if (System.IO.File.Exists(checkPath)) return checkPath;

			return string.Empty;
		}		
		/// <summary>
		/// Does the same exact-name lookup as FindFlagImage, in Images\~~DSA and without a size
		/// subfolder.
		/// </summary>
		public string FindDSAImage(string fileName)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();

			path.Append(GetAppSubfolder("Images,~~DSA"));
			path.Append(Path.DirectorySeparatorChar);
			path.Append(fileName);
            string checkPath = path.ToString();
            if (System.IO.File.Exists(checkPath)) return checkPath;

			return string.Empty;
		}		
		/// <summary>
		/// Does the same exact-name lookup in Images\~~Chroma.
		/// </summary>
		public string FindChromaImage(string fileName)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();

			path.Append(GetAppSubfolder("Images,~~Chroma"));
			path.Append(Path.DirectorySeparatorChar);
			path.Append(fileName);
            string checkPath = path.ToString();
            if (System.IO.File.Exists(checkPath)) return checkPath;

			return string.Empty;
		}		
		/// <summary>
		/// Does the same exact-name lookup in Images\~~H2O.
		/// </summary>
		public string FindH2OImage(string fileName)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();

			path.Append(GetAppSubfolder("Images,~~H2O"));
			path.Append(Path.DirectorySeparatorChar);
			path.Append(fileName);
            string checkPath = path.ToString();
            if (System.IO.File.Exists(checkPath)) return checkPath;

			return string.Empty;
		}		
		
		
		/// <summary>
		/// Looks for fileName in the SPI folder below the country folder: first under the
		/// application Images folder, then dirHDImage, then dirCD, probing extensions when the name
		/// has none. Unlike FindSuppliedImage, it takes no loc, skips DirAltImage and inserts
		/// countryFolder with its separators even when it is empty.
		/// </summary>
		public string FindSPIImage(string fileName)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			string ext = Path.GetExtension(fileName).ToUpper();

			// Check the standard install directory
			path.Length = 0;
			path.Append(Path.Combine(dirApplication, "Images"));
			path.Append(Path.DirectorySeparatorChar);
			path.Append(countryFolder);
			path.Append(Path.DirectorySeparatorChar);
			path.Append("SPI");
			path.Append(Path.DirectorySeparatorChar);
			path.Append(fileName);

			string checkPath;

			if (ext.Length == 0)
			{
				checkPath = CheckAllFileTypes(path.ToString());
				if (checkPath.Length > 0)
				{
					return checkPath;
				}
			}
			else
			{
				// Check specified file type here.
				checkPath = path.ToString();
				if (System.IO.File.Exists(checkPath)) return checkPath;
			}

			// Check the HD supplied
			if (dirHDImage.Length > 0)
			{
				path.Length = 0;
				path.Append(dirHDImage);
				path.Append(Path.DirectorySeparatorChar);
				path.Append(countryFolder);
				path.Append(Path.DirectorySeparatorChar);
				path.Append("SPI");
				path.Append(Path.DirectorySeparatorChar);
				path.Append(fileName);
				if (ext.Length == 0)
				{
					checkPath = CheckAllFileTypes(path.ToString());
					if (checkPath.Length > 0)
					{
						return checkPath;
					}
				}
				else
				{
					// Check specified file type here.
					checkPath = path.ToString();
					if (System.IO.File.Exists(checkPath)) return checkPath;
				}
			}
			
			// Check the CD supplied
			if (dirCD.Length > 0)
			{
				path.Length = 0;
				path.Append(dirCD);
				path.Append("EzStamp");
				path.Append(Path.DirectorySeparatorChar);
				path.Append(countryFolder);
				path.Append(Path.DirectorySeparatorChar);
				path.Append("SPI");
				path.Append(Path.DirectorySeparatorChar);
				path.Append(fileName);
				if (ext.Length == 0)
				{
					checkPath = CheckAllFileTypes(path.ToString());
					if (checkPath.Length > 0)
					{
						return checkPath;
					}
				}
				else
				{
					// Check specified file type here.
					checkPath = path.ToString();
					if (System.IO.File.Exists(checkPath)) return checkPath;
				}
			}
			
			// No Joy
			return string.Empty;
		}
			
		/// <summary>
		/// Appends each extension to path in turn (.bmp, .jpg, .jpeg, .jpe, .tif, .tiff, .gif,
		/// .png) and returns the first that names an existing file, or an empty string. The order
		/// settles ties: when both x.jpg and x.png exist, x.jpg is returned.
		/// </summary>
		public string CheckAllFileTypes(string path)
		{
			// First Check .bmp
			string checkPath = path.ToString() + ".bmp";
			// ToString on a string returns that same string, so each probe below simply appends an
			// extension to path.
			if (System.IO.File.Exists(checkPath)) return checkPath;

			// Then .jpg
			checkPath = path.ToString() + ".jpg";
			if (System.IO.File.Exists(checkPath)) return checkPath;

			// Then .jpeg
			checkPath = path.ToString() + ".jpeg";
			if (System.IO.File.Exists(checkPath)) return checkPath;

			// Then .jpe
			checkPath = path.ToString() + ".jpe";
			if (System.IO.File.Exists(checkPath)) return checkPath;

			// Then .tif
			checkPath = path.ToString() + ".tif";
			if (System.IO.File.Exists(checkPath)) return checkPath;

			// Then .tiff
			checkPath = path.ToString() + ".tiff";
			if (System.IO.File.Exists(checkPath)) return checkPath;

			// Then .gif
			checkPath = path.ToString() + ".gif";
			if (System.IO.File.Exists(checkPath)) return checkPath;

			// Then .png
			checkPath = path.ToString() + ".png";
			if (System.IO.File.Exists(checkPath)) return checkPath;
			
			return string.Empty;
		}
		
		/// <summary>
		/// Puts the settings it assigns back to fixed defaults and empties the shown-window set and
		/// the recent list. It also resets the copy attributes to their default set. It relies on
		/// activeWin, attrCopy, recentFiles and recentDesc being allocated, which the constructor
		/// does before calling it. Fields it never assigns, such as the FTP and mail strings, keep
		/// their current values.
		/// </summary>
		public void ResetDefaults()
		{
			// Reset the window shown features
			activeWin.Clear();
			
			// Default Attribute Copy Information - this is the system default.
			attrCopy.Clear();
			attrCopy.Add(AttrCopy.AllCust);		// this also means copy by individual attribute
			attrCopy.Add(AttrCopy.Category);
			attrCopy.Add(AttrCopy.Comments);
			attrCopy.Add(AttrCopy.FDC);
			attrCopy.Add(AttrCopy.GradeData);
			attrCopy.Add(AttrCopy.Location);
			attrCopy.Add(AttrCopy.PNB);
			attrCopy.Add(AttrCopy.PNC);
			attrCopy.Add(AttrCopy.XRef);
		
		
			// Miscellaneous
			cfmBool = "Yes";
			cfmCategory = "AaAaAaAaAaAaAaAaAaAaAaAaAaAa";
			cfmCurrency = "$9,999,999.99";
			cfmDate = "9999/99/99";
			cfmDouble = "999,999,999.99";
			cfmInt = "999,999,999";
			cfmText = "AaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAa";
			cfmUpper = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAA";
			
			// The settings for the cell formatting
			cellEvenBack = Color.FromArgb(192, 192, 192);
			cellOddBack = Color.FromArgb(255, 255, 255);
			cellHiBack = Color.FromArgb(192, 224, 255);
			cellHiText = Color.FromArgb(0, 0, 0);
			cellCursorBack = Color.FromArgb(0, 0, 128);
			cellCursorText = Color.FromArgb(255, 255, 255);
			cellHiBackRO = Color.FromArgb(192, 192, 255);
			cellHiTextRO = Color.FromArgb(224, 224, 224);
			cellGrid = Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);
			cellEvenText = Color.FromKnownColor(System.Drawing.KnownColor.ControlText);
			cellHeaderText = Color.FromKnownColor(System.Drawing.KnownColor.ControlText);
			cellHeaderBack = Color.FromKnownColor(System.Drawing.KnownColor.ButtonFace);
			
			cellMarkedBack = Color.FromArgb(128, 0, 0);
			cellMarkedText = Color.FromArgb(255, 255, 255);
			cellImageSize = 50;

			cellMatchBack = Color.FromArgb(255, 255, 0);
			cellMatchText = Color.FromArgb(0, 0, 0);
		
			// Headers for the grids
			headerPNCBack = Color.FromArgb(224, 224, 224);
			headerPNBBack = Color.FromArgb(224, 224, 224);
			headerFDCBack = Color.FromArgb(224, 224, 224);
			headerGRDBack = Color.FromArgb(224, 224, 224);
			headerPWLBack = Color.FromArgb(224, 224, 224);
			headerPSLBack = Color.FromArgb(224, 224, 224);

			
			// Default color for displaying quick peek images
			qvImageBack = Color.FromArgb(0, 0, 0);
			
			// The user information
			userName = string.Empty;
			userKV = string.Empty;
			userPhone = string.Empty;
			userEmail = string.Empty;


			// The AGen path is default empty
			agenPath = string.Empty;


			headerPNCText = Color.FromArgb(0, 0, 0);
			headerPNBText = Color.FromArgb(0, 0, 0);
			headerFDCText = Color.FromArgb(0, 0, 0);
			headerGRDText = Color.FromArgb(0, 0, 0);
			headerPWLText = Color.FromArgb(0, 0, 0);
			headerPSLText = Color.FromArgb(0, 0, 0);
			
			// This must stay after the cellEvenText assignment, because it copies that colour;
			// placed earlier, it would copy the value left over from before the reset.
			cellOddText = cellEvenText;

			dirCustomImage = string.Empty;
			dirAltImage = string.Empty;
			dirHDImage = string.Empty;
			dirCD = string.Empty;
			dirApplication = string.Empty;
			dirBackup = string.Empty;
			dirCache = string.Empty;
			tempCache = string.Empty;
			dirDB = string.Empty;
			userDataCopy = false;
			
			countryFolder = string.Empty;

			qeSort = true;
			showCustom = false;

			showPSL = false;
			showPWL = false;
			memSort = false;
			autoOpen = false;
			autoAdd = true;
			currencyDecimal = 2;
			currencySymbol = "$";
			currencyFactor = (decimal)1.0;

			autoSizeIC = true;
			datePattern = "yyyy/MM/dd";
			// dateInput is tried first by the date methods and uses single-letter month and day,
			// so unpadded input parses. datePattern, the second try, requires two digits for each.
			dateInput = "yyyy/M/d";
			// 10 is the lowest non-zero level the CommentLevel setter accepts.
			commentLevel = 10;
			autoBackup = true;

			imageBack = Color.Black;
			imageExpand = false;
			imageMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			imageSub = false;

			viewSet = Constants.ImageViewSet.Images14;
			viewType = Constants.ImageViewType.Single;
			qvImageCount = 1;

			tvBack = Color.Black;
			tvBorder = Color.White;
			tvCols = 14;
			tvRows = 6;
			tvMCols = 10;
			tvMRows = 3;

			// The previous tvFont is disposed, as the TVFont setter does. The first call, from the
			// constructor, finds none.
			if (tvFont != null) tvFont.Dispose();
			tvFont = new Font("Arial", 8.0F,FontStyle.Regular);
			tvGridLines = true;

			tvLabelBCust = Color.FromArgb(128, 255, 128);
			tvLabelBNorm = Color.FromArgb(224, 224, 224);
            tvLabelBUser = Color.FromArgb(0, 255, 255);
            tvLabelText = Color.Black;
			tvExpand = false;
			tvQuality = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			tvLabels = true;
			tvAlpha = 5;
			// tvSelector is red with an alpha that Common.Ten255 derives from tvAlpha, so this
			// line must come after tvAlpha is set just above.
			tvSelector = Color.FromArgb(Common.Ten255(tvAlpha), 255, 0, 0);
			tvType = Constants.TVImageType.Image1;
			
			shortRV = false;
			advFromTo = false;
			
			diffShow = true;
			diffFore = Color.FromArgb(255, 255, 255);
			diffBack = Color.FromArgb(128, 0, 0);
			
			mixedScott = false;
			netProfitSell = false;
			
			stepMethod = Constants.StepMethod.Scott;
			
			slideDelay = 5;
			qvImages = false;
			
			smartMouse = true;
			stepDups = true;
			
			quickPL = false;
			
			clipSaveFormat = "BMP";
			
			compactLevel = 1;
			
			listSort = Constants.ListSortMode.Alpha;
			maxListSize = AppSettingsVersion;	// Random number to initialize list - I can change later
			
			highValueBack = Color.FromArgb(128, 0, 0);
			highValueFore = Color.FromArgb(255, 255, 255);
			highValueUse = false;
			highValueMin = (decimal)1000.0;
			
			cellHeightAdj = 0;

			dirHDImage = string.Empty;
			autoHide = false;
			
			navRepProfile = string.Empty;
			
			tabRefresh = true;
			cellImageSize = 50;
			cellImageBack = Color.FromArgb(0, 0, 0);
			
			cellImageQuality = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

			cacheClear = true;
			cacheEnable = true;

			
			srsMainOnly = false;
			suppressZeroes = Constants.ZeroSupress.ReportLevel;

			invRecordText = Color.FromArgb(0, 0, 0);
			invRecordBack = Color.FromArgb(192, 255, 192);
			
			delInvSupp = true;
			countryLabels = false;
			keepUpdates = true;
			noWarn = false;
			
			altCatReport = false;
			searchReport = true;
			
			printerName = string.Empty;
			globalPrinter = false;
			autoColumns = false;
			vfOnly = false;
			expandColumns = false;
			
			printerPageSize.Width = 850;
			printerPageSize.Height = 1100;
			printerPageSize.Name = string.Empty;
			printerPageSize.Kind = PaperKind.Letter;
			
			agexImageType = Constants.TVImageType.Image1;
			
			marginBottom = 1.0;
			marginLeft = 0.5;
			marginRight = 0.5;
			marginTop = 1.0;
			marginHeader = 0.5;
			marginFooter = 0.5;
			
			gradeSortType = Constants.GradeSort.Inventoried;
			gradeSortAsc = true;
			
			// Support for up to 4 recently used databases (just the
			// path, no store name).
			for (int x= 0; x < AppSettings.MAX_RECENT_FILES; x++)
			{
				// Clears the recent list the same way ClearRecentFiles does; on the constructor's
				// call the list is already empty.
				recentFiles[x] = string.Empty;
				recentDesc[x] = string.Empty;
			}
			
			ezr = false;
			
			// LC command settings
			lcQStats = Constants.EzCommand.QStats1Report;
			lcReport = Constants.EzCommand.RPT_ScottInfo;
			lcSearch = Constants.EzCommand.EzInventory;
		}
	}
}
