using System;
using System.Runtime.InteropServices;
using System.IO;

namespace BriviNia.CommunicationHandlers.SDS
{
    /// <summary>
    /// SDS files implementation
    /// </summary>
    class SDSver2File
    {
        /// <summary>
        /// Create file function
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="filePermission">Permission type</param>
        /// <returns></returns>
        public bool Create(string path, SDS.Permission filePermission)
        {
            // Every operation opens the disc for the given path first; if that fails, the call
            // returns false without touching the meter.
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    // Writing a null buffer of length zero creates an empty entry. Permission is
                    // accepted but never passed on.
                    SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.writeEntry(path, IntPtr.Zero, 0);
                    // Any status other than STATUS_OK, or an exception from the native call, ends
                    // in false.
                    if (ret == SDS.DOSStatus.STATUS_OK)
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {

                }

            }
            return false;
        }


        /// <summary>
        /// Remove file function
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns></returns>
        public bool Delete(string path)
        {
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.removeEntry(path);
                    if (ret == SDS.DOSStatus.STATUS_OK)
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Exists file function
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns></returns>
        public bool Exists(string path)
        {
            if (SDSver2.OpenDisc(path))
            {
                // A disc that cannot be opened is reported as "does not exist", so callers cannot
                // tell the two cases apart.
                return SDSver2.isExist(path);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Loads all file bytes
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns></returns>
        public virtual byte[] ReadAllBytes(string path)
        {
            // Stays null when the disc cannot be opened, the size is zero or the read fails, so an
            // empty file yields null rather than an empty array.
            byte[] file = null;
            if (SDSver2.OpenDisc(path))
            {
                var size = SDSver2.getSize(path);
                if (size > 0)
                    // read the file with offset and size
                    file = ReadBytes(path, 0, size);
            }
            return file;
        }

        /// <summary>
        /// Reads file bytes with offset and number of bytes to be read
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="offset">Number of bytes to be skipped before read</param>
        /// <param name="bytesToRead">Number of bytes to be read</param>
        /// <returns></returns>
        public virtual byte[] ReadBytes(string path, uint offset, uint bytesToRead)
        {
            // Returned as null unless the native read reports STATUS_OK; callers must check for
            // null.
            byte[] data = null;
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    // create a pointer
					// "Marshal.AllocHGlobal" allocates memory from the unmanaged memory of the process
                    IntPtr bufPtr = Marshal.AllocHGlobal((int)bytesToRead);
                    // The unmanaged buffer is freed in finally so a throwing read does not leak
                    // it.
                    try
                    {
                        // function which reads the memory of a file using offset and size
                        SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.readEntry(path, bufPtr, offset, bytesToRead);
                        if (ret == SDS.DOSStatus.STATUS_OK)
                        {
                            // putting the memory paramters from the pointer to an array
                            data = new byte[bytesToRead];
                            // Copies exactly bytesToRead bytes; the native call is assumed to fill
                            // the whole buffer on success.
                            Marshal.Copy(bufPtr, data, 0, (int)bytesToRead);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(bufPtr);
                    }
                }
                catch (Exception ex)
                {

                }
            }
            return data;
        }
		
		
		
        /// <summary>
        /// Saves all bytes to the file
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="data">Data</param>
        /// <returns></returns>
        public bool WriteAllBytes(string path, byte[] data)
        {
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    // Empty or null data is rejected, so this method cannot be used to truncate a
                    // file to zero length; Create does that.
                    if (data == null || data.Length == 0)
                        return false;
					
					// create a pointer
					// "Marshal.AllocHGlobal" allocates memory from the unmanaged memory of the process
                    IntPtr bufPtr = Marshal.AllocHGlobal(data.Length);
                    try
                    {
                        // "Marshal.Copy" copy memory from the managed memory to unmanaged memory
                        Marshal.Copy(data, 0, bufPtr, data.Length);

                        // The whole file is written in one call from the unmanaged copy of data.
                        SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.writeEntry(path, bufPtr, (uint)data.Length);
                        if (ret == SDS.DOSStatus.STATUS_OK)
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(bufPtr);
                    }
                }
                catch (Exception ex)
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Writes bytes to the file with a shifted start
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="data">Data</param>
        /// <param name="seek">Shift in bytes</param>
        /// <returns></returns>
        public bool WriteBytes(string path, byte[] data, uint seek)
        {
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    if (data == null || data.Length == 0)
                        return false;

                    // The existing content is loaded and patched in memory, then the whole file is
                    // written back. For a 10-byte file, seek 8 and 4 bytes of data, the result is
                    // 12 bytes.
                    MemoryStream ms = new MemoryStream();
                    if (Exists(path))
                    {
                        // ReadAllBytes returns null for an empty existing file, which throws in
                        // the next line and ends in false.
                        byte[] dataExist = ReadAllBytes(path);
                        ms.Write(dataExist, 0, dataExist.Length);
                    }

                    BinaryWriter writer = new BinaryWriter(ms);
                    writer.Seek((int)seek, SeekOrigin.Begin);
                    writer.Write(data);

                    // The result of WriteAllBytes is returned to the caller.
                    bool written = WriteAllBytes(path, ms.ToArray());

                    writer.Close();
                    return written;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }

            // Reached only when the disc cannot be opened.
            return false;
        }

        /// <summary>
        /// Closes the disc
        /// </summary>
        /// <returns>Was the operation successfull</returns>
        public virtual bool CloseDisc()
        {
            return SDSver2.CloseDisc();
        }

        /// <summary>
        /// Adds a comand which should be awaited
        /// </summary>
        /// <param name="obj"></param>
        public virtual void ADDSearchobject(BluetoothComand obj)
        {
        }
    }
}
