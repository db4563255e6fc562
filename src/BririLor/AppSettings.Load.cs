/*
 * Restores the application's saved settings from a tagged configuration file into the fields of
 * the partial AppSettings class. A DataStore is opened on the file and read as a flat stream: each
 * tag string names one setting and decides the type and count of the values read right after it.
 * Fields are assigned as their tags arrive, so the file's tag order sets the order of assignment
 * and a tag that repeats leaves its last value. Reading stops at an end-marker tag, and any
 * exception ends the load. Errors are reported only through the boolean result and _errorMessage.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace BririLor {
	public partial class AppSettings {
		/// <summary>
		/// Reads tagged entries until the "SettingsTag" end marker; each tag decides how many
		/// values follow, so every case must consume exactly what was written for it or every later
		/// tag is read out of step. Returns true on success or when the file is absent, false with
		/// _errorMessage set on any failure; settings already read before a failure stay applied.
		/// </summary>
		public bool LoadSettings(string fileName) {
			// The store is created before the existence check, so a missing file costs only this
			// construction; it is never opened in that case.
			DataStore store = new DataStore(fileName, DataStore.StorageType.Configuration);
			// The key and vector are set on the store before Open is called, so they are in place
			// for every read that follows.
			store.SetVec(configKey, configVector, false);
			string text;
			// Starts as true and is set to false only in the catch block, so reaching the end
			// marker is the only path to a true result from an existing file.
			bool result = true;
			// Cleared on every call so text from an earlier failed load does not survive a later
			// successful one.
			_errorMessage = string.Empty;
			try {
				// A missing file is not an error: the method returns true at once, every field
				// keeps its current value, and _errorMessage stays empty.
				if(!System.IO.File.Exists(fileName)) {
					return true;
				}

				// Open failures go through the same catch as read failures, so the caller sees a
				// single false result with the store's message in _errorMessage.
				if(!store.Open()) {
					// Throwing here, instead of returning, sends the open failure through the same
					// catch as a read failure.
					throw new System.Exception(store.ErrorMessage);
				}


				// Loop state declared once and shared by the cases: text holds the string that the
				// enum-name cases compare, and count and index drive the cases that read a length
				// followed by that many items.
				string tag;
				int index;
				bool done = false;
				int count;
				// Each pass reads one tag and then that tag's values; the loop ends only on the
				// end marker or when an exception leaves the try block.
				while(!done) {
					// Tags are read with ReadEString, so every tag in the file must have been
					// written in that same string form for the switch to match it.
					tag = store.ReadEString();
					switch(tag) {
						// The end marker carries no value, so nothing more is read after it; any
						// bytes that follow it in the file are ignored.
						case "SettingsTag":
							done = true;
							break;
						case "SettingGold":
							// Metal prices are decimals read into the _metalprices object, so only
							// the Gold, Palladium, Platinum and Silver values on that object
							// change.
							_metalprices.Gold = store.ReadDecimal();
							break;
						case "SettingPalladium":
							_metalprices.Palladium = store.ReadDecimal();
							break;
						case "SettingPlatinum":
							_metalprices.Platinum = store.ReadDecimal();
							break;
						case "SettingSilver":
							_metalprices.Silver = store.ReadDecimal();
							break;
						case "SettingEditCatalog":
							// The value is read and dropped: the read must stay because it moves
							// the stream past this entry's bytes, and without it the next tag
							// would be read from the middle of this value. Several later cases
							// read and discard in the same way.
							store.ReadBool();
							break;
						case "SettingFlatView":
							flatView = store.ReadBool();
							break;
						case "SettingMultiSelect":
							multiSelect = store.ReadBool();
							break;
						case "SettingDateColor":
							dateColor = store.ReadColor();
							break;
						case "SettingDenominationColor":
							denominationColor = store.ReadColor();
							break;
						case "SettingMintMarkColor":
							mintMarkColor = store.ReadColor();
							break;
						case "SettingCoinTypeColor":
							coinTypeColor = store.ReadColor();
							break;
						case "SettingDesignationColor":
							designationColor = store.ReadColor();
							break;
						case "SettingCertificationColor":
							certificationColor = store.ReadColor();
							break;
						case "SettingPriceGuideColor":
							priceGuideColor = store.ReadColor();
							break;
						case "SettingNotesColor":
							notesColor = store.ReadColor();
							break;
						case "SettingPriceColor":
							priceColor = store.ReadColor();
							break;
						case "SettingTotalColor":
							totalColor = store.ReadColor();
							break;
						case "SettingPriceOverrideColor":
							priceOverrideColor = store.ReadColor();
							break;
						case "SettingTotalOverrideColor":
							totalOverrideColor = store.ReadColor();
							break;
						case "SettingArchiveTotalColor":
							archiveTotalColor = store.ReadColor();
							break;
						case "SettingLocalPath":
							// Path and text settings use ReadPString, while some other string
							// settings use ReadEString; each case must use the same reader that
							// wrote its entry, or the stream falls out of step.
							localPath = store.ReadPString();
							break;
						case "SettingGoldVault":
							goldVault = store.ReadPString();
							break;
						case "SettingSilverBank":
							silverBank = store.ReadPString();
							break;
						case "SettingPriceGuide":
							priceGuide = store.ReadPString();
							break;
						case "SettingTVFontSize":
							// An integer is consumed and discarded here, keeping the stream
							// aligned for the next tag.
							store.ReadInteger();
							break;
						case "SettingPropFontSize":
							propFontSize = store.ReadInteger();
							break;
						case "SettingFontName":
							decimal fontNameValue = store.ReadDecimal();
							break;
						case "SettingIniDirectory":
							string iniDirectory = store.ReadPString();
							break;
						case "SettingDBName":
							// dbName is read with ReadEString, unlike the ReadPString path
							// settings around it; the two readers are not interchangeable for a
							// given tag.
							dbName = store.ReadEString();
							break;
						case "SettingTitleBarColor":
							titleBarColor = store.ReadColor();
							break;
						case "SettingHeaderBackColor":
							headerBackColor = store.ReadColor();
							break;
						case "SettingHeaderForeColor":
							headerForeColor = store.ReadColor();
							break;
						case "SettingHeaderBorderColor":
							headerBorderColor = store.ReadColor();
							break;
						case "SettingOwnerDraw":
							ownerDraw = store.ReadBool();
							break;
						case "SettingHeaderRounded":
							headerRounded = store.ReadBool();
							break;
						case "SettingTitleBarPath":
							titleBarPath = store.ReadPString();
							break;
						case "SettingConnectionString":
							connectionString = store.ReadPString();
							break;
						case "SettingBannerForeColor":
							bannerForeColor = store.ReadColor();
							break;
						case "SettingBannerBackColor":
							bannerBackColor = store.ReadColor();
							break;
						case "SettingBannerDecoration":
							bannerDecoration = store.ReadBool();
							break;
						case "SettingSeries1Text":
							series1Text = store.ReadPString();
							break;
						case "SettingSeries2Text":
							series2Text = store.ReadPString();
							break;
						case "SettingSeries3Text":
							series3Text = store.ReadPString();
							break;
						case "SettingSeries4Text":
							series4Text = store.ReadPString();
							break;
						case "SettingSplashForecolor":
							splashForeColor = store.ReadColor();
							break;
						case "SettingSplashBackcolor":
							splashBackColor = store.ReadColor();
							break;
						case "SettingSplashFontSize":
							splashFontSize = store.ReadDecimal();
							break;
						case "SettingProductImages":
							productImages = store.ReadBool();
							break;
						case "SettingSplashLabelColor":
							splashLabelColor = store.ReadColor();
							break;
						case "SettingShowSeries1":
							showSeries1 = store.ReadBool();
							break;
						case "SettingShowSeries2":
							showSeries2 = store.ReadBool();
							break;
						case "SettingShowSeries3":
							showSeries3 = store.ReadBool();
							break;
						case "SettingEyeScanWidth":
							int eyeScanWidth = store.ReadInteger();
							break;
						case "SettingEyeMode":
							// The stored text is compared with each InterpolationMode name by
							// ordinal, case-sensitive Equals. Because the names differ, at most
							// one branch matches; for example "Bilinear" sets eyeMode to Bilinear,
							// and text matching no listed name leaves eyeMode unchanged.
							text = store.ReadPString();
							if(text.Equals(InterpolationMode.Bicubic.ToString())) {
								eyeMode = InterpolationMode.Bicubic;
							}
							if(text.Equals(InterpolationMode.Bilinear.ToString())) {
								eyeMode = InterpolationMode.Bilinear;
							}
							if(text.Equals(InterpolationMode.High.ToString())) {
								eyeMode = InterpolationMode.High;
							}
							if(text.Equals(InterpolationMode.HighQualityBicubic.ToString())) {
								eyeMode = InterpolationMode.HighQualityBicubic;
							}
							if(text.Equals(InterpolationMode.HighQualityBilinear.ToString())) {
								eyeMode = InterpolationMode.HighQualityBilinear;
							}
							if(text.Equals(InterpolationMode.Low.ToString())) {
								eyeMode = InterpolationMode.NearestNeighbor;
							}
							break;
						case "SettingGradeScanWidth":
							gradeScanWidth = store.ReadInteger();
							break;
						case "SettingGradeMode":
							// The same name matching as for eyeMode, applied to gradeMode:
							// unmatched text keeps the current value.
							text = store.ReadPString();
							if(text.Equals(InterpolationMode.Bicubic.ToString())) {
								gradeMode = InterpolationMode.Bicubic;
							}
							if(text.Equals(InterpolationMode.Bilinear.ToString())) {
								gradeMode = InterpolationMode.Bilinear;
							}
							if(text.Equals(InterpolationMode.High.ToString())) {
								gradeMode = InterpolationMode.High;
							}
							if(text.Equals(InterpolationMode.HighQualityBicubic.ToString())) {
								gradeMode = InterpolationMode.HighQualityBicubic;
							}
							if(text.Equals(InterpolationMode.HighQualityBilinear.ToString())) {
								gradeMode = InterpolationMode.HighQualityBilinear;
							}
							if(text.Equals(InterpolationMode.Low.ToString())) {
								gradeMode = InterpolationMode.NearestNeighbor;
							}
							break;
						case "SettingShowSender":
							showSender = store.ReadBool();
							break;
						case "SettingShowEyeStatus":
							showEyeStatus = store.ReadBool();
							break;
						case "SettingShowGradeStatus":
							showGradeStatus = store.ReadBool();
							break;
						case "SettingShowRetry":
							showRetry = store.ReadBool();
							break;
						case "SettingShowTransmit":
							store.ReadBool();
							break;
						case "SettingAntiAlias":
							antiAlias = store.ReadBool();
							break;
						case "SettingShowToolTips":
							// This entry is read as a short, so the writer must have stored
							// exactly that width; reading it as an integer or a byte would move
							// the stream by the wrong number of bytes.
							showToolTips = store.ReadShort();
							break;
						case "SettingToolTipsDelay":
							toolTipsDelay = store.ReadInteger();
							break;
						case "SettingToolTipsForecolor":
							toolTipsForeColor = store.ReadColor();
							break;
						case "SettingDoubleClickDelay":
							doubleClickDelay = store.ReadInteger();
							break;
						case "SettingHeaderOnTop":
							headerOnTop = store.ReadBool();
							break;
						case "SettingJewelVisible":
							jewelVisible = store.ReadBool();
							break;
						case "SettingMemoryVisible":
							memoryVisible = store.ReadBool();
							break;
						case "SettingCollageVisible":
							collageVisible = store.ReadBool();
							break;
						case "SettingUseTildes":
							useTildes = store.ReadBool();
							break;
						case "SettingZeroSuppress":
							// The byte is cast straight to the enum; a C# cast does no range
							// check, so a byte with no named member is stored as that raw numeric
							// value.
							zeroSuppress = (Constants.ZeroSupress)store.ReadByte();
							break;
						case "SettingGradeJumps":
							gradeJumps = store.ReadBool();
							break;
						case "SettingScreenSaverMode":
							screenSaverMode = store.ReadBool();
							break;
						case "SettingCollageMode":
							collageMode = store.ReadBool();
							break;
						case "SettingGradingMode":
							gradingMode = store.ReadBool();
							break;
						case "SettingTransformCollage":
							transformCollage = store.ReadBool();
							break;
						case "SettingAutoGrade":
							autoGrade = store.ReadBool();
							break;
						case "SettingOverrideSender":
							overrideSender = store.ReadBool();
							break;
						case "SettingInvertImages":
							invertImages = store.ReadBool();
							break;
						case "SettingDefaultEyeImage":
							defaultEyeImage = store.ReadBool();
							break;
						case "SettingDefaultGradeImage":
							defaultGradeImage = store.ReadBool();
							break;
						// Compared by enum name; text that matches none of the ten names leaves
						// _stepmethod unchanged.
						case "SettingStepMethod":
							text = store.ReadPString();
							if(text.Equals(Constants.StepMethod.AltCat1.ToString())) {
								_stepmethod = Constants.StepMethod.AltCat1;
							}
							if(text.Equals(Constants.StepMethod.AltCat2.ToString())) {
								_stepmethod = Constants.StepMethod.AltCat2;
							}
							if(text.Equals(Constants.StepMethod.AltCat3.ToString())) {
								_stepmethod = Constants.StepMethod.AltCat3;
							}
							if(text.Equals(Constants.StepMethod.AltCat4.ToString())) {
								_stepmethod = Constants.StepMethod.AltCat4;
							}
							if(text.Equals(Constants.StepMethod.Denomination.ToString())) {
								_stepmethod = Constants.StepMethod.Denomination;
							}
							if(text.Equals(Constants.StepMethod.Year.ToString())) {
								_stepmethod = Constants.StepMethod.Year;
							}
							if(text.Equals(Constants.StepMethod.UserCat1.ToString())) {
								_stepmethod = Constants.StepMethod.UserCat1;
							}
							if(text.Equals(Constants.StepMethod.UserCat2.ToString())) {
								_stepmethod = Constants.StepMethod.UserCat2;
							}
							if(text.Equals(Constants.StepMethod.UserCat3.ToString())) {
								_stepmethod = Constants.StepMethod.UserCat3;
							}
							if(text.Equals(Constants.StepMethod.UserCat4.ToString())) {
								_stepmethod = Constants.StepMethod.UserCat4;
							}
							break;
						case "SettingThumbMode":
							// Matched against the ThumbMode names in the same way as the step
							// method above, so text that matches none of them leaves thumbMode
							// unchanged.
							text = store.ReadPString();
							if(text.Equals(Constants.ThumbMode.AltCat1.ToString())) {
								thumbMode = Constants.ThumbMode.AltCat1;
							}
							if(text.Equals(Constants.ThumbMode.AltCat2.ToString())) {
								thumbMode = Constants.ThumbMode.AltCat2;
							}
							if(text.Equals(Constants.ThumbMode.AltCat3.ToString())) {
								thumbMode = Constants.ThumbMode.AltCat3;
							}
							if(text.Equals(Constants.ThumbMode.AltCat4.ToString())) {
								thumbMode = Constants.ThumbMode.AltCat4;
							}
							if(text.Equals(Constants.ThumbMode.Denomination.ToString())) {
								thumbMode = Constants.ThumbMode.Denomination;
							}
							if(text.Equals(Constants.ThumbMode.Year.ToString())) {
								thumbMode = Constants.ThumbMode.Year;
							}
							if(text.Equals(Constants.ThumbMode.UserCat1.ToString())) {
								thumbMode = Constants.ThumbMode.UserCat1;
							}
							if(text.Equals(Constants.ThumbMode.UserCat2.ToString())) {
								thumbMode = Constants.ThumbMode.UserCat2;
							}
							if(text.Equals(Constants.ThumbMode.UserCat3.ToString())) {
								thumbMode = Constants.ThumbMode.UserCat3;
							}
							if(text.Equals(Constants.ThumbMode.UserCat4.ToString())) {
								thumbMode = Constants.ThumbMode.UserCat4;
							}
							break;
						case "SettingCurrentProductFilter":
							currentProductFilter = store.ReadInteger();
							break;
						case "SettingSkinButtonColor":
							skinButtonColor = store.ReadColor();
							break;
						case "SettingSkinButtonNextBackColor":
							skinButtonNextBackColor = store.ReadColor();
							break;
						case "SettingCatalogIdentifier":
							catalogIdentifier = store.ReadInteger();
							break;
						case "SettingOpenPlaceRegEx":
							// The string is read into text only to advance the stream; no field is
							// set from it.
							text = store.ReadPString();
							break;
						case "SettingShowBanner":
							showBanner = store.ReadBool();
							break;
						case "SettingTVFont":
							// Fonts come back as whole objects from ReadFont, which consumes
							// however many values the store uses to represent a font.
							TVFont = store.ReadFont();
							break;
						case "SettingPropFont":
							propFont = store.ReadFont();
							break;
						case "SettingReportFont":
							reportFont = store.ReadFont();
							break;
						case "SettingEmailOnGrade":
							emailOnGrade = store.ReadBool();
							break;
						case "SettingEmailOnError":
							emailOnError = store.ReadBool();
							break;
						case "SettingEmailForecolor":
							emailForeColor = store.ReadColor();
							break;
						case "SettingEmailBackcolor":
							emailBackColor = store.ReadColor();
							break;
						case "SettingHeaderMessageForecolor":
							headerMessageForeColor = store.ReadColor();
							break;
						case "SettingHeaderMessageBackcolor":
							headerMessageBackColor = store.ReadColor();
							break;
						case "SettingSynchMode":
							// Same interpolation-name matching as for eyeMode and gradeMode, here
							// setting synchMode; unmatched text leaves it unchanged.
							text = store.ReadPString();
							if(text.Equals(InterpolationMode.Bicubic.ToString())) {
								synchMode = InterpolationMode.Bicubic;
							}
							if(text.Equals(InterpolationMode.Bilinear.ToString())) {
								synchMode = InterpolationMode.Bilinear;
							}
							if(text.Equals(InterpolationMode.High.ToString())) {
								synchMode = InterpolationMode.High;
							}
							if(text.Equals(InterpolationMode.HighQualityBicubic.ToString())) {
								synchMode = InterpolationMode.HighQualityBicubic;
							}
							if(text.Equals(InterpolationMode.HighQualityBilinear.ToString())) {
								synchMode = InterpolationMode.HighQualityBilinear;
							}
							if(text.Equals(InterpolationMode.Low.ToString())) {
								synchMode = InterpolationMode.NearestNeighbor;
							}
							break;
						case "SettingSynchScrollHeight":
							synchScrollHeight = store.ReadInteger();
							break;
						case "SettingSynchLabelHeight":
							synchLabelHeight = store.ReadInteger();
							break;
						case "SettingSynchCellHeight":
							synchCellHeight = store.ReadInteger();
							break;
						case "SettingSynchImageType":
							// The image-type settings here and further down are stored as one byte
							// each and cast to TVImageType without any range check.
							synchImageType = (Constants.TVImageType)store.ReadByte();
							break;
						case "SettingSynchBackColor":
							synchBackColor = store.ReadColor();
							break;
						case "SettingTVImageType":
							// Read into text and not kept, so the stream moves past this entry's
							// string.
							text = store.ReadPString();
							break;
						case "SettingWriteDataAttrs":
							// The list is cleared before refilling so a repeated tag replaces the
							// entries instead of adding to them.
							_attrcopies.Clear();
							// The count is read first, then one byte per entry; for example a
							// count of 3 reads three bytes and adds three AttrCopy values in file
							// order. A count of 0 reads nothing and leaves the list empty.
							for(count = store.ReadInteger(); count != 0; count--) {
								_attrcopies.Add((AttrCopy)store.ReadByte());
							}

							break;
						case "SettingProductBackColor":
							productBackColor = store.ReadColor();
							break;
						case "SettingDataBackColor":
							dataBackColor = store.ReadColor();
							break;
						case "SettingBackImageBackColor":
							backImageBackColor = store.ReadColor();
							break;
						case "SettingFrontImageBackColor":
							frontImageBackColor = store.ReadColor();
							break;
						case "SettingObverseImageBackColor":
							obverseImageBackColor = store.ReadColor();
							break;
						case "SettingReverseImageBackColor":
							reverseImageBackColor = store.ReadColor();
							break;
						case "SettingEdgeImageBackColor":
							edgeImageBackColor = store.ReadColor();
							break;
						case "SettingLetteringImageBackColor":
							letteringImageBackColor = store.ReadColor();
							break;
						case "SettingQualityLabelBackColor":
							qualityLabelBackColor = store.ReadColor();
							break;
						case "SettingCommentsLabelBackColor":
							commentsLabelBackColor = store.ReadColor();
							break;
						case "SettingGradingLabelBackColor":
							gradingLabelBackColor = store.ReadColor();
							break;
						case "SettingRefGradeLabelBackColor":
							refGradeLabelBackColor = store.ReadColor();
							break;
						case "SettingPriceLabelBackColor":
							priceLabelBackColor = store.ReadColor();
							break;
						case "SettingTotalLabelBackColor":
							totalLabelBackColor = store.ReadColor();
							break;
						case "SettingEnableMouseWheel":
							enableMouseWheel = store.ReadBool();
							break;
						case "SettingGradeOnLoad":
							gradeOnLoad = store.ReadBool();
							break;
						case "SettingEyePrecapture":
							eyePrecapture = store.ReadBool();
							break;
						case "SettingFitZoom":
							fitZoom = store.ReadBool();
							break;
						case "SettingCollageBackImageBackColor":
							collageBackImageBackColor = store.ReadColor();
							break;
						case "SettingRowEditValuesLine":
							rowEditValuesLine = store.ReadEString();
							break;
						case "SettingEyeDisableTransform":
							eyeDisableTransform = store.ReadBool();
							break;
						case "SettingFlipCollageHorizontal":
							flipCollageHorizontal = store.ReadBool();
							break;
						case "SettingFlipCollageVertical":
							flipCollageVertical = store.ReadBool();
							break;
						case "SettingRotateCollage":
							rotateCollage = store.ReadBool();
							break;
						case "SettingRotateImageFB":
							bool rotateImageFB = store.ReadBool();
							break;
						case "SettingProtoImageType":
							protoImageType = (Constants.TVImageType)store.ReadByte();
							break;
						case "SettingPostImageType":
							postImageType = (Constants.TVImageType)store.ReadByte();
							break;
						case "SettingCollageImageType":
							collageImageType = (Constants.TVImageType)store.ReadByte();
							break;
						case "SettingScreenSaverTVName":
							screenSaverTVName = store.ReadEString();
							break;
						// From here on, case labels use SettingNames constants instead of
						// literals; C# requires these to be compile-time constants, and a value
						// equal to any other label in this switch would not compile.
						case SettingNames.PaperName:
							// The paper name, width, height and kind are separate tags that each
							// update one member of _printerpagesize, so a file holding only some
							// of them leaves the rest as they were.
							_printerpagesize.Name = store.ReadEString();
							break;
						case SettingNames.PaperWidth:
							_printerpagesize.Width = store.ReadInteger();
							break;
						case SettingNames.PaperHeight:
							_printerpagesize.Height = store.ReadInteger();
							break;
						case SettingNames.PaperKind:
							// The integer is cast to PaperKind without validation, so any stored
							// number is kept as is.
							_printerpagesize.Kind = (PaperKind)store.ReadInteger();
							break;
						case SettingNames.PrintLeftMargin:
							// Margins and gaps are read as doubles, a different width from the
							// integer paper sizes above; each reader must match how its value was
							// written.
							_printer_leftmargin = store.ReadDouble();
							break;
						case SettingNames.PrintTopMargin:
							_printer_topmargin = store.ReadDouble();
							break;
						case SettingNames.PrintRightMargin:
							_printer_rightmargin = store.ReadDouble();
							break;
						case SettingNames.PrintBottomMargin:
							_printer_bottommargin = store.ReadDouble();
							break;
						case SettingNames.PrintHorizontalGap:
							printHorizontalGap = store.ReadDouble();
							break;
						case SettingNames.PrintVerticalGap:
							printVerticalGap = store.ReadDouble();
							break;
						case SettingNames.PrintOption1:
							printOption1 = store.ReadBool();
							break;
						case SettingNames.PrintOption2:
							printOption2 = store.ReadBool();
							break;
						case SettingNames.PrintOption3:
							printOption3 = store.ReadBool();
							break;
						case SettingNames.PrintOption4:
							printOption4 = store.ReadBool();
							break;
						case SettingNames.PrimaryCommand:
							// The command settings are stored as integers and cast to EzCommand
							// with no range check, just like the grade sort that follows.
							primaryCommand = (Constants.EzCommand)store.ReadInteger();
							break;
						case SettingNames.SecondaryCommand:
							secondaryCommand = (Constants.EzCommand)store.ReadInteger();
							break;
						case SettingNames.TertiaryCommand:
							tertiaryCommand = (Constants.EzCommand)store.ReadInteger();
							break;
						case SettingNames.GradeSort:
							_gradesortType = (Constants.GradeSort)store.ReadInteger();
							break;
						case SettingNames.GradeOption1:
							gradeOption1 = store.ReadBool();
							break;
						case SettingNames.GradeOption2:
							gradeOption2 = store.ReadBool();
							break;
						case SettingNames.CustomText1:
							customText1 = store.ReadEString();
							break;
						case SettingNames.CustomText2:
							customText2 = store.ReadEString();
							break;
						case SettingNames.CustomText3:
							customText3 = store.ReadEString();
							break;
						case SettingNames.CustomText4:
							customText4 = store.ReadEString();
							break;
						case SettingNames.CustomText5:
							customText5 = store.ReadEString();
							break;
						case SettingNames.CustomText6:
							customText6 = store.ReadEString();
							break;
						case SettingNames.CustomText7:
							customText7 = store.ReadEString();
							break;
						case SettingNames.Mappings:
							// The pair count is read first, then for each index a key string and
							// then a value string, written into the two arrays from position 0.
							// For example a count of 2 fills positions 0 and 1 of both arrays.
							// Unlike the lists in this method, the arrays are not cleared, so
							// positions at or beyond the count keep their earlier contents.
							count = store.ReadInteger();
							for(index = 0; index < count; index++) {
								mappingKeys[index] = store.ReadEString();
								mappingValues[index] = store.ReadEString();
							}

							break;
						case SettingNames.FloatingWindows:
							// The count is read before the list is cleared; the list is then
							// rebuilt from one byte per window, each cast to FloatWindows. A count
							// of 0 leaves the list empty.
							count = store.ReadInteger();
							_floatwindows.Clear();
							for(index = 0; index < count; index++) {
								_floatwindows.Add((Constants.FloatWindows)store.ReadByte());
							}

							break;
						// An unknown tag fails the whole load, because its data length is unknown
						// and the following bytes can no longer be read as tags. The tag text is
						// appended to the message so _errorMessage shows which entry was unrecognized.
						default:
							throw new System.Exception(SettingNames.GetString(4426) + tag);
					}
				}
			} catch(System.Exception ex) {
				// Both open and read failures end up here; the method never rethrows, so callers
				// have only the returned bool and _errorMessage to go on.
				_errorMessage = ex.Message;
				result = false;
			}

			// Reached after both a finished loop and a caught exception, so an opened store is
			// closed on either outcome before the result is returned.
			store.Close();
			// True here means the end marker was reached; false means an exception was caught, and
			// any settings read before it keep their new values.
			return result;
		}
	}
}
