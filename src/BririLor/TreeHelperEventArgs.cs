/*
 * Carries the state of one tree event as a set of plain get/set properties over private fields,
 * built from the defaults in its constructor. Every property has a public setter and the class is
 * a reference type, so a handler given an instance can change values such as Action, Delete or
 * RepeatAll, and code holding the same instance can read them after the handler returns.
 */
using System;

namespace BririLor {
    public class TreeHelperEventArgs : EventArgs {
        /// <summary>
        /// Gives each event a known starting state: strings empty, counters and Size zero, flags
        /// false, Action None and EventType Progression.
        /// </summary>
        public TreeHelperEventArgs() {
            _Action = ResponseAction.None;
            _EventType = TreeHelperEventType.Progression;
            _FileName = string.Empty;
            _FolderName = string.Empty;
            _ProcessedBytes = 0;
            _ProcessedFileBytes = 0;
            _ProcessedFiles = 0;
            _ProcessedFolders = 0;
            // Delete is the one flag that starts true, so it stays true unless a handler or caller
            // clears it.
            _Delete = true;
            _SourcePath = string.Empty;
            _TargetPath = string.Empty;
            _RepeatAll = false;
            _Size = 0;
            _Scanning = false;
        }

        private bool _Delete;
        public bool Delete {
            get { return _Delete; }
            set { _Delete = value; }
        }

        /// <summary>
        /// Name is not set by the constructor, so it starts null, unlike the other strings, which
        /// start empty.
        /// </summary>
        private string _Name;
        public string Name {
            get { return _Name; }
            set { _Name = value; }
        }

        private long _Size;
        public long Size {
            get { return _Size; }
            set { _Size = value; }
        }

        private bool _RepeatAll;
        public bool RepeatAll {
            get { return _RepeatAll; }
            set { _RepeatAll = value; }
        }

        private ResponseAction _Action;
        public ResponseAction Action {
            get { return _Action; }
            set { _Action = value; }
        }

        private TreeHelperEventType _EventType;
        public TreeHelperEventType EventType {
            get { return _EventType; }
            set { _EventType = value; }
        }

        /// <summary>
        /// The byte totals are long rather than int, so sizes above about 2 GB do not overflow.
        /// </summary>
        private long _ProcessedBytes;
        public long ProcessedBytes {
            get { return _ProcessedBytes; }
            set { _ProcessedBytes = value; }
        }

        private long _ProcessedFileBytes;
        public long ProcessedFileBytes {
            get { return _ProcessedFileBytes; }
            set { _ProcessedFileBytes = value; }
        }

        /// <summary>
        /// The file and folder counts are int, while the byte totals beside them are long.
        /// </summary>
        private int _ProcessedFiles;
        public int ProcessedFiles {
            get { return _ProcessedFiles; }
            set { _ProcessedFiles = value; }
        }

        private int _ProcessedFolders;
        public int ProcessedFolders {
            get { return _ProcessedFolders; }
            set { _ProcessedFolders = value; }
        }

        private string _FileName;
        public string FileName {
            get { return _FileName; }
            set { _FileName = value; }
        }

        private string _FolderName;
        public string FolderName {
            get { return _FolderName; }
            set { _FolderName = value; }
        }

        private string _SourcePath;
        public string SourcePath {
            get { return _SourcePath; }
            set { _SourcePath = value; }
        }

        private string _TargetPath;
        public string TargetPath {
            get { return _TargetPath; }
            set { _TargetPath = value; }
        }

        /// <summary>
        /// Scanning is a plain flag that starts false and changes only when someone sets it.
        /// </summary>
        private bool _Scanning;
        public bool Scanning {
            get { return _Scanning; }
            set { _Scanning = value; }
        }
    }
}
