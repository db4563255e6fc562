/*
 * Carries the state of one tree event: which kind of event it is, running file, folder and byte
 * counters, the current file and folder names, source and target paths, and flags and a response
 * action. Every field is exposed through a public getter and setter, so the same instance can be
 * read, written and passed along.
 */
using System;

namespace EzStamp
{
	public class TreeHelperEventArgs : EventArgs
	{
		// Member variables.
		private bool delete;
		private bool repeatAll;
		private int processedFiles;
		private int processedFolders;
		/// <summary>
		/// The byte totals are long while the file and folder counts are int, so byte sums past
		/// about 2 GB still fit.
		/// </summary>
		private long processedBytes;
		private long processedFileBytes;
		private string fileName;
		private long size;
		private string folderName;
		private string sourcePath;
		private string targetPath;
		private TreeHelperEventType eventType;
		private string name;
		private ResponseAction action;
		private bool scanning;
		public bool Scanning
		{
			get{return this.scanning;}
			set{this.scanning = value;}
		}

		public bool Delete
		{
			get{return this.delete;}
			set{this.delete = value;}
		}

		public string Name
		{
			get{return this.name;}
			set{this.name = value;}
		}

		public long Size
		{
			get{return this.size;}
			set{this.size = value;}
		}

		public bool RepeatAll
		{
			get{ return this.repeatAll;}
			set{ this.repeatAll = value;}
		}

		/// <summary>
		/// Action has a public setter like every other property, so any code holding this instance
		/// can change the response before it is read back.
		/// </summary>
		public ResponseAction Action
		{
			get{ return this.action;}
			set{ this.action = value;}
		}

		public TreeHelperEventType EventType
		{
			get{ return this.eventType; }
			set{ this.eventType = value; }
		}

		//
		// Counters.
		//
		public long ProcessedBytes
		{
			get{ return this.processedBytes; }
			set{ this.processedBytes = value; }
		}

		public long ProcessedFileBytes
		{
			get{return this.processedFileBytes;}
			set{ this.processedFileBytes = value; }
		}

		public int ProcessedFiles
		{
			get{ return this.processedFiles; }
			set{ this.processedFiles = value; }
		}

		public int ProcessedFolders
		{
			get{ return this.processedFolders; }
			set{ this.processedFolders = value; }
		}

		//
		// File and Folder name.
		//
		public string FileName
		{
			get{ return this.fileName; }
			set{ this.fileName = value; }
		}

		public string FolderName
		{
			get{ return this.folderName; }
			set{ this.folderName = value; }
		}

		//
		// Path help for errors.
		//
		public string SourcePath
		{
			set{ this.sourcePath = value; }
			get{ return this.sourcePath; }
		}

		public string TargetPath
		{
			set{ this.targetPath = value; }
			get{ return this.targetPath; }
		}
			
		/// <summary>
		/// Starts as a Progression event with zeroed counters and no response action. Name is left
		/// null while the other strings start empty, so FileName, FolderName, SourcePath and
		/// TargetPath read as "" until set.
		/// </summary>
		public TreeHelperEventArgs()
		{
			this.action = ResponseAction.None;
			this.eventType = TreeHelperEventType.Progression;
			this.fileName = string.Empty;
			this.folderName = string.Empty;
			this.processedBytes = 0;
			this.processedFileBytes = 0;
			this.processedFiles = 0;
			this.processedFolders = 0;
			// Delete is the only flag that defaults to true; RepeatAll and Scanning start false.
			this.delete = true;
			this.sourcePath = string.Empty;
			this.targetPath = string.Empty;
			this.repeatAll = false;
			this.size = 0;
			this.scanning = false;
		}
	}
}
