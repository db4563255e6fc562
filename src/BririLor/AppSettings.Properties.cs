/*
 * Exposes the application's colours, fonts, folders, user details and formatting choices as
 * properties over private fields, along with helpers that work on that state. Most properties are
 * plain pass-throughs. The font setters swap in a new Font and dispose the old one, and two of
 * them take their point size from a companion flag rather than from the value given. The helpers
 * keep three small collections in step: the floating windows currently shown, a fixed set of
 * recent-file slots with parallel descriptions, and the enabled copy attributes. ShowHelp maps a
 * form name to a help topic through a cross-reference data file, and DateFromString parses text
 * against the saved date patterns.
 */
using SPCtrls;  
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace BririLor {
    public partial class AppSettings {
    
        /// <summary>
        /// The Bv colours and the two Bv flags are stored exactly as given, with no validation or
        /// side effects.
        /// </summary>
        public Color BvRowBack {
            get { return _backTableBorderRow; }
            set { _backTableBorderRow = value; }
        }
        public Color BvRowFore {
            get { return _foreTableBorderRow; }
            set { _foreTableBorderRow = value; }
        }
        public bool BvUsed {
            get { return _useTableBorders; }
            set { _useTableBorders = value; }
        }
        public bool BvUsedRow {
            get { return _useTableBorderRows; }
            set { _useTableBorderRows = value; }
        }

        /// <summary>
        /// Read-only values that ShowHelp passes to DataStore.SetVec before it opens the
        /// cross-reference file.
        /// </summary>
        public string PNBK { get { return _paramPNBK; } }
        public string PNCK { get { return _paramPNCK; } }

        /// <summary>
        /// The setter disposes the current font and stores a new Font built from the value's name,
        /// size and style, so the settings hold a font object distinct from the caller's.
        /// </summary>
        public Font TVFont {
            get { return _titleVFont; }
            set { _titleVFont.Dispose(); _titleVFont = new Font(value.Name, value.Size, value.Style); }
        }
        /// <summary>
        /// The requested point size is ignored: the new font is 8.25 points when MfGrid8 is true
        /// and 9 points otherwise. MfGrid8 must therefore be set before this property for a changed
        /// flag to take effect, because the size is chosen only when a font is assigned.
        /// </summary>
        public Font MfGrid {
            get { return _fontGridSmall; }
            set {
                _fontGridSmall.Dispose();
                // For example, assigning a 12-point font while MfGrid8 is false stores that face
                // and style at 9 points.
                if (_useG8) {
                    _fontGridSmall = new Font(value.Name, 8.25F, value.Style);
                } else {
                    _fontGridSmall = new Font(value.Name, 9F, value.Style);
                }
            }
        }
        /// <summary>
        /// Setting this flag alone does not resize the current grid font. It only affects the next
        /// assignment to MfGrid.
        /// </summary>
        public bool MfGrid8 {
            get { return _useG8; }
            set { _useG8 = value; }
        }
        /// <summary>
        /// Works the same way as MfGrid, with its size chosen by MfText8 at assignment time: 8.25
        /// points when the flag is true and 9 points otherwise.
        /// </summary>
        public Font MfText {
            get { return _fontTextSmall; }
            set {
                _fontTextSmall.Dispose();
                if (_useT8) {
                    _fontTextSmall = new Font(value.Name, 8.25F, value.Style);
                } else {
                    _fontTextSmall = new Font(value.Name, 9F, value.Style);
                }
            }
        }
        /// <summary>
        /// Like MfGrid8, changing this flag does not rebuild the existing text font.
        /// </summary>
        public bool MfText8 {
            get { return _useT8; }
            set { _useT8 = value; }
        }
        public InterpolationMode TVQuality {
            get { return _qualityTitleView; }
            set { _qualityTitleView = value; }
        }
        public Color TVLabelBUser {
            get { return _labelBorderUser; }
            set { _labelBorderUser = value; }
        }
        public Color TVSelector {
            get { return _selectorColor; }
            set { _selectorColor = value; }
        }
        public Constants.TVImageType TVType {
            get { return _imageType; }
            set { _imageType = value; }
        }
        /// <summary>
        /// Stored as given, with no range check on the integer.
        /// </summary>
        public int TVAlpha {
            get { return _transparency; }
            set { _transparency = value; }
        }
        public Color TVLabelBNorm {
            get { return _labelBorderSystem; }
            set { _labelBorderSystem = value; }
        }
        public Color TVLabelBCust {
            get { return _labelBorderCR; }
            set { _labelBorderCR = value; }
        }
        public Color TVBack {
            get { return _titleVBack; }
            set { _titleVBack = value; }
        }
        public Color TVBorder {
            get { return _titleVBorder; }
            set { _titleVBorder = value; }
        }
        public int TVRows {
            get { return _tvRows; }
            set { _tvRows = value; }
        }
        public int TVCols {
            get { return _tvCols; }
            set { _tvCols = value; }
        }
        public int TVMRows {
            get { return _tvmRows; }
            set { _tvmRows = value; }
        }
        public int TVMCols {
            get { return _tvmCols; }
            set { _tvmCols = value; }
        }
        public bool TVExpand {
            get { return _expandImage; }
            set { _expandImage = value; }
        }
        public Color TVLabelText {
            get { return _labelText; }
            set { _labelText = value; }
        }
        public Color ImageBack {
            get { return _prevImageBack; }
            set { _prevImageBack = value; }
        }
        public InterpolationMode ImageMode {
            get { return _prevImageMode; }
            set { _prevImageMode = value; }
        }
        /// <summary>
        /// Reads and writes the _dropSingle field, despite the property's name.
        /// </summary>
        public bool ImgAspect {
            get { return _dropSingle; }
            set { _dropSingle = value; }
        }
        public bool ImageExpand {
            get { return _prevImageExpand; }
            set { _prevImageExpand = value; }
        }
        public string UserName {
            get { return _userName; }
            set { _userName = value; }
        }
        public string UserKV {
            get { return _userKV; }
            set { _userKV = value; }
        }
        public string UserPhone {
            get { return _userPhone; }
            set { _userPhone = value; }
        }
        public string UserEmail {
            get { return _userEmail; }
            set { _userEmail = value; }
        }
        public bool MemSort {
            get { return _signSort; }
            set { _signSort = value; }
        }
        public bool AutoOpen {
            get { return _autoOpenWS; }
            set { _autoOpenWS = value; }
        }
        public bool AutoAdd {
            get { return _autoAddToRec; }
            set { _autoAddToRec = value; }
        }
        public bool QESort {
            get { return _sortOption; }
            set { _sortOption = value; }
        }
        public bool UserDataCopy {
            get { return _useUniversalUserData; }
            set { _useUniversalUserData = value; }
        }
        public bool AutoBackup {
            get { return _autoSaveBeforeQE; }
            set { _autoSaveBeforeQE = value; }
        }
        public string CountryFolder {
            get { return _userCountry; }
            set { _userCountry = value; }
        }
        public string DirDB {
            get { return _dirData; }
            set { _dirData = value; }
        }
        public string DirCache {
            get { return _dirServerCache; }
            set { _dirServerCache = value; }
        }
        /// <summary>
        /// Backed by _dirDataForced rather than by a field named for configuration.
        /// </summary>
        public string DirConfig {
            get { return _dirDataForced; }
            set { _dirDataForced = value; }
        }
        public string DirRepS {
            get { return _dirReportFormatsS; }
            set { _dirReportFormatsS = value; }
        }
        public string DirRepU {
            get { return _dirReportFormats; }
            set { _dirReportFormats = value; }
        }
        public string DirGRepS {
            get { return _dirReportFormatsGS; }
            set { _dirReportFormatsGS = value; }
        }
        public string DirGRepU {
            get { return _dirReportFormatsG; }
            set { _dirReportFormatsG = value; }
        }
        public string TempCache {
            get { return _dirTempCache; }
            set { _dirTempCache = value; }
        }
        public string DirBackup {
            get { return _dirSaves; }
            set { _dirSaves = value; }
        }
        public string DirApplication {
            get { return _dirApp; }
            set { _dirApp = value; }
        }
        public string DirHDImage {
            get { return _dirHighResImages; }
            set { _dirHighResImages = value; }
        }
        public string DirAltImage {
            get { return _dirAltImage; }
            set { _dirAltImage = value; }
        }
        public string DirCD {
            get { return _dirCurrent; }
            set { _dirCurrent = value; }
        }
        public string DirCustomImage {
            get { return _dirCustomImage; }
            set { _dirCustomImage = value; }
        }
        /// <summary>
        /// Stored as given. CurSymbol and CurDec are separate settings, and this property does not
        /// check them against each other.
        /// </summary>
        public decimal CurFactor {
            get { return _iFactor; }
            set { _iFactor = value; }
        }
        public string CurSymbol {
            get { return _sCurrency; }
            set { _sCurrency = value; }
        }
        public int TipCounter {
            get { return _tipCounter; }
            set { _tipCounter = value; }
        }
        public int CurDec {
            get { return _decimals; }
            set { _decimals = value; }
        }
        public string SerListFields {
            get { return _srhdFields; }
            set { _srhdFields = value; }
        }
        public string DatePattern {
            get { return _savedDatePattern; }
            set { _savedDatePattern = value; }
        }
        public string DateInput {
            get { return _savedInputDatePattern; }
            set { _savedInputDatePattern = value;}
        }
        public Constants.StepMethod StepMethod {
            get { return _stepmethod; }
            set { _stepmethod = value; }
        }
        public Constants.ThumbMode ThumbMode {
            get { return _thumbMode; }
            set { _thumbMode = value; }
        }
        public Color CellMarkedBack {
            get { return _cellBackMarked; }
            set { _cellBackMarked = value; }
        }
        public Color CellMarkedText {
            get { return _cellTextMarked; }
            set { _cellTextMarked = value; }
        }
        public Color HintBack {
            get { return _cellBackHint; }
            set { _cellBackHint = value; }
        }
        public Color HintText {
            get { return _cellTextHint; }
            set { _cellTextHint = value; }
        }
        public Color CellCursorBack {
            get { return _cellBackCursor; }
            set { _cellBackCursor = value; }
        }
        public Color CellCursorText {
            get { return _cellTextCursor; }
            set { _cellTextCursor = value; }
        }
        public Color CellOddBack {
            get { return _cellBackOdd; }
            set { _cellBackOdd = value; }
        }
        public Color CellEvenBack {
            get { return _cellBackEven; }
            set { _cellBackEven = value; }
        }
        public Color CellOddText {
            get { return _cellTextOdd; }
            set { _cellTextOdd = value; }
        }
        public Color CellEvenText {
            get { return _cellTextEven; }
            set { _cellTextEven = value; }
        }
        public Color CellGrid {
            get { return _cellColorGridLines; }
            set { _cellColorGridLines = value; }
        }
        public Color CellHiText {
            get { return _cellTextHighlighted; }
            set { _cellTextHighlighted = value; }
        }
        public Color CellHiBack {
            get { return _cellBackHighlighted; }
            set { _cellBackHighlighted = value; }
        }
        public Color CellHiTextRO {
            get { return _cellTextHL_RO; }
            set { _cellTextHL_RO = value; }
        }
        public Color CellHiBackRO {
            get { return _cellBackHL_RO; }
            set { _cellBackHL_RO = value; }
        }
        public Color CellHeaderBack {
            get { return _cellBackHeader; }
            set { _cellBackHeader = value; }
        }
        public Color CellHeaderText {
            get { return _cellTextHeader; }
            set { _cellTextHeader = value; }
        }
        public Color CellMatchText {
            get { return _cellTextMatch; }
            set { _cellTextMatch = value; }
        }
        public Color CellMatchBack {
            get { return _cellBackMatch; }
            set { _cellBackMatch = value; }
        }
        public Color HeaderGRDText {
            get { return _textColorGlobalGridH; }
            set { _textColorGlobalGridH = value; }
        }
        public Color HeaderGRDBack {
            get { return _backColorGlobalGridH; }
            set { _backColorGlobalGridH = value; }
        }
        public Color HeaderPWLText {
            get { return _textColorPrintListH; }
            set { _textColorPrintListH = value; }
        }
        public Color HeaderPWLBack {
            get { return _backColorPrintListH; }
            set { _backColorPrintListH = value; }
        }
        public Color HeaderPSLText {
            get { return _textColorPhotoH; }
            set { _textColorPhotoH = value; }
        }
        public Color HeaderPSLBack {
            get { return _backColorPhotoH; }
            set { _backColorPhotoH = value; }
        }
        public Color QVImageBack {
            get { return _backColorAltImage; }
            set { _backColorAltImage = value; }
        }
        public Color InvRecordBack {
            get { return _inverseRecordBack; }
            set { _inverseRecordBack = value; }
        }
        public Color InvRecordText {
            get { return _inverseRecordText; }
            set { _inverseRecordText = value; }
        }
        public InterpolationMode CellImageQuality {
            get { return _pictureQuality; }
            set { _pictureQuality = value; }
        }
        public Color CellImageBack {
            get { return _backPictureColor; }
            set { _backPictureColor = value; }
        }
        public int CellImageSize {
            get { return _thumbWidth; }
            set { _thumbWidth = value; }
        }
        public bool CacheEnable {
            get { return _cacheUse; }
            set { _cacheUse = value; }
        }
        public bool ShortRV {
            get { return _shortRecordView; }
            set { _shortRecordView = value; }
        }
        public int SlideDelay {
            get { return _slideDelay; }
            set { _slideDelay = value; }
        }
        public bool ShowTips {
            get { return _showTips; }
            set { _showTips = value; }
        }
        public bool ShowAltImg {
            get { return _useAltImage; }
            set { _useAltImage = value; }
        }
        public bool LookupImg {
            get { return _altInSearch; }
            set { _altInSearch = value; }
        }
        public bool CacheClear {
            get { return _cacheOnExit; }
            set { _cacheOnExit = value; }
        }
        public Constants.ZeroSupress SuppressZeroes {
            get { return _zeroSupress; }
            set { _zeroSupress = value; }
        }

        /// <summary>
        /// Hands the caller's prices and the stored _metalprices to Structures.Copy, with the
        /// argument as the source.
        /// </summary>
        public void SetPmPrices(ref Structures.PreciousMetalPrices src) {
            Structures.Copy(src, _metalprices);
        }

        /// <summary>
        /// The reverse of SetPmPrices: the stored _metalprices is the source and the caller's
        /// structure is the target.
        /// </summary>
        public void GetPmPrices(ref Structures.PreciousMetalPrices tar) {
            Structures.Copy(_metalprices, tar);
        }

        /// <summary>
        /// Chooses one of three routes. An empty name opens the default topic page, the exact,
        /// case-sensitive name "FormSetup" opens the table of contents, and any other name is
        /// looked up in the cross-reference file. A null formName throws at the Length check.
        /// </summary>
        public void ShowHelp(Form owner, string formName) {
            if (formName.Length == 0) {
                Help.ShowHelp(owner, Path.Combine(Application.StartupPath, "EzSetup.chm"), HelpNavigator.Topic, "000.htm");
                return;
            }
            if (formName.Equals("FormSetup")) {
                Help.ShowHelp(owner, Path.Combine(Application.StartupPath, "EzSetup.chm"), HelpNavigator.TableOfContents, null);
                return;
            }
            // targetTopic starts empty, so an empty value after the lookup means no record
            // matched.
            string targetTopic, item;
            DataStore ds = null;
            targetTopic = string.Empty;

            // look up within the HelpXRef container for underlying table name
            try {
                // The cross-reference file is opened from _dirApp, while the help file itself is
                // opened from the startup folder.
                string fName = Path.Combine(_dirApp, Constants.kFileHelpXRef);
                ds = new DataStore(fName, DataStore.StorageType.HelpXRef);
                ds.SetVec(_paramPNBK, _paramPNCK, false);
                // A failed Open is turned into an exception so that a single catch block handles
                // both open failures and read failures.
                if (!ds.Open()) {
                    throw new Exception(ds.ErrorMessage);
                }
                // Each record is an integer followed by two strings: a form name and its topic. A
                // zero integer ends the list. The comparison ignores case, and the first match
                // wins, so later duplicates of the same form name are never reached.
                while (ds.ReadInteger() != 0) {
                    string testform = ds.ReadEString();
                    item = ds.ReadEString();
                    if (string.Compare(testform, formName, StringComparison.OrdinalIgnoreCase) == 0) {
                        targetTopic = item;
                        break;
                    }
                }
                ds.Close();
            } catch (Exception ex) {
                if (ds != null)
                    ds.Close();
                ShowError("Error attempting to load XRef table", ex.Message, owner);
                return;
            }
            // Reached when the file was read without error but no record named this form.
            if (targetTopic.Length == 0) {
                ShowInfo("Cannot Process Request", "The active window is not a recognized control window", owner);
                return;
            }

            // The stored item is a bare topic name. For example, an item "abc" becomes
            // "topics/abc.htm" inside the help file.
            targetTopic = "topics/" + targetTopic + ".htm";

            Help.ShowHelp(owner, Path.Combine(Application.StartupPath, "EzSetup.chm"), HelpNavigator.Topic, targetTopic);
        }
  
        /// <summary>
        /// Treats _floatwindows as a set. Showing a window adds it only if it is not already
        /// listed, and hiding one removes its first match. Because duplicates are never added, that
        /// removes the only entry. Hiding a window that is not listed does nothing.
        /// </summary>
        public void UpdateWin(Constants.FloatWindows win, bool shown) {
            int i;
            if (shown) {
                for (i = 0; i < _floatwindows.Count; i++) {
                    if (_floatwindows[i] == win) {
                        return;
                    }
                }
                _floatwindows.Add(win);
            } else {
                for (i = 0; i < _floatwindows.Count; i++) {
                    if (_floatwindows[i] == win) {
                        _floatwindows.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search through the open-window list. It returns false when the list is empty.
        /// </summary>
        public bool WinShown(Constants.FloatWindows win) {
              for (int i = 0; i < _floatwindows.Count; i++) {
                if (_floatwindows[i] == win) {
                    return true;
                }
            }
           return false;
        }

        /// <summary>
        /// Returns the file name and, through desc, its description from the same slot. An index
        /// outside the slot range throws.
        /// </summary>
        public string GetRecentFile(int fileNum, out string desc) {
            desc = _recentFilesInfo[fileNum];
            return _recentfiles[fileNum];
        }

        /// <summary>
        /// Moves the file to slot 0 and sets its description. File names are matched ignoring case,
        /// so a match also takes on the new spelling and description.
        /// </summary>
        public void AddRecentFile(string fileName, string description) {
            int index = -1;
            int i;

            for (i = 0; i < MAX_RECENT_FILES; i++) {
                if (String.Compare(fileName, _recentfiles[i], StringComparison.OrdinalIgnoreCase) == 0) {
                    index = i;
                    break;
                }
            }
            // A new file shifts slots 0 to 2 down by one. This overwrites slot 3 and drops its old
            // entry, and the new file then goes into slot 0.
            if (index < 0) {
                for (i = 3; i > 0; i--) {
                    _recentfiles[i] = _recentfiles[i - 1];
                    _recentFilesInfo[i] = _recentFilesInfo[i - 1];
                }
                _recentfiles[0] = fileName;
                _recentFilesInfo[0] = description;
                return;
            }
            // An existing file is removed from its slot and the other entries are packed behind it
            // in their original order. For example, [A, B, C, D] with C added again becomes [C, A,
            // B, D].
            List<string> saveNew = new List<string>();
            List<string> saveNewInfo = new List<string>();

            for (i = 0; i < MAX_RECENT_FILES; i++) {
                if (string.Compare(fileName, _recentfiles[i], StringComparison.OrdinalIgnoreCase) != 0) {
                    saveNew.Add(_recentfiles[i]);
                    saveNewInfo.Add(_recentFilesInfo[i]);
                }
                // Every slot is blanked during the copy. Slots that receive no saved entry
                // therefore end up empty rather than holding stale names.
                _recentfiles[i] = string.Empty;
                _recentFilesInfo[i] = string.Empty;
            }
            _recentfiles[0] = fileName;
            _recentFilesInfo[0] = description;
            // saveNew holds at most MAX_RECENT_FILES minus one entries, because the matched name
            // is left out. Writing them from slot 1 onward therefore stays in range.
            for (i = 0; i < saveNew.Count; i++) {
                _recentfiles[i + 1] = saveNew[i];
                _recentFilesInfo[i + 1] = saveNewInfo[i];
            }
        }

        /// <summary>
        /// Blanks both the names and the descriptions, so GetRecentFile returns empty strings for
        /// every slot afterward.
        /// </summary>
        public void ClearRecentFiles() {
            for (int i = 0; i < MAX_RECENT_FILES; i++) {
                _recentfiles[i] = string.Empty;
                _recentFilesInfo[i] = string.Empty;
            }
        }

        /// <summary>
        /// Keeps _attrcopies free of duplicates. Enabling an attribute that is already present, or
        /// disabling one that is absent, leaves the list unchanged.
        /// </summary>
        public void SetCopyAttribute(AttrCopy attr, bool value) {
            int i = _attrcopies.IndexOf(attr);

            if (value == false) {
                if (i >= 0) {
                    _attrcopies.RemoveAt(i);
                }
                return;
            }
            
            if (i < 0) {
                _attrcopies.Add(attr);
            }
        }

        /// <summary>
        /// An attribute counts as enabled exactly when SetCopyAttribute has added it and not
        /// removed it since.
        /// </summary>
        public bool GetCopyAttribute(AttrCopy attr) {
            int i = _attrcopies.IndexOf(attr);
            return i >= 0;
        }

        /// <summary>
        /// Set only by DateFromString. It is cleared at the start of each call and filled only when
        /// parsing fails.
        /// </summary>
        public string ErrorMessage { get { return _errorMessage; } }

        /// <summary>
        /// Tries three parses in order: exact against DateInput, exact against DatePattern, then a
        /// general parse. Both exact attempts pass a null provider, so the current culture supplies
        /// names and separators.
        /// </summary>
        public bool DateFromString(string value, out DateTime outValue) {
            DateTime outValueTemp;
            bool success = true;

            _errorMessage = string.Empty;

            // The input's separators are normalised to whichever of '-' or '/' the pattern uses. A
            // separator at position 0 is not detected, because IndexOf must return more than zero.
            // For example, with DateInput "dd-MM-yyyy", the text "05/03/2021" becomes "05-03-2021"
            // and parses.
            if (DateInput.IndexOf('-') > 0) {
                if (value.IndexOf('/') > 0) {
                    value = value.Replace('/', '-');
                }
            } else if (DateInput.IndexOf('/') > 0) {
                if (value.IndexOf('-') > 0) {
                    value = value.Replace('-', '/');
                }
            }
            if (DateTime.TryParseExact(value, DateInput, null, DateTimeStyles.None, out outValueTemp)) {
                outValue = outValueTemp;
                return success;
            } 
            // value keeps any replacement made above, so this second normalisation works on text
            // that may already have been changed for DateInput.
            if (DatePattern.IndexOf('-') > 0) {
                if (value.IndexOf('/') > 0) {
                    value = value.Replace('/', '-');
                }
            } else if (DatePattern.IndexOf('/') > 0) {
                if (value.IndexOf('-') > 0) {
                    value = value.Replace('-', '/');
                }
            }
            if (DateTime.TryParseExact(value, DatePattern, null, DateTimeStyles.None, out outValueTemp)) {
                outValue = outValueTemp;
                return success;
            }
            // The last attempt accepts any form the current culture recognises, such as a written
            // month name.
            if (DateTime.TryParse(value, out outValueTemp)) {
                outValue = outValueTemp;
                return success;
            }
            // On failure the caller receives Common.NoDate() and false, and the reason is left in
            // ErrorMessage.
            _errorMessage = "Not a valid date format";
            outValue = Common.NoDate();
            success = false;
            return success;
        }
    }
}
