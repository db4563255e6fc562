/*
 * Holds a file name, a byte count and a stop flag as event arguments; the constructor starts them
 * at an empty string, zero and false.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using IWshRuntimeLibrary;

namespace EzStamp
{
    public class DirHelperEventArgs : EventArgs 
    {
        private bool stopProcess;
        private string fileName;
        private long byteCount;
        public long ByteCount
        {
            get { return byteCount; }
            set { byteCount = value; }
        }
        public string FileName
        {
            get { return fileName; }
            set{fileName = value;}
            
        }
        /// <summary>
        /// The setter is public, so a handler can change the flag and the code that raised the
        /// event can read it back afterwards.
        /// </summary>
        public bool StopProcess
        {
            get { return stopProcess; }
            set { stopProcess = value; }
        }
        public DirHelperEventArgs()
        {
            byteCount = 0;
            stopProcess = false;
            fileName = string.Empty;
        }
    }
 }
