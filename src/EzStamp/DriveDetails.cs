/*
 * Keeps a snapshot of the machine's drives, taken by Refresh through DriveInfo.GetDrives, as a
 * list of DriveData structs indexed by position. Until Refresh succeeds, totalDrives is zero, so
 * GetDrive and GetDriveID leave the caller's struct unchanged and GetDriveLetters returns an empty
 * string. Lookups copy fields into a struct the caller passes by ref rather than returning one.
 * Refresh reports failure through its return value and ErrorMessage instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;


namespace EzStamp
{
    /////////////////////////////////////////////////////
    //  Drive Details in a structure:
    /////////////////////////////////////////////////////
    public class DriveDetails
    {
        public struct DriveData
        {
            public long FreeSpace;
            public string Format;
            public DriveType Type;
            public long Size;
            public string Volume;
            public string Letter;
            public int ID;
            public bool Ready;
        }

        /// <summary>
        /// Copies all eight fields one by one into the caller's struct; because tar is passed by
        /// ref, the caller's variable itself is overwritten.
        /// </summary>
        public static void Copy(DriveData src, ref DriveData tar)
        {
            tar.Format = src.Format;
            tar.FreeSpace = src.FreeSpace;
            tar.ID = src.ID;
            tar.Letter = src.Letter;
            tar.Size = src.Size;
            tar.Type = src.Type;
            tar.Volume = src.Volume;
            tar.Ready = src.Ready;
        }


        /////////////////////////////////////////////////
        // Main Data:
        /////////////////////////////////////////////////
        private List<DriveData> driveData;
        private string errorMessage;
        private int totalDrives;

        public int TotalDrives { get { return totalDrives; } }
        public string ErrorMessage { get { return errorMessage; } }

        /////////////////
        // Constructor
        /////////////////

        public DriveDetails()
        {
            driveData = new List<DriveData>();

            totalDrives = 0;
            errorMessage = string.Empty;
        }

        /////////////////////////////
        // Gets a drive by Index
        ////////////////////////////
        public void GetDrive(int idx, ref DriveData drive)
        {
            // An index outside 0..totalDrives-1 leaves drive as it was and signals nothing, so
            // callers cannot tell a miss from a hit.
            if (idx >= 0 && idx < totalDrives)
            {
                DriveData retData = driveData[idx];
                Copy(retData, ref drive);
            }
        }
        
        /////////////////////////////
        // Gets a drive by Attribute ID
        ////////////////////////////
        public void GetDriveID(int id, ref DriveData drive)
        {
            int i; DriveData retData;
            // This is a linear search that takes the first match. Refresh sets each ID to the
            // drive's list index, so GetDriveID(2) and GetDrive(2) return the same drive.
            for (i = 0; i < totalDrives; i++)
            {
                retData = driveData[i];
                if (retData.ID == id)
                {
                    Copy(retData, ref drive);
                    break;
                }
            }
        }

        /////////////////////////
        // Refresh drive data
        ////////////////////////
        public bool Refresh()
        {
            //
            // Rebuilds the list of drives and their state.
            //
            driveData.Clear();
            totalDrives = 0;
            errorMessage = string.Empty;
            DriveData retData;
            bool rc = true;

            try
            {
                DriveInfo[] ldi = DriveInfo.GetDrives();
                foreach(DriveInfo d in ldi)
                {
                    // List<T> hands back a copy of a struct, so the entry is added, copied out
                    // here, filled in, and written back at the end of the loop.
                    driveData.Add(new DriveData());
                    retData = driveData[totalDrives];
                    retData.ID = totalDrives;
                    retData.Letter = d.Name;
                    retData.Type = d.DriveType;
                    // For a drive that is not ready, such as an empty removable drive,
                    // DriveFormat, TotalSize and VolumeLabel throw, so those fields get zero or
                    // empty values instead.
                    if (d.IsReady)
                    {
                        retData.Ready = true;
                        retData.Format = d.DriveFormat;
                        retData.FreeSpace = d.TotalFreeSpace;
                        retData.Size = d.TotalSize;
                        retData.Volume = d.VolumeLabel;
                    }
                    else
                    {
                        retData.Ready = false;
                        retData.Format = string.Empty;
                        retData.FreeSpace = 0;
                        retData.Size = 0;
                        retData.Volume = string.Empty;
                    }
                    // Storing the filled copy back completes the entry, and the post-increment
                    // advances totalDrives so it matches the finished entries.
                    driveData[totalDrives++] = retData;
                }
            }
            catch (Exception eTmp)
            {
                // If this happens midway, the entries finished before the failure remain. An entry
                // that was added but not finished lies at index totalDrives, where no lookup
                // reaches.
                errorMessage = eTmp.Message;
                rc = false;
            }
            return rc;
        }

        public string GetDriveLetters()
        {
            StringBuilder sb = new StringBuilder(String.Empty);
            DriveData retData;

            for (int i = 0; i < totalDrives; i++)
            {
                retData = driveData[i];
                // Takes the first character of each root name, so roots "C:\" and "D:\" give "CD".
                sb.Append(retData.Letter.Substring(0, 1));
            }

            return sb.ToString();
        }
    }
}
