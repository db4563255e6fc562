/*
 * Copies one AppSettings object's state field by field into another existing instance, and resets
 * either the grid font or the main font to one fixed face at 8.25 points. Copy follows a single
 * straight path. It assigns the plain fields directly, then writes the paper format and the
 * designed structure into nested objects the target already holds, and finally rebuilds the
 * attribute list, the two four-slot layout collections and the file list. Nothing is returned and
 * nothing is checked first. A missing nested object or a short layout collection on the target
 * throws partway through, after the earlier fields have already been overwritten. ResetFonts
 * changes only one font and its matching default flag per call.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Principal;
using System.Data.SqlTypes;
using System.Windows.Forms.VisualStyles;
using SPCtrls;
using Xceed;
using Xceed.Zip;
using Xceed.FileSystem;
using System.Runtime.InteropServices.ComTypes;
using Xceed.Compression;
using Xceed.Ftp;

namespace BririLor
{
    public partial class AppSettings
    {
        /// <summary>
        /// Copies every setting of this object into target, which must not be null. Lists, arrays,
        /// the paper format and the layout structure are filled in place on target's own objects,
        /// so those must already exist on target. Passing this object as target empties _attrcopies
        /// and lFilesList, because each is cleared before it is read.
        /// </summary>
        public void Copy(AppSettings target)
        {
            // Each line hands over one value as it stands; strings and numbers end up equal on
            // both objects, and these lines create no new objects. Copy picks up a field only
            // through an explicit line like these, since nothing here loops over the members, so a
            // field added to AppSettings without a matching assignment keeps the target's old
            // value.
            target.sPath = sPath;
            target.sUserAppDataPath = sUserAppDataPath;
            target.sAppAuthPath = sAppAuthPath;
            target.sAppLanguage = sAppLanguage;
            target.sAppStoragePath = sAppStoragePath;
            target.sAppTradePath = sAppTradePath;
            target.sAppUsersPath = sAppUsersPath;
            target.sAppTemplatesPath = sAppTemplatesPath;
            target.sAppSettingsKeyPath = sAppSettingsKeyPath;
            target.sXmlPath = sXmlPath;
            target.sXmlFile = sXmlFile;
            target.sXmlSettingsFile = sXmlSettingsFile;
            target.sAppStorageTempPath = sAppStorageTempPath;
            target.sAppOrderTaskPath = sAppOrderTaskPath;
            target.sAppBackupPath = sAppBackupPath;
            target.sBrowserPath = sBrowserPath;
            target.sAuthFile = sAuthFile;
            target.sPubKeyFile = sPubKeyFile;
            target.sPrivKeyFile = sPrivKeyFile;
            target.sStorageFile = sStorageFile;
            target.sDisplayFile = sDisplayFile;
            target.sEncoderFile = sEncoderFile;
            target.sLogsPath = sLogsPath;
            target.sLogFile = sLogFile;
            target.sImagesPath = sImagesPath;
            target.sClosePagePath = sClosePagePath;
            // Levels, feature values and timeouts are copied without any range check, so whatever
            // the source holds, including zero or a negative number, arrives on the target
            // unchanged.
            target.iDebugLevel = iDebugLevel;
            target.iMacroLevel = iMacroLevel;
            target.iLockScreenTimeout = iLockScreenTimeout;
            target.g_AutoFeatures = g_AutoFeatures;
            target.iVersionOfWaves = iVersionOfWaves;
            target.p_LicenseFeatures = p_LicenseFeatures;
            target.iExecutionTimeout = iExecutionTimeout;
            target.iAutoLogOff = iAutoLogOff;
            target.dlgService = dlgService;
            target.dlgX = dlgX;
            target.dlgY = dlgY;
            target.dlgW = dlgW;
            target.dlgH = dlgH;
            target.sLastUserName = sLastUserName;
            target.iBackwardTimeout = iBackwardTimeout;
            target.bAutoBackwardTimeout = bAutoBackwardTimeout;
            // Window mode, position, size and the maximized and force flags are copied as stored;
            // nothing here clamps them to the current screen.
            target.mdi_window = mdi_window;
            target.fullscreen = fullscreen;
            target.wnd_x = wnd_x;
            target.wnd_y = wnd_y;
            target.wnd_h = wnd_h;
            target.wnd_w = wnd_w;
            target.wnd_max = wnd_max;
            target.wnd_force = wnd_force;
            target.sLanguageDisplayName = sLanguageDisplayName;
            target.sMetaInitialAssets = sMetaInitialAssets;
            target.sMetaInitialTelesales = sMetaInitialTelesales;
            target.sCloseMessage = sCloseMessage;
            target.b_AllowCloseAll = b_AllowCloseAll;
            target.i_IdleMinutes = i_IdleMinutes;
            target.b_BackupBlocked = b_BackupBlocked;
            target.b_ClientSorting = b_ClientSorting;
            target.b_DefaultOBAW = b_DefaultOBAW;
            target.b_Lock4TimeoutBwd = b_Lock4TimeoutBwd;
            target.b_forwardTimeoutLock = b_forwardTimeoutLock;
            target.b_Lock4TimeoutLngClick = b_Lock4TimeoutLngClick;
            target.b_Lock4LngClickOrderForm = b_Lock4LngClickOrderForm;
            target.b_MultiRecLocking = b_MultiRecLocking;
            target.b_OpenPrevRecord = b_OpenPrevRecord;
            target.b_SetBackTitle = b_SetBackTitle;
            target.b_ShowCoordinBars = b_ShowCoordinBars;
            target.b_ShowLeftForm = b_ShowLeftForm;
            target.b_WeekendDelays = b_WeekendDelays;
            target.b_XfabricaTimeOut = b_XfabricaTimeOut;
            target.b_CustomVersion = b_CustomVersion;
            target.sCustomVersionText = sCustomVersionText;
            target.sCustomVersionXML = sCustomVersionXML;
            target.b_BlockWeekend = b_BlockWeekend;
            target.b_BlockTime = b_BlockTime;

            target.b_IB_ForbidThieveries = b_IB_ForbidThieveries;
            target.b_IB_ForbidAllInvestors = b_IB_ForbidAllInvestors;
            target.b_IB_ForbidAccessClients = b_IB_ForbidAccessClients;
            target.b_IB_ForbidTransferCrm = b_IB_ForbidTransferCrm;
            target.b_IB_ForbidTL_ClientsInvesting = b_IB_ForbidTL_ClientsInvesting;
            target.b_IB_ForbidOpenMemberHierarchy = b_IB_ForbidOpenMemberHierarchy;
            target.b_IB_ShowClientedChatOption = b_IB_ShowClientedChatOption;

            target.b_ForbidViberAndWhatsApp = b_ForbidViberAndWhatsApp;
            target.b_ShowTopMenu = b_ShowTopMenu;
            target.mLeftArea_Size = mLeftArea_Size;
            target.mLeftArea_Height = mLeftArea_Height;
            target.b_ExportTelesalesOnly = b_ExportTelesalesOnly;
            target.b_DailyBonusesLock = b_DailyBonusesLock;
            target.b_ShowFrBtnOverLargeGrid = b_ShowFrBtnOverLargeGrid;
            target.mColorForbiddenIdle = mColorForbiddenIdle;
            target.mColorForbiddenNoIdle = mColorForbiddenNoIdle;
            target.b_OutlookClient = b_OutlookClient;
            target.b_cGrd_Header_ContextMenuShow = b_cGrd_Header_ContextMenuShow;

            // The fonts are passed over without building new Font objects, unlike ResetFonts. Each
            // font travels with its default flag, so the target keeps the same font and flag
            // pairing as the source.
            target.GridFont = GridFont;
            target.b_GridFontDefault = b_GridFontDefault;
            target.MainFont = MainFont;
            target.b_MainFontDefault = b_MainFontDefault;

            target.b_cGrd_Header_ContextMenu_Detail_1 = b_cGrd_Header_ContextMenu_Detail_1;
            target.b_cGrd_Header_ContextMenu_Detail_S = b_cGrd_Header_ContextMenu_Detail_S;
            target.b_MergeFld_Chat_DisplayReplies = b_MergeFld_Chat_DisplayReplies;
            target.b_MergeFld_Exlude_Tl_Message = b_MergeFld_Exlude_Tl_Message;
            target.b_MergeFld_Exlude_Tl_Email = b_MergeFld_Exlude_Tl_Email;
            // Structures.Copy takes the source structure first and the destination second. It
            // writes into target.DesignedStructure, which therefore has to exist already; this
            // call does not assign the target's field a new instance.
            Structures.Copy(DesignedStructure, target.DesignedStructure);
            target.b_MergeFld_Exlude_Tl_Viber_WhatsApp = b_MergeFld_Exlude_Tl_Viber_WhatsApp;
            target.b_MergeFld_Exlude_Tl_Sec_Phone = b_MergeFld_Exlude_Tl_Sec_Phone;
            target.b_MergeFld_Exlude_Masks = b_MergeFld_Exlude_Masks;

            // The second mail account settings, including host, credentials, ports and the IMAP
            // server, are copied verbatim. No connection is opened or tested here.
            target.smtp_Host2 = smtp_Host2;
            target.smtp_UserName2 = smtp_UserName2;
            target.smtp_From2 = smtp_From2;
            target.smtp_Password2 = smtp_Password2;
            target.smtp_Port2 = smtp_Port2;
            target.smtp_Auth2 = smtp_Auth2;
            target.smtp_ServerImap2 = smtp_ServerImap2;
            target.smtp_PortImap2 = smtp_PortImap2;

            target.smtp_bFileAttach = smtp_bFileAttach;
            target.smtp_sFileAttach = smtp_sFileAttach;
            target.b_ShowAccredit = b_ShowAccredit;
            target.b_UseProxyURL = b_UseProxyURL;
            target.b_ExportAccredit = b_ExportAccredit;
            target.b_ExportDialogUnique = b_ExportDialogUnique;
            target.b_isNotMT5ServerAllowed = b_isNotMT5ServerAllowed;
            target.b_LCAB_Enabled = b_LCAB_Enabled;
            target.b_LCAB_AutoLogIn = b_LCAB_AutoLogIn;

            target.b_LCAB_XPanelHidden = b_LCAB_XPanelHidden;
            target.b_LCAB_CountryDisable = b_LCAB_CountryDisable;
            target.b_LCAB_CountryDialogDisable = b_LCAB_CountryDialogDisable;
            target.b_LCAB_CountryHide = b_LCAB_CountryHide;
            target.b_LCAB_CountryDialogHide = b_LCAB_CountryDialogHide;

            target.b_ManagerMessages_WithAttachments = b_ManagerMessages_WithAttachments;
            target.b_ShowTemplatesNotifications = b_ShowTemplatesNotifications;
            target.i_GridRowCollorMode = i_GridRowCollorMode;
            target.b_ResizableFeavor3 = b_ResizableFeavor3;
            target.b_NoOrderDisable = b_NoOrderDisable;
            target.b_ShowBoSMenu = b_ShowBoSMenu;

            target.b_AJAX_Enabled = b_AJAX_Enabled;
            target.b_AJAX_ShowOnConnections = b_AJAX_ShowOnConnections;
            target.b_AJAX_CustomAutorefresh = b_AJAX_CustomAutorefresh;
            target.b_NPArt_ShowContentOnMouseOver = b_NPArt_ShowContentOnMouseOver;

            target.b_Storage_ReadOnly_Mode = b_Storage_ReadOnly_Mode;
            target.b_Storage_NoCreateRecord_Mode = b_Storage_NoCreateRecord_Mode;
            target.b_Storage_NoSearch_Mode = b_Storage_NoSearch_Mode;
            target.b_Storage_NoEdit_Mode = b_Storage_NoEdit_Mode;
            target.b_Storage_NoDelete_Mode = b_Storage_NoDelete_Mode;
            target.b_Storage_NoEditOrDelete_Mode = b_Storage_NoEditOrDelete_Mode;

            target.b_Mt5_RestoreStructureOnDelete = b_Mt5_RestoreStructureOnDelete;
            target.b_Mt5_DisableAdding = b_Mt5_DisableAdding;
            target.b_Mt5_DisableDeleting = b_Mt5_DisableDeleting;
            target.b_Mt5_BlockPasswordsChange = b_Mt5_BlockPasswordsChange;
            target.b_Mt5_BlockPasswordsChangeOnDelete = b_Mt5_BlockPasswordsChangeOnDelete;
            target.b_Mt5_BlockPasswordsChangeOnSave = b_Mt5_BlockPasswordsChangeOnSave;
            target.b_Mt5_BlockEMailChange = b_Mt5_BlockEMailChange;
            target.b_Mt5_BoSWriteOffWithdrawAccessEnable = b_Mt5_BoSWriteOffWithdrawAccessEnable;
            target.b_Mt5_WithdrawalStorageDefault = b_Mt5_WithdrawalStorageDefault;

            target.file_Mt5_infoLetter = file_Mt5_infoLetter;
            target.file_Mt4_infoLetter = file_Mt4_infoLetter;
            target.file_Mt5_TempFileStorage = file_Mt5_TempFileStorage;
            target.file_Mt4_TempFileStorage = file_Mt4_TempFileStorage;

            target.iMTApiVersion = iMTApiVersion;
            target.sStorage = sStorage;
            target.sDisplayName = sDisplayName;

            target.phoneDigit = phoneDigit;
            target.i_PhoneBlockRule = i_PhoneBlockRule;
            target.b_PhoneBlockRule_ChangeAllowed = b_PhoneBlockRule_ChangeAllowed;
            target.b_PhoneBlockRule_LockingPhoneByNumber = b_PhoneBlockRule_LockingPhoneByNumber;
            target.b_PhoneBlockRule_LockingPhoneByCountry = b_PhoneBlockRule_LockingPhoneByCountry;
            target.b_PhoneBlockRule_AllowAccordPhoneCodes = b_PhoneBlockRule_AllowAccordPhoneCodes;

            // PrintPaperSize itself is not replaced. Its four members are set on the instance the
            // target already holds, so target.PrintPaperSize must not be null and keeps its
            // identity afterwards.
            target.PrintPaperSize.Height = PrintPaperSize.Height;
            target.PrintPaperSize.Kind = PrintPaperSize.Kind;
            target.PrintPaperSize.Name = PrintPaperSize.Name;
            target.PrintPaperSize.Width = PrintPaperSize.Width;

            target.i_PhoneBlockRule2 = i_PhoneBlockRule2;
            target.b_PhoneBlockRule_LockingPhoneByNumber2 = b_PhoneBlockRule_LockingPhoneByNumber2;
            target.b_PhoneBlockRule_LockingPhoneByCountry2 = b_PhoneBlockRule_LockingPhoneByCountry2;

            target.i_PhoneBlockRule3 = i_PhoneBlockRule3;
            target.b_PhoneBlockRule_LockingPhoneByNumber3 = b_PhoneBlockRule_LockingPhoneByNumber3;
            target.b_PhoneBlockRule_LockingPhoneByCountry3 = b_PhoneBlockRule_LockingPhoneByCountry3;

            target.b_TelesalesBlockRule_CommentsMastured = b_TelesalesBlockRule_CommentsMastured;
            target.sTelesalesBlockRule_CommentsMastured = sTelesalesBlockRule_CommentsMastured;

            target.b_UpdateOrderTimer = b_UpdateOrderTimer;
            target.b_CloseAfter = b_CloseAfter;

            target.b_Exceeding_ShowOnWorkPanel = b_Exceeding_ShowOnWorkPanel;
            target.i_Exceeding_GraceDays = i_Exceeding_GraceDays;
            target.i_Exceeding_LockFormDays = i_Exceeding_LockFormDays;
            target.sExceeding_LockWindowMessage = sExceeding_LockWindowMessage;

            target.b_Exceeding_Lock_ToAll = b_Exceeding_Lock_ToAll;
            target.b_Exceeding_Lock_ToTeleSales = b_Exceeding_Lock_ToTeleSales;
            target.b_Exceeding_Lock_ToTeams = b_Exceeding_Lock_ToTeams;
            target.b_Exceeding_Lock_ToGlobals = b_Exceeding_Lock_ToGlobals;
            target.b_Exceeding_Lock_ToLocals = b_Exceeding_Lock_ToLocals;
            target.b_Exceeding_Lock_ToIBroker = b_Exceeding_Lock_ToIBroker;

            target.i_Exceeding_ClientAdding = i_Exceeding_ClientAdding;
            target.i_Exceeding_ClientAdding_Days = i_Exceeding_ClientAdding_Days;

            // Clearing first makes the result a replacement rather than a merge. For example, if
            // the source holds 3 attribute copies and the target holds 5, the target ends with
            // exactly those 3, in the source's order. The AttrCopy items are added as they are,
            // without being duplicated.
            target._attrcopies.Clear();
            foreach (AttrCopy attr in _attrcopies)
            {
                target._attrcopies.Add(attr);
            }

            // Only positions 0 to 3 are copied. Both objects' aLayoutValues and aLayoutFlags
            // therefore need at least four slots, or an index exception is thrown after everything
            // above has already been written. Any slots past position 3 on the target keep their
            // old values.
            for (int i = 0; i < 4; i++)
            {
                target.aLayoutValues[i] = aLayoutValues[i];
                target.aLayoutFlags[i] = aLayoutFlags[i];
            }

            // This is the same clear-then-append replacement as for the attributes. With 2 entries
            // in the source and 7 in the target, the target ends with exactly the 2, in the same
            // order; Count is read again on each pass.
            target.lFilesList.Clear();
            for (int i = 0; i < lFilesList.Count; i++)
            {
                target.lFilesList.Add(lFilesList[i]);
            }
        }

        /// <summary>
        /// When grid is true the grid font is reset, otherwise the main font is; the other font and
        /// its flag stay as they are. Each call creates a new Font object and assigns it.
        /// </summary>
        public void ResetFonts(bool grid)
        {
            if (grid)
            {
                // The Font constructor gets its family name from the call with argument 4473, a
                // size of 8.25 in the constructor's default unit of points, and Regular style.
                // Setting b_GridFontDefault to true afterwards keeps the flag consistent with the
                // font, and Copy carries both on to other settings objects.
                GridFont = new System.Drawing.Font(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(4473), 8.25f, System.Drawing.FontStyle.Regular);
                b_GridFontDefault = true;
            }
            else
            {
                // The main font is built with the same family call, size and style as the grid
                // branch. Resetting both therefore leaves GridFont and MainFont describing the
                // same face, and b_MainFontDefault marks the main one as reset.
                MainFont = new System.Drawing.Font(A.cb17eaf0f6a81d938470bf6a295a23752.c4400af36d850514a406aaca883c94836(4473), 8.25f, System.Drawing.FontStyle.Regular);
                b_MainFontDefault = true;
            }
        }
    }
}
