using System;
using System.Management;

namespace BriviNia.CommunicationHandlers.SDS
{
	#region STATUS
	/// <summary>
	/// Procedures Return Values
	/// </summary>
    public enum DOSStatus
    {
		/// <summary>
        /// All went OK.
		/// </summary>
        STATUS_OK,
		/// <summary>
        /// Generic busy.
		/// </summary>
        STATUS_BUSY,		
		/// <summary>
        /// Invalid argument in procedure call.
		/// </summary>
        STATUS_INVALIDARGUMENT,		
		/// <summary>
        /// File entry not found.
		/// </summary>
        STATUS_NOTFOUND,		
		/// <summary>
        /// File entry already exists.
		/// </summary>
        STATUS_ALREADYEXISTS,		
		/// <summary>
        /// Filesystem is read only.
		/// </summary>
        STATUS_READONLYFS,		
		/// <summary>
        /// Maximum limit exceeded.
		/// </summary>
        STATUS_MAXLIMIT,		
		/// <summary>
        /// The target data is not a file.
		/// </summary>
        STATUS_NOTAFILE,		
		/// <summary>
        /// The target data is not a directory.
		/// </summary>
        STATUS_NOTADIRECTORY,		
		/// <summary>
        /// Indicates a CRC error was detected with file/directory/record/page
		/// </summary>
        STATUS_CRCERROR,		
		/// <summary>
        /// Indicates a structural integrity was detected with file/directory/record/page
		/// </summary>
        STATUS_INTEGRITYERROR,		
		/// <summary>
        /// Failed to alloc memory.
		/// </summary>
        STATUS_NOMEMORY,		
		/// <summary>
        /// File/Directory was not set correctly.
		/// </summary>
        STATUS_NOTSET,	
		/// <summary>
		/// The values are matched by position against the numbers the native calls return, so they
		/// must not be reordered or have entries inserted.
		/// </summary>
		STATUS_INUSE,		
		/// <summary>
        /// I/O Error.
		/// </summary>
        STATUS_IOERROR,		
		/// <summary>
        /// No disk/space left.
		/// </summary>
        STATUS_NODISKSPACE,		
		/// <summary>
        /// File handle not open.
		/// </summary>
        STATUS_NOTOPEN,		
		/// <summary>
        /// Too big file/device/whatever.
		/// </summary>
        STATUS_TOOBIG,		
		/// <summary>
        /// No entry left, like the case when trying to remove an empty directory.
		/// </summary>
        STATUS_NOTEMPTY,		
		/// <summary>
        /// Access denied.
		/// </summary>
        STATUS_ACCESSDENIED,		
		/// <summary>
        /// Object appears as read only.
		/// </summary>
        STATUS_OBJECTREADONLY,		
		/// <summary>
        /// Status count.
		/// </summary>
        STATUS_COUNT	
    }	
	#endregion	
	#region Permission
	/// <summary>
	/// File permission
	/// </summary>
    public enum Permission
    {
		/// <summary>
        /// read 
		/// </summary>
        PERM_READ =  1,	
		/// <summary>
        /// write
		/// </summary>
        PERM_WRITE =  2       
    }
	#endregion
}
