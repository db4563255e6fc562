namespace EzStamp
{
    /// <summary>
    /// The enumerations shared by the setup classes. Each holds the members the files name.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// One value per installation component; GetUpdateType maps a blob name to it, and
        /// EzStamp.upd and Patch.dat store it as an integer.
        /// </summary>
        public enum UpdateType
        {
            AppFiles, Application, Chroma, Dealers,
            Extra01, Extra02, Extra03, Extra04, Extra05, Extra06, Extra07, Extra08, Extra09, Extra10,
            Extra11, Extra12, Extra13, Extra14, Extra15, Extra16, Extra17, Extra18, Extra19, Extra20,
            Extra21, Extra22, Extra23, Extra24, Extra25, Extra26, Extra27, Extra28, Extra29, Extra30,
            Flags, Glyphs, H2O, HelpFiles, MasterData, NewImg, Profiles, SQL, WorkData, Xceed
        }

        public enum DateFilter { None, Accessed, Created }
        public enum FindMethod { Any, Files, Folders }
        public enum BasDataType { String }
        public enum EzCommand { EzInventory, QStats1Report, RPT_ScottInfo }
        public enum GradeSort { Inventoried }
        public enum ImageViewSet { Images14 }
        public enum ImageViewType { Single }
        public enum ListSortMode { Alpha }
        public enum StepMethod { Scott }
        public enum TVImageType { Image1 }
        public enum ZeroSupress { ReportLevel }
        public enum BackupType { }
        public enum FieldClass { }
        public enum FieldRender { }
        public enum FieldType { }
        public enum FloatWindows { }
        public enum FTCType { }
        public enum GTGradeType { }
        public enum MFI { }
        public enum PriceSource { }
        public enum ReportType { }
        public enum RMEInvMode { }
        public enum TableSource { }
        public enum TextAlign { }
        public enum UserDataType { }
    }
}
