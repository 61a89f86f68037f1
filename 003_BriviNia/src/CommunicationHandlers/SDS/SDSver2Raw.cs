using System;
using System.Runtime.InteropServices;

namespace BriviNia.CommunicationHandlers.SDS
{
    /// <summary>
    /// Lowlevel accsessing of SDS functions.
    /// </summary>
    class SDSver2Raw
    {
        #region Members

        /// <summary>
        /// All bits set marks that no first raw page number has been read yet; it is returned as is
        /// when the lookup fails.
        /// </summary>
        protected uint m_FirstRawPageNumber = 0xFFFFFFFF; //4294967295 in decimal
        /// <summary>
        /// Cache key for m_FirstRawPageNumber; it is set only after a successful lookup, so
        /// failures are retried on the next call.
        /// </summary>
        protected string m_LastDiscPath = "";

        #endregion


        /// <summary>
        /// Returns count of pages and size of them. 
        /// </summary>
        /// <param name="discPath">Disc to be readed, E.g. "0:\\"</param>
        /// <param name="pageCount">Pages in disc</param>
        /// <param name="pageSize">Width of page. 1056 + page info. Not used!</param>
        /// <returns>Was the operation succesfull.</returns>
        public bool GetDiscInfo(string discPath, out uint pageCount, out uint pageSize)
        {
            pageCount = 0;
            pageSize = 0;

            if (SDSver2.OpenDisc(discPath))
            {
                try
                {         
                    // Both out values stay zero when the disc cannot be opened or the call throws.
                    SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.diskInfo(discPath, out pageCount, out pageSize);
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
        /// Gets the first existing page number of a disc
        /// </summary>
        /// <param name="discPath">Disc path</param>
        /// <returns>First number of a page which is not marked by a bad mark</returns>
        public virtual uint GetFirstPageNumberOfRaw(string discPath)
        {
            // The first page number is cached per disc path; asking for another path replaces the
            // cache.
            if (m_LastDiscPath != discPath)
            {
                m_LastDiscPath = "";
                m_FirstRawPageNumber = 0xFFFFFFFF;
                if (SDSver2.OpenDisc(discPath))
                {
                    try
                    {
                        uint firstPage;
                        SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.firstRawPageNumber(discPath, out firstPage);
                        if (ret == SDS.DOSStatus.STATUS_OK)
                        {
                            m_FirstRawPageNumber = firstPage;
                            m_LastDiscPath = discPath;
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            return m_FirstRawPageNumber;
        }

        /// <summary>
        /// Lowlevel reading of disc pages. Reads 1056 bytes of a page. Disc shoul be initialized first.
        /// </summary>
        /// <param name="discPath">Disc path</param>
        /// <param name="pageNumber">Number of a page</param>
        /// <returns>Page bytes</returns>
        public virtual byte[] ReadPage(string discPath, uint pageNumber)
        {
            byte[] data = null;

            // Fixed raw page size in bytes; the buffer and the returned array always have this
            // length.
            uint pageWidth = 1056;
            if (SDSver2.OpenDisc(discPath))
            {
                try
                {
                    IntPtr bufPtr = Marshal.AllocHGlobal((int)pageWidth);
                    try
                    {
                        SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.readRawPage(discPath, pageNumber, bufPtr);
                        // A page with a CRC error is still returned, so callers get its bytes and
                        // cannot tell it apart from a good page.
                        if (ret == SDS.DOSStatus.STATUS_OK || (ret == SDS.DOSStatus.STATUS_CRCERROR))
                        {
                            data = new byte[pageWidth];
                            Marshal.Copy(bufPtr, data, 0, (int)pageWidth);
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
        /// Lowlevel writing of a disc page. Writes 1056 bytes of a page. Disc should be initialized first.
        /// </summary>
        /// <param name="discPath">Disc path</param>
        /// <param name="pageNumber">Number of a page</param>
        /// <param name="data">Data to be written</param>
        /// <returns>Was the operation succesfull</returns>
        public virtual bool WritePage(string discPath, uint pageNumber, byte[] data)
        {
            // The unmanaged buffer is always 1056 bytes, whatever the length of data.
            uint pageWidth = 1056;
            if (SDSver2.OpenDisc(discPath))
            {
                try
                {
                    IntPtr bufPtr = Marshal.AllocHGlobal((int)pageWidth);
                    try
                    {
                        // Data is copied into a zeroed page of 1056 bytes; bytes past the page are
                        // not written.
                        byte[] page = new byte[pageWidth];
                        Array.Copy(data, page, Math.Min(data.Length, (int)pageWidth));
                        Marshal.Copy(page, 0, bufPtr, (int)pageWidth);

                        SDS.DOSStatus ret = (SDS.DOSStatus)SDSver2.writeRawPage(discPath, pageNumber, bufPtr);
                        // STATUS_CRCERROR counts as success here, the same as in ReadPage.
                        if (ret == SDS.DOSStatus.STATUS_OK || (ret == SDS.DOSStatus.STATUS_CRCERROR))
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
        /// Closes the disc
        /// </summary>
        /// <returns></returns>
        public virtual bool CloseDisc()
        {
            return SDSver2.CloseDisc();
        }

        /// <summary>
        /// Adds a command which should be awaited
        /// </summary>
        /// <param name="obj"></param>
        public virtual void ADDSearchobject(BluetoothComand obj)
        {
        }
    }
}
