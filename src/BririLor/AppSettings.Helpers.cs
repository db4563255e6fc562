/*
 * Adds helpers to the AppSettings partial class: date parsing, modal message dialogs, image path
 * building and image file lookup. ConvertDateTime also records its outcome in the shared
 * _errorMessage field. It clears the field on entry and sets it only when no parse succeeds. Each
 * dialog helper builds an EzMessage, shows it modally over the owner form, then closes and
 * disposes it. The path helpers combine the directory fields _dirApp, _dirHighResImages,
 * _dirCurrent and _dirDataForced with folder names from Strings.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

#region AppSettings class

namespace BririLor
    {
    // hold all the AppSettings settings.
    public partial class AppSettings
        {
        // Validate Date Strings
        public bool ConvertDateTime(string dateString, out DateTime value)
            {
            // Cleared first so that a successful call never leaves a stale message from an earlier
            // failed call.
            this._errorMessage = string.Empty;
            // An empty string counts as valid input and gives Common.NoDate(). A null string
            // throws here, because Length is read before anything else.
            if (dateString.Length == 0)
                {
                value = Common.NoDate();
                return true;
                }
            DateTime ms;
            // The DateInput format is tried first, then DatePattern, then a general culture-based
            // parse, and the first success wins. A null provider means the current culture is
            // used.
            if (DateTime.TryParseExact(dateString, this.DateInput, null, DateTimeStyles.None, out ms))
                {
                // Rebuilding from year, month and day drops any time part, so a parsed value of
                // 14:30 comes back as midnight of that day.
                value = new DateTime(ms.Year, ms.Month, ms.Day);
                return true;
                }

            if (DateTime.TryParseExact(dateString, this.DatePattern, null, DateTimeStyles.None, out ms))
                {
                value = new DateTime(ms.Year, ms.Month, ms.Day);
                return true;
                }

            if (DateTime.TryParse(dateString, out ms))
                {
                value = new DateTime(ms.Year, ms.Month, ms.Day); 
                return true;
                }

            // The out value must be assigned even on failure, so callers should check the returned
            // false rather than the date.
            value = Common.NoDate();
            this._errorMessage = Strings.rstrBadData;
            return false;
            }

        public void ShowInputError(string errorMessage, Form owner)
            {
            this.ShowError(Strings.rstrInputerr, errorMessage, owner);
            }

        public void ShowError(string caption, string errorMessage, Form owner)
            {
            EzMessage ezM = new EzMessage(this._smartmouse, caption, errorMessage, true);
            // A form shown with ShowDialog is not disposed when it closes, so it is closed and
            // disposed explicitly once the call returns.
            ezM.ShowDialog(owner);

            ezM.Close();
            ezM.Dispose();
            ezM = null;
            }

        public void ShowInfo(string caption, string infoMessage, Form owner)
            {
            EzMessage ezM = new EzMessage(this._smartmouse, caption, infoMessage);
            ezM.ShowDialog(owner);

            ezM.Close();
            ezM.Dispose();
            ezM = null;
            }

        public bool ShowConfirm(string caption, string confirmMessage, bool defYes, Form owner)
            {
            EzMessage ezM =
                new EzMessage(this._smartmouse, caption, confirmMessage,
                    EzMessage.ButtonType.YesNo, EzMessage.MessageType.Confirmation, defYes);

            // Only DialogResult.OK gives true. For this Yes/No dialog, true comes back only if the
            // chosen button yields OK, and closing the dialog any other way gives false.
            bool bRes = ezM.ShowDialog(owner) == DialogResult.OK;

            ezM.Close();
            ezM.Dispose();
            ezM = null;

            return bRes;
            }

        public bool ShowOkCancel(string caption, string confirmMessage, bool defYes, Form owner)
            {
            EzMessage ezM =
                new EzMessage(this._smartmouse, caption, confirmMessage,
                    EzMessage.ButtonType.OkCancel, EzMessage.MessageType.Confirmation, defYes);

            bool bRes = ezM.ShowDialog(owner) == DialogResult.OK;

            ezM.Close();
            ezM.Dispose();
            ezM = null;

            return bRes;
            }

        /// <summary>
        /// Changes the caller's builder in place. Alternate appends the separator and diStarter,
        /// SPI appends diDebugFolder, and any other location leaves the path unchanged.
        /// </summary>
        public void AdjustSubFolder(StringBuilder path, ImageLoc loc)
            {
            if (loc == ImageLoc.Alternate)
                {
                path.Append(Path.DirectorySeparatorChar); path.Append(Strings.diStarter);
                }   
            if (loc == ImageLoc.SPI)
                {
                path.Append(Path.DirectorySeparatorChar); path.Append(Strings.diDebugFolder); 
                }
            }

        /// <summary>
        /// Uses the same location choice as AdjustSubFolder but returns a new string. For example,
        /// path "imgs", file "a.png" and Alternate give Path.Combine("imgs", diStarter), a
        /// separator, then "a.png".
        /// </summary>
        public string SetImageFileName(string path, string file, ImageLoc loc)
            {
            if (loc == ImageLoc.SPI)
                {
                return Path.Combine(path, Strings.diDebugFolder) + Path.DirectorySeparatorChar + file;
                }
            if (loc == ImageLoc.Alternate)
                {
                return Path.Combine(path, Strings.diStarter) + Path.DirectorySeparatorChar + file;
                }
            return path + Path.DirectorySeparatorChar + file;
            }


        public string SuppliedImagePath()
            {
            // The high-resolution folder wins when set, then the current folder, and otherwise an
            // empty string is returned.
            if (this._dirHighResImages.Length > 0)
                {
                return this._dirHighResImages;
                }
            if (this._dirCurrent.Length > 0)
                {
                return this._dirCurrent;
                }
            return string.Empty;
            }


        public string GetAppSubfolder(string list)
            {
            // The list holds comma-separated folder names. Only the first is joined with
            // Path.Combine; the rest are appended after a separator. For example, "a,b" gives
            // _dirApp, a separator, a, a separator, b. Spaces next to the commas are not trimmed.
            string[] s = list.Split(',');
            StringBuilder sb = new StringBuilder();
            sb.Append(Path.Combine(this._dirApp, s[0]));
            for (int i = 1; i < s.Length; i++)
                {
                sb.Append(Path.DirectorySeparatorChar); sb.Append(s[i]);
                }
            return sb.ToString();
            }

        public static string ImageFileExtensions()
            {
            // Lists the same ten extensions that IsValidImageType accepts, in lower case with a
            // leading dot.
            return ".bmp,.emf,.exif,.gif,.ico,.jpeg,.jpg,.png,.tiff,.wmf";
            }

        public static string ImageFileFilter()
            {
            // Uses the file dialog filter syntax of description|pattern pairs: an image entry,
            // then an all-files entry.
            return "Image Files(*.BMP;*.EMF;*.EXIF;*.GIF;*.ICO;*.JPEG;*.JPG;*.PNG;*.TIFF;*.WMF;)|*.BMP;*.EMF;*.EXIF;*.GIF;*.ICO;*.JPEG;*.JPG;*.PNG;*.TIFF;*.WMF;|All files (*.*)|*.*";
            }


        public static bool IsValidImageType(string ext)
            {
            // Matching is exact and case-sensitive, so ".PNG" or "png" returns false.
            switch (ext)
                {
                case ".bmp":
                case ".emf":
                case ".exif":
                case ".gif":
                case ".ico":
                case ".jpeg":
                case ".jpg":
                case ".png":
                case ".tiff":
                case ".wmf":
                    return true;
                default:
                    break;
                }
            return false;
            }

        public string CheckAllFileTypes(string path)
            {
            // Each extension is appended in turn and the first file that exists is returned. If
            // both x.jpg and x.png exist, x.jpg is chosen because it is checked first.
            string testName = path + ".bmp";
            if (File.Exists(testName)) return testName;

            testName = path + ".emf";
            if (File.Exists(testName)) return testName;

            testName = path + ".exif";
            if (File.Exists(testName)) return testName;

            testName = path + ".gif";
            if (File.Exists(testName)) return testName;

            testName = path + ".ico";
            if (File.Exists(testName)) return testName;

            testName = path + ".jpeg";
            if (File.Exists(testName)) return testName;

            testName = path + ".jpg";
            if (File.Exists(testName)) return testName;

            testName = path + ".png";
            if (File.Exists(testName)) return testName;

            return string.Empty;
            }

        public bool SaveSettings()
            {
            // Saves to a fixed file name, diStarter, inside _dirDataForced through the overload
            // that takes a path.
            return this.SaveSettings(Path.Combine(this._dirDataForced, Strings.diStarter));
            }

        } // end of class AppSettings
    } // end of namespace
#endregion
