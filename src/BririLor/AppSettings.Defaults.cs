/*
 * Holds the backing fields of the persisted application settings and the ResetDefaults method that
 * writes factory values into them, plus two session-only properties and three nested enums.
 * ResetDefaults works directly on the fields, so the setting properties (which are not in this
 * part of the class) see the new values at once. Its init argument picks the scope. True also
 * resets last-query names, FTP settings, the log file name and the EADS view-mode strings. False
 * leaves those alone and resets everything else. The collection and array fields must already be
 * allocated before ResetDefaults is called, because it only clears or overwrites their contents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BririLor
{
	public partial class AppSettings
	{
		#region SessionState

		/// <summary>
		/// ResetDefaults never assigns these two properties. Its step and thumb defaults go to
		/// c_ttUserControlStepMethod and c_ttUserControlThumbMode, so a reset keeps whatever the
		/// current session has chosen.
		/// </summary>
		public Constants.StepMethod StepMethod { get; set; }
		public Constants.ThumbMode ThumbMode { get; set; }

		#endregion

		#region PersistentVars

		/// <summary>
		/// Every field below is given a value by ResetDefaults. A reset overwrites any value loaded
		/// earlier, so loading stored settings has to happen after a reset, not before.
		/// </summary>
		private bool c_bAlwaysReloadNamePoolIndexPersistantDBIfChanged;
		private Int16 c_display_rx_coins;
		private bool c_bEzScanInventoriedCoinAdded;
		private bool c_display_execute;
		private string c_profile_name;
		private Constants.GradeSort c_outgrade_sort;
		private bool c_confirm_grading;
		private bool c_listFloatBar;
		private bool c_bEzScanDeleteScanAfterInventoried;
		private bool c_bWebXref;
		private bool c_bWebCurrVal;
		private string c_strLastEadsVersion;
		private string c_strEadsFrontFaceText;
		/// <summary>
		/// A reset empties this list and adds no default entries, so it must be non-null before
		/// ResetDefaults runs.
		/// </summary>
		private List<Constants.FloatWindows> c_floatingwindows;
		private Constants.EzCommand c_std1_rpt;
		private Constants.EzCommand c_std3_rpt;
		private Constants.EzCommand c_std2_rpt;
		/// <summary>
		/// A reset blanks indexes 0 through 3 of this array and of c_allowedLogs. Each array needs
		/// at least four slots or the reset throws IndexOutOfRangeException; any slots beyond the
		/// fourth keep their values.
		/// </summary>
		private string[] c_filters;
		private string[] c_allowedLogs;
		private bool c_bDisplayNotes;
		private bool c_specimen_coin_dlg_bEdit_Reference;
		private bool c_bRereadImageDirDuringSweep;
		private string c_strCensusImagingDrive;
		private bool c_useEzScanFinalResolutionEvenIfMoreThanDouble;
		private Structures.PageSize c_pageSize;
		private double c_staple_area_width_in;
		private double c_staple_placement_in;
		private double c_tape_area_length_in;
		private double c_staple_area_length_in;
		private double c_tape_area_width_in;
		private double c_tape_placement_in;
		private bool c_certify_coins_not_stapled;
		private bool c_bEzSCOn;
		/// <summary>
		/// After a reset this list holds exactly one entry, AttrCopy.NoCust.
		/// </summary>
		private List<AttrCopy> c_attrCopyList;
		private bool c_bDispFirstFind;
		private bool c_dispOnlyWhenMatchingInventoried;
		private bool c_bDispHideNotOwned;
		private bool c_bWarnIfGradePsrDlgResultLowerThanQsr;
		private bool c_bBlockClose;
		private bool c_bPsrDefaultToSGS;
		private Color c_certifyCircCircDisplayColor;
		private Color c_certifyMsBuDisplayColor;
		private Color c_spec_reverse_bkg_color;
		private Color c_spec_reverse_frgd_color;
		private Color c_deep_pl_b_bkg;
		private Color c_dcam_nb;
		private Color c_ttdlg_pool_import_bkg;
		private Color c_dcam_un_bkg;
		private Color c_dcam_pr_bkg;
		private int c_DefaultPageLimit;
		private Color c_exact_match_bkg_color;
		private Color c_specimen_flash_color_1;
		private Color c_exact_match_frgd_color;
		private Color c_specimen_flash_color_2;
		private Color c_fractionY;
		private InterpolationMode c_interpolationMode;
		private int c_ttdlg_seconds_till_cancel;
		private Color c_censusNotEzViewColorErr;
		private Color c_deep_pl_r_bkg;
		private Color c_cam_bkg;
		private Color c_prf_bkg;
		private Color c_errdisplay;
		private Color c_certifyPrfDisplayColor;
		private string c_logFilter;
		private string c_strFTPDefaultSite;
		private int c_iFTPTimeoutinSeconds;
		private int c_customizeScanPrefixMode;
		private decimal c_iDefaultFontSize;
		private string c_strDefaultMintMark;
		private string c_pcgsLookupFilename;
		private string c_strBririLorScanCertDef;
		private string c_strBririLorManCertDef;
		private Color c_errColor;
		private Color c_OddColor;
		private Color c_EvenColor;
		private Color c_HobRevColors4OddColor;
		private bool c_ftpUseHttpConnect;
		private Color c_HobRevColors4EvenColor;
		private Color c_cmbColor;
		private bool c_block_save_button;
		private bool c_inhibitThoroughDuplicateChecking;
		private string c_strExcludedCoinNumbers;
		private string c_strLastQueryCDPName;
		private string c_strLastQueryCoinDifName;
		private string c_strLastQueryDesName;
		private string c_strLastQueryDieName;
		private string c_KFC01ReportPrinterName;
		private string c_strGeneratePoolRequestListPoolNumber;
		private string c_strLastQueryYearName;
		private string c_strLogFile;
		private string c_strLastQueryGradeBandStart;
		private string c_strLastQuerySeriesName;
		private string c_strLastQueryThemeName;
		private string c_strLastQueryTypeName;
		private string c_strLastQueryGradeBandEnd;
		private string c_specTagnTT;
		private string c_testFilename;
		private string c_lastBririLorRev;
		private string c_timerEvents;
		private string c_FilesPresentToDelete;
		private string c_previousDateTime;
		private string c_strDialogMatchProjectPreference;
		private string c_strInitialFilter;
		private Color c_new_add_bkg;
		private Color c_measImgRegionColor;
		private Color c_certifyMixedCircDisplayColor;
		private Color c_detailsPanelColor;
		private Color c_detail_bkg;
		private Color c_angleMagnifierPanelColor;
		private Color c_bs_rarity_color_bkg;
		private Color c_bs_rarity_color_frgd;
		private decimal c_imagingEzViewConstantX;
		private bool c_realM;
		private Color c_metricCheckBoxCheckColor;
		private bool c_disallowLetterGrades;
		private bool c_bAlwaysShowSignNumericForOutgrade;
		private InterpolationMode c_interpolationModeForConstantDerivation;
		private Color c_resultColor;
		private Color c_errLineColor;
		private bool c_gradeSortDescending;
		private bool c_imagingShowPanelNamesBackground;
		private bool c_measDisplayHistoValue;
		private bool c_bAllowCertDataEdit;
		private string c_strSpecialEditing;
		private bool c_customizeScanPrefixChoiceAvail;
		private bool c_dispPromptBeforeSave;
		private bool c_dispComposite;
		private Color c_NewEpnpDullErrDataColorBkg;
		private bool c_dispSweepInv;
		private bool c_dispRecompute;
		private bool c_dispLast;
		private bool c_imagingCreateCoinFoldersOnRX;
		private bool c_imagingCreateRootImageDirectoriesOnRX;
		private bool c_dispNonInventoriedMintMarks;
		private bool c_dispDetailsColumn;
		private bool c_midiEnabled;
		private int c_ttUserControlOffsetValue;
		private bool c_MRU_Choose_Profile;
		private bool c_MRU_Query_Options;
		private bool c_MRU_Thumbnails;
		private Constants.StepMethod c_ttUserControlStepMethod;
		private Constants.ThumbMode c_ttUserControlThumbMode;
		private Constants.ZeroSupress c_ttUserControlZeroSupress;
		private Font c_ttUserControlFilterFont;
		private Font c_ttUserControlDisplayFont;
		private bool c_ttUserControlUseCommaDelimit;
		private bool c_ttUserControlUseShowCQStats;
		/// <summary>
		/// The alpha of c_censusNotEzViewColor is derived from this value through Common.Ten255.
		/// Changing the opacity alone does not change that color until the color is built again.
		/// </summary>
		private int c_censusNotEzViewColorOpacity;
		private Color c_ttUserControlBkgColor;
		private Color c_ttUserControlFrgdColor;
		private int c_CustomShortcutButtonHeightBase;
		private bool c_ttUserControlDoNotUpdateFilterWhenButtonClicked;
		private Font c_ttUserControlButtonFont;
		private Color c_ttUserControlsPanelColor;
		private Color c_ownersCollectionDisplayColor;
		private Color c_ownersCollectionOutsideOfExpected;
		private Color c_ttUserTerminalErrorMessageDisplayColor;
		private int c_generatePoolRequestListPassesOffset;
		private int c_ttUserControlColumns;
		private InterpolationMode c_thumbnailInterpolationMode;
		private int c_ttUserControlRows;
		private Color c_censusNotEzViewColor;
		private Constants.TVImageType c_eadsPriSecImageView;
		private string c_eadsPriSecImageViewMode;
		private string c_eadsPriImageViewMode;
		private string c_eadsOther2ImageViewMode;
		private string c_eadsSummaryImageViewMode;
		/// <summary>
		/// ResetDefaults sets the Gold, Palladium, Platinum and Silver members of this field to 0
		/// in place rather than assigning a new value.
		/// </summary>
		private Structures.PreciousMetalPrices c_PreciousMetalPrices;

		/// <summary>
		/// Writes default values into the settings fields in a fixed order, with no return value
		/// and no save. For example, ResetDefaults(false) after the user ran a query keeps
		/// c_strLastQueryYearName and c_strFTPDefaultSite but still puts c_ttUserControlRows back
		/// to 4 and c_pageSize back to Letter. Several steps depend on earlier ones in the same
		/// call, as noted below, so moving assignments can change the results.
		/// </summary>
		public void ResetDefaults(bool init)
		{
			// Both lists are cleared before use. A null list throws NullReferenceException here,
			// before any other field has been touched.
			this.c_floatingwindows.Clear();

			this.c_attrCopyList.Clear();
			// Adding after Clear means repeated resets never pile up duplicate NoCust entries.
			this.c_attrCopyList.Add(AppSettings.AttrCopy.NoCust);

			this.c_specTagnTT = string.Empty;
			// These string defaults are fetched through A.shc.c_s with fixed numeric keys rather
			// than written as literals, and they are fetched again on every reset.
			this.c_strInitialFilter = A.shc.c_s(4514);
			this.c_testFilename = A.shc.c_s(4521);
			this.c_previousDateTime = A.shc.c_s(4548);
			this.c_FilesPresentToDelete = A.shc.c_s(4569);
			this.c_strDialogMatchProjectPreference = A.shc.c_s(4598);
			this.c_lastBririLorRev = A.shc.c_s(4621);
			this.c_timerEvents = A.shc.c_s(4698);

			// Color.FromArgb with three arguments gives a fully opaque color (alpha 255).
			c_deep_pl_b_bkg = Color.FromArgb(192, 192, 192);
			c_errdisplay = Color.FromArgb(255, 255, 255);
			c_exact_match_bkg_color = Color.FromArgb(192, 224, 255);
			c_exact_match_frgd_color = Color.FromArgb(0, 0, 0);
			c_spec_reverse_bkg_color = Color.FromArgb(0, 0, 128);
			c_spec_reverse_frgd_color = Color.FromArgb(255, 255, 255);
			c_specimen_flash_color_1 = Color.FromArgb(255, 213, 213);
			c_specimen_flash_color_2 = Color.FromArgb(155, 0, 0);
			// SystemColors values are tied to the current Windows theme rather than to fixed RGB
			// numbers.
			c_ttdlg_pool_import_bkg = SystemColors.ControlDark;
			c_dcam_nb = SystemColors.ControlText;
			c_dcam_pr_bkg = SystemColors.ControlText;
			c_dcam_un_bkg = SystemColors.ButtonFace;
			c_censusNotEzViewColorErr = Color.FromArgb(128, 0, 0);
			c_deep_pl_r_bkg = Color.FromArgb(255, 255, 255);
			c_ttdlg_seconds_till_cancel = 50;
			c_cam_bkg = Color.FromArgb(255, 255, 0);
			c_prf_bkg = Color.FromArgb(0, 0, 0);
			c_new_add_bkg = Color.FromArgb(221, 255, 221);
			c_detail_bkg = Color.FromArgb(255, 223, 191);
			c_certifyMixedCircDisplayColor = Color.FromArgb(255, 209, 125);
			c_certifyCircCircDisplayColor = Color.FromArgb(255, 255, 192);
			c_certifyMsBuDisplayColor = Color.FromArgb(0, 0, 128);

			c_PreciousMetalPrices.Gold = 0;
			c_PreciousMetalPrices.Palladium = 0;
			c_PreciousMetalPrices.Platinum = 0;
			c_PreciousMetalPrices.Silver = 0;

			c_NewEpnpDullErrDataColorBkg = Color.FromArgb(0, 0, 0);

			// Only a full initialization clears these. A reset with init false keeps the user's
			// FTP site and timeout, default mint mark, font size, scan prefix mode, excluded coin
			// numbers, printer name, pool number, last-query names and EADS view-mode strings.
			if (init)
			{
				c_eadsOther2ImageViewMode = string.Empty;
				c_eadsPriImageViewMode = string.Empty;
				c_eadsSummaryImageViewMode = string.Empty;
				c_eadsPriSecImageViewMode = string.Empty;
				c_strFTPDefaultSite = string.Empty;
				c_iFTPTimeoutinSeconds = 2;
				c_strDefaultMintMark = "P";
				c_iDefaultFontSize = 1.0m;
				// The value -1 is set only on init, so a non-init reset keeps any mode the user
				// has picked.
				this.c_customizeScanPrefixMode = -1;
				c_strLogFile = string.Empty;
				c_bAlwaysReloadNamePoolIndexPersistantDBIfChanged = false;
				c_strExcludedCoinNumbers = Common.StrEmpty;
				c_strLogFile = string.Empty;
				c_KFC01ReportPrinterName = string.Empty;
				c_strLastQueryCDPName = string.Empty;
				c_strLastQueryCoinDifName = string.Empty;
				c_strLastQueryDesName = Common.StrEmpty;
				c_strLastQueryDieName = Common.StrEmpty;
				c_strLastQueryGradeBandEnd = string.Empty;
				c_strLastQueryGradeBandStart = string.Empty;
				c_strLastQuerySeriesName = Common.StrEmpty;
				c_strLastQueryThemeName = Common.StrEmpty;
				c_strLastQueryTypeName = Common.StrEmpty;
				c_strLastQueryYearName = Common.StrEmpty;
				c_strGeneratePoolRequestListPoolNumber = string.Empty;
			}

			c_measImgRegionColor = Color.FromArgb(0, 0, 0);
			c_angleMagnifierPanelColor = Color.FromArgb(0, 0, 0);
			c_detailsPanelColor = Color.FromArgb(0, 0, 0);

			// This copies c_dcam_nb, which was set to SystemColors.ControlText a few steps
			// earlier. Moving this line above that assignment would copy the value c_dcam_nb held
			// before the reset.
			c_certifyPrfDisplayColor = this.c_dcam_nb;

			this.c_bEzScanInventoriedCoinAdded = false;
			this.c_measDisplayHistoValue = true;
			this.c_imagingCreateRootImageDirectoriesOnRX = false;
			this.c_dispDetailsColumn = false;
			this.c_midiEnabled = false;
			this.c_dispNonInventoriedMintMarks = false;
			this.c_bAllowCertDataEdit = false;
			this.c_gradeSortDescending = false;
			this.c_imagingShowPanelNamesBackground = true;
			// Unlike the values taken from A.shc.c_s, these file and definition names are literal
			// strings.
			this.c_pcgsLookupFilename = "PCGS_P1C0";
			this.c_strBririLorManCertDef = "BririLorManualCert";
			this.c_strBririLorScanCertDef = "BririLorScanCert";
			this.c_bDispFirstFind = true;
			c_metricCheckBoxCheckColor = Color.Black;
			c_disallowLetterGrades = false;
			c_bAlwaysShowSignNumericForOutgrade = false;
			// HighQualityBicubic is the default for all three interpolation-mode settings set in
			// this method.
			c_interpolationModeForConstantDerivation = InterpolationMode.HighQualityBicubic;
			c_ttUserControlBkgColor = Color.Black;
			c_ttUserControlFrgdColor = Color.White;
			c_CustomShortcutButtonHeightBase = 5;
			c_ttUserControlRows = 4;
			c_generatePoolRequestListPassesOffset = 10;
			c_ttUserControlColumns = 3;
			// A new Font is created on every reset, and each font field is replaced with the new
			// one after the old one, which nothing else holds, is disposed. The face name comes
			// from the string table.
			if (c_ttUserControlDisplayFont != null) c_ttUserControlDisplayFont.Dispose();
			if (c_ttUserControlFilterFont != null) c_ttUserControlFilterFont.Dispose();
			// The display font and the filter font are two separate Font objects built from the
			// same face and size. Disposing one on the next reset does not affect the other.
			c_ttUserControlDisplayFont = new Font(A.shc.c_s(4473), 8.25f, FontStyle.Regular);
			c_ttUserControlFilterFont = new Font(A.shc.c_s(4473), 8.25f, FontStyle.Regular);
			c_ttUserControlUseShowCQStats = true;
			c_ttUserControlUseCommaDelimit = true;
			if (c_ttUserControlButtonFont != null) c_ttUserControlButtonFont.Dispose();
			// The button font uses a different face key and an 8-point size, and it follows the
			// same dispose-then-replace rule as the two fonts above.
			c_ttUserControlButtonFont = new Font(A.shc.c_s(4811), 8f, FontStyle.Regular);
			c_ttUserControlsPanelColor = Color.FromArgb(128, 255, 128);
			c_ownersCollectionDisplayColor = Color.FromArgb(224, 224, 224);
			c_ownersCollectionOutsideOfExpected = Color.FromArgb(0, 255, 255);
			c_ttUserTerminalErrorMessageDisplayColor = Color.Black;
			c_ttUserControlDoNotUpdateFilterWhenButtonClicked = false;
			c_thumbnailInterpolationMode = InterpolationMode.HighQualityBicubic;
			c_censusNotEzViewColorOpacity = 5;
			// The opacity must be set first, because Color.FromArgb(alpha, r, g, b) reads it here.
			// FromArgb throws ArgumentException if the alpha from Common.Ten255(5) falls outside
			// 0–255. The RGB part is pure red.
			c_censusNotEzViewColor = Color.FromArgb(Common.Ten255(c_censusNotEzViewColorOpacity), 255, 0, 0);
			c_eadsPriSecImageView = Constants.TVImageType.Primary;
			c_imagingCreateCoinFoldersOnRX = false;
			c_inhibitThoroughDuplicateChecking = true;

			c_OddColor = Color.FromArgb(0, 49, 98);
			c_errColor = Color.FromArgb(255, 213, 191);

			this.c_customizeScanPrefixChoiceAvail = true;
			this.c_ftpUseHttpConnect = true;
			this.c_block_save_button = true;

			c_EvenColor = Color.FromArgb(0, 0, 0);
			c_HobRevColors4OddColor = Color.FromArgb(255, 255, 0);
			c_HobRevColors4EvenColor = Color.FromArgb(0, 0, 0);
			c_cmbColor = Color.FromArgb(255, 255, 160);

			c_ttUserControlStepMethod = Constants.StepMethod.Denomination;
			c_ttUserControlThumbMode = Constants.ThumbMode.Denomination;
			c_ttUserControlOffsetValue = 5;
			c_dispSweepInv = false;
			this.c_MRU_Choose_Profile = true;
			this.c_MRU_Query_Options = true;
			this.c_MRU_Thumbnails = true;
			c_dispComposite = false;

			this.c_logFilter = A.shc.c_s(8);
			// This is an Int16 field, so the literal 1 is converted implicitly.
			this.c_display_rx_coins = 1;
			this.c_strEadsFrontFaceText = string.Empty;
			this.c_strLastEadsVersion = string.Empty;
			this.c_profile_name = string.Empty;

			c_bs_rarity_color_bkg = Color.FromArgb(0, 128, 0);
			c_bs_rarity_color_frgd = Color.FromArgb(255, 255, 255);

			this.c_realM = false;
			// The value is a decimal, so 1000.0m keeps exact decimal precision.
			this.c_imagingEzViewConstantX = 1000.0m;
			// The page limit defaults to 0.
			this.c_DefaultPageLimit = 0;
			this.c_strSpecialEditing = string.Empty;
			c_ttdlg_seconds_till_cancel = 50;
			c_fractionY = Color.FromArgb(0, 0, 0);
			this.c_interpolationMode = InterpolationMode.HighQualityBicubic;

			this.c_bBlockClose = true;
			this.c_bDispHideNotOwned = true;
			this.c_bWarnIfGradePsrDlgResultLowerThanQsr = false;
			this.c_dispOnlyWhenMatchingInventoried = true;
			this.c_bPsrDefaultToSGS = true;
			this.c_useEzScanFinalResolutionEvenIfMoreThanDouble = true;
			c_ttUserControlZeroSupress = Constants.ZeroSupress.ReportLevel;

			c_errLineColor = Color.FromArgb(0, 0, 0);
			c_resultColor = Color.FromArgb(192, 255, 192);

			this.c_dispRecompute = false;
			this.c_listFloatBar = true;
			this.c_bEzScanDeleteScanAfterInventoried = false;
			this.c_bWebXref = false;
			this.c_bWebCurrVal = false;
			this.c_dispPromptBeforeSave = false;
			this.c_certify_coins_not_stapled = false;
			this.c_bEzSCOn = false;
			this.c_dispLast = true;
			this.c_strCensusImagingDrive = Common.StrEmpty;
			this.c_bRereadImageDirDuringSweep = false;
			this.c_bDisplayNotes = false;
			this.c_specimen_coin_dlg_bEdit_Reference = false;

			// A fresh PageSize replaces the old one, so any member not assigned below falls back
			// to its type default rather than keeping an earlier value.
			this.c_pageSize = new Structures.PageSize();

			// 850 by 1100 matches Letter paper (8.5 by 11 inches) in hundredths of an inch, the
			// unit System.Drawing.Printing uses for paper sizes. This agrees with Kind being set
			// to PaperKind.Letter.
			this.c_pageSize.Width = 850;
			this.c_pageSize.Height = 1100;
			this.c_pageSize.Name = string.Empty;
			this.c_pageSize.Kind = PaperKind.Letter;

			// The staple and tape settings start with the same numbers: length 1.0, width 0.5 and
			// placement 0.5.
			this.c_staple_area_length_in = 1.0;
			this.c_staple_area_width_in = 0.5;
			this.c_staple_placement_in = 0.5;
			this.c_tape_area_length_in = 1.0;
			this.c_tape_area_width_in = 0.5;
			this.c_tape_placement_in = 0.5;

			// By default, outgrades sort by the Inventoried order and grading asks for
			// confirmation.
			this.c_outgrade_sort = Constants.GradeSort.Inventoried;
			this.c_confirm_grading = true;
			this.c_display_execute = false;

			// The bound 4 is fixed rather than taken from each array's Length, which is why both
			// arrays need at least four elements.
			for (int i = 0; i < 4; i++)
			{
				this.c_filters[i] = string.Empty;
				this.c_allowedLogs[i] = string.Empty;
			}

			// The three standard-report slots each get a different EzCommand by default.
			this.c_std1_rpt = Constants.EzCommand.QStats1Report;
			this.c_std2_rpt = Constants.EzCommand.CoinInfo;
			this.c_std3_rpt = Constants.EzCommand.SearchK5;
		}

		#endregion

		#region Enums

		/// <summary>
		/// The members have implicit values 0 to 3 in declaration order, so reordering them changes
		/// the number behind each name.
		/// </summary>
		public enum ImageLoc
		{
			Primary,
			SPI,
			Alternate,
			Absolute
		};
		/// <summary>
		/// The values are implicitly numbered from 0 in this order. NoCust is the only member that
		/// ResetDefaults puts into c_attrCopyList.
		/// </summary>
		public enum AttrCopy
		{
			AllCust,
			NoCust,
			CopyCust,
			Location,
			Serial,
			Comments,
			GradeData
		};
		/// <summary>
		/// This enum has short as its underlying type and explicit values 0, 1 and 2, so reordering
		/// the members does not change their numbers.
		/// </summary>
		public enum RXChecks : short
		{
			BririLor = 0,
			EzScan = 1,
			Stuff = 2
		};

		#endregion
	}
}
