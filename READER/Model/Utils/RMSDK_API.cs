using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace READER.Model.Utils
{
    /// <summary>
    /// Static holder for the P/Invoke entry points into rmsdk_wrapper.dll. It keeps no state of its
    /// own. Every IntPtr that goes in or out is an opaque native handle. Managed code must never
    /// dereference one or build one from arithmetic, and must not pass one back after its matching
    /// release or close call. Where no CharSet is given, string parameters use the default ANSI
    /// marshaling. Where no CallingConvention is given, the platform default applies, which is
    /// StdCall on Windows, so the entries marked StdCall explicitly behave the same as the rest.
    /// </summary>
    class RMSDK_API
    {
        /// <summary>
        /// resPath is a byte[], so the marshaler does no text conversion and adds no terminator.
        /// The caller picks the encoding and must end the array with a zero byte. The result is a
        /// RET_CODE, not an exception, so a failed start shows up only if the caller checks it.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rmsdk_init(byte[] resPath);

        /// <summary>
        /// This returns void, so a failed shutdown cannot be seen from managed code.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void rmsdk_quit();

        // Set the overall callback for notification in RMSDK.
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void rmsdk_setCallBack(MulticastDelegate callback);

        // Get version information of RMSDK (i.e. DRMEngine).
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void de_getVersionInfo(byte[] buffer, ref uint bufferSize);

        /// <summary>
        /// Both strings use default ANSI marshaling. Characters outside the system code page are
        /// converted lossily before the native side sees them.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void rmsdk_setVersion(string produc, string ver);

        /// <summary>
        /// The result is a raw native handle. Nothing in this declaration says whether it must be
        /// released.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr library_getPartition(IntPtr lib_handle);


        /// <summary>
        /// The handle argument is both read and written. After a non-success RET_CODE, treat its
        /// value as unusable.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE library_load(/* LibraryPartition* */ IntPtr partition, ref IntPtr handle);

        #region consumer library functions

        // Get the number of records in the consumer option.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint library_getRecordsLength(IntPtr lib_handle);

        /// <summary>
        /// The index is zero-based and must be below the count from library_getRecordsLength. Read
        /// that count again after any add or remove, because the records may shift or shrink. For
        /// example, with 3 records the valid indexes are 0, 1 and 2.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr library_getRecord(IntPtr lib_handle, uint index);

        // Add a document into the consumer library
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE library_addRecord(IntPtr lib_handle, byte[] path, RECORD_TYPE type);

        // Remove a document from the consumer library.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE library_removeRecord(IntPtr lib_handle, IntPtr record_handle);

        // Checks whether a file exists in the consumer library.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int library_fileExists(IntPtr lib_handle, [MarshalAs(UnmanagedType.LPStr)]string fileURL);
        #endregion
        #region Tags functions

        // library_getRecordsLengthByTag()
        // Description: It searches the library for records that are associated with the specific tag and returns the number of records that are found.
        // Parameters:
        // pLib: Points to a library object instance. (See "library_getPurchasedTag()" to get the purchased tag object and "library_getBorrowedTag()" to get the borrowed tag object.)
        // pTag: A pointer to the tag object to be searched for.
        // Return Value:
        // Returns the number of records found if successful. Returns zero if there is no record that is associated with the given tag object.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint library_getRecordsLengthByTag(IntPtr lib_handle, IntPtr tag_handle);

        // Description: Gets a record from the consumerlibrary filtered by the tag.
        // Parameters:
        // pLib: The access point to the consumerlibrary.
        // index: The zero-basedindexednumber indicates how many records want to skip. 
        // pTag: A pointer to a Tag instance.
        // Return Value:
        // A Pointer pointed to the specified Record instance. If failed or there is no more record, returns 0.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr library_getRecordByTag(IntPtr lib_handle, uint index, IntPtr tag_handle);

        // Description: Get the number of tags in the consumer library.
        // Parameter:
        // pLib: The access point to the consumer library object instance.
        // Return Value:
        // The number of tags in total, including tags created by the system. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint library_getTagsLength(IntPtr lib_handle);

        // Description: Gets the specific tag object in the library.
        // Parameters:
        // pLib: The access point to library object instance. 
        // index: The zero based index to the tag object to be found.
        // Return Value:
        // A handle to the tag object. If there is no tag object the given index, return NULL. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr library_getTag(IntPtr lib_handle, uint index);

        // Description: Gets a tag by its ID.
        // Parameters:
        // pLib: The access point to the consumer library object instance.
        // tagID: Name of the tag. If the specified tag isn’t existed in the consumer library, return a NULL pointer. 
        // Return Value:
        // Make sure you need to call tag_release() after operation ( e.g getting the meta data, private data, tag name). Otherwise, memory leak will be happened. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr library_getTagByID(IntPtr lib_handle, [MarshalAs(UnmanagedType.LPStr)] string tagID);

        // Description: Adds a new tag by name to the consumer library. If there is a tag which has the same name specified by input argument, return that tag.
        // Parameters:
        // pLib: A pointer to the Library.
        // tagName: A pointer pointed to the tag name.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE library_addTag(IntPtr lib_handle, [MarshalAs(UnmanagedType.LPStr)]string tagID);

        // Description: Removes a tag from the consumer library. This method doesn’t remove the tag referenced by others.
        // Parameters:
        // pLib: The access point to the consumerlibrary object instance. 
        // pTag: Pointer pointed to a Tag object in the library.
        // Return Value:
        // A success value will be returned if successful, or an error code. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE library_removeTag(IntPtr lib_handle, IntPtr tag_handle);
        #endregion

        /// <summary>
        /// Without MarshalAs, a bool return marshals as a 4-byte Win32 BOOL, so any nonzero value
        /// reads as true. urlSize carries the buffer capacity in bytes on input and the native size
        /// on output. If the buffer was too small, call again with an array of at least the
        /// returned size.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern System.Boolean library_getDocumentFolderURL(IntPtr handle, byte[] url, ref UInt32 urlSize);

        #region Record
        /// <summary>
        /// This uses the size-in/size-out buffer pattern shared by most getters here. Allocate the
        /// byte[], set urlSize to its Length, call, then read only up to the first zero byte or
        /// urlSize. For example, with a 512-byte buffer and an output urlSize of 40, only the first
        /// 40 bytes are meaningful. The method returns void, so a short buffer can only be spotted
        /// by comparing the output size with the array length.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_getContentURL(IntPtr record_handle, byte[] url, ref uint urlSize);

        /// <summary>
        /// This follows the same byte[] plus ref size pattern as record_getContentURL. The bytes
        /// are not decoded here; the caller decides the encoding.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_getThumbnailURL(IntPtr record_handle, byte[] url, ref uint urlSize);

        /// <summary>
        /// This returns void, so success cannot be checked. The RECORD_TYPE value must match the
        /// enum width the native side expects.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_setMetaData(IntPtr handle, RECORD_TYPE type);


        // Description: Gets meta-data by key.
        // Parameters: 
        // record_handle: A pointer to the record object instance. 
        // key: The meta-data key.
        // value: Buffer that receives the value.
        // valueSize: The input buffer size and the returned value size.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_getMetadata(IntPtr record_handle, [MarshalAs(UnmanagedType.LPStr)]string key, byte[] value, ref uint valueSize);

        // record_getLastReadTime()
        // Description: Gets the last time the record has been read.
        // Paramters:
        // pRecord: A pointer to a Record instance.
        // time: Pointer pointed to the returned last time. This parameter cannot be NULL. 
        // Return Value: A success value if successful, or an error code value.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE record_getLastReadTime(IntPtr record_handle, ref long time);

        // record_getCreationTime()
        // Description: Gets the job creation time of a specific record or recordJob.
        // Paramters:
        // pRecord: A pointer to a Record instance.
        // time: Pointer pointed to the returned job creation time. This parameter cannot be NULL. 
        // Return Value: A success value if successful, or an error code value.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE record_getCreationTime(IntPtr record_handle, ref long time);


        /// <summary>
        /// All three strings go through ANSI marshaling, so values that must survive unchanged
        /// should stay within the system code page. This returns void, so a failed write is silent.
        /// Read the value back with record_getPrivateData using the same ns and name.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_setPrivateData(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string ns, [MarshalAs(UnmanagedType.LPStr)]string name, [MarshalAs(UnmanagedType.LPStr)]string value);


        // Description: Gets the private data.
        // Parameters: 
        // pHandle: Pointer pointed to a consumerIContentItem object.
        // pVender: The name of a vendor. Please just set it NULL when you are the consumer.
        // pKey: The key of a record's private data.
        // value_len: The input and output value length. If the key is not found, value_len will be set to zero.
        // value: The Pointer pointed to a buffer. 
        // Note: Don't forget to release value buffer.
        // Return Value:
        // A success value will be returned if successful. 
        // ERR_FILE_NOEXIST: Getting meta data which is not existed.
        // ERR_BUF_NOT_ENOUGH: Can't store all data by user's buffer.
        // ERR_INVALIDPARA: Input parameter is incomplete.
        // ERR_NO RECORD: The record is not in the library.
        // Remarks:
        // It is very important to handle the return value of this method 
        // (especially for the ERR_BUF_NOT_ENOUGH value).
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_getPrivateData(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string ns, [MarshalAs(UnmanagedType.LPStr)]string name, byte[] value, ref uint valueSize);

        /// <summary>
        /// The RET_CODE is the only sign of failure. The width and height are signed ints, so a
        /// negative value reaches native code unchanged unless the caller rejects it first.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE record_createThumbnail(IntPtr handle, RECORD_TYPE type, int width, int height, double epubFontSize);

        #region Bookmark
        // record_getLastReadBookmark()
        // Description: Gets the bookmark where the reader left off the previous time. The returned opaque string can be given as an argument of reader_navigateToBookmark().
        // Parameters:
        // pHandle: Field, either Reader::iReader or Record::iRecord.
        // pValue: A caller allocated buffer in which the returned bookmark string is copied.
        // pSize: Points to a variable which has the initial pValue buffer size at input. If computations are successful, the value of the variable at output indicates the number of characters that are copied into the buffer including the terminating null character. If the buffer is not sufficient to hold the bookmark string, the value at output indicates the necessary buffer size required to hold the string including the terminating null character.
        // Return Value: None
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_getLastReadBookmark(IntPtr handle, byte[] value, ref uint size);

        // Description: Stores where to start the next time reading this record.
        
        // Parameters:
        // pHandle: Field, either Reader::iReader or Record::iRecord.
        // pBookmark: Points to an opaque string that can be used to navigate between locations and translate a Location instance into an opaque string. For example, a reader_querybookmarkfromposition() call may return a value of "123456.789" for a Reflowable document, or "1:12.345" for print document.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_setLastReadBookmark(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string bookmark);
        #endregion
        // record_getAnnotationURL()
        // Description: Return current highlight file URL if exist
        // Parameters:
        // handle: Field, either Reader::iReader or Record::iRecord.
        // urlBuffer: Buffer to reverse the UTF8 path 
        // urlSize: Provide and return the size of path
        // Return Value: None
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_getAnnotationURL(System.IntPtr handle, byte[] url, ref uint urlSize);

        // record_annotationChangeNotify()
        // Description: Method to notify the hightlight object is changed and need to save        
        // Parameters:
        // handle: Field, either Reader::iReader or Record::iRecord.
        // Return Value: None
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_annotationChangeNotify(IntPtr handle);


        // record_addTag()
        // Description: Adds a record to a tag set.
        // Parameters:
        // handle: Points to a record (Record) or Metadata* object instance.
        // pTag: A pointer to the tag object to be added to the record.
        // Return Value: None
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_addTag(IntPtr handle, IntPtr tag_handle);

        // record_removeTag()
        // Description: Allows removal of a Record from a Tags set.
        // Parameters:
        // handle: Points to a record (Record) or Metadata* object instance.
        // pTag: A pointer to the tag object to be removed from the record.
        // Return Value: None
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void record_removeTag(IntPtr handle, IntPtr tag_handle);

        // record_isTaggedBy()
        // Description: Determines if the record is tagged by the given tag.
        // Parameters:
        // handle: Points to a record (Record) or Metadata* object instance.
        // pTag: Pointer to the tag object to test for.
        // Return Value: A bool value indicates the result.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool record_isTaggedBy(IntPtr handle, IntPtr tag_handle);

        // record_getTagsLength()
        // Description: Gets how many tag objects are tagging this record.
        // Parameters:
        // pRecord: Points to a Record. Please check the meta data handling section in reader_queryMetadata() if you would like to query tags from the metadata of a Consumerlibrary record. 
        // Return Value: The number of tag objects which are tagging this record.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint record_getTagsLength(IntPtr handle);

        // record_getTag()
        // Description: Gets the specific tag object which is tagging this record .
        // Parameters:
        // pRecord:Points to a Record. Please check the meta data handling section in reader_queryMetadata() if you would like to query tags from the metadata of a Consumerlibrary record.
        // index:Between 0 and record_getTagsLength -1.
        // Return Value:Return a pointer to the specified tag.
        // Note: Make sure you need to call tag_release() after operation ( e.g getting the meta data, private data, tag name). Otherwise, memory leak will be happened.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr record_getTag(IntPtr handle, uint index);
        #endregion
        #region TAG
        // Description: Sets the private data.
        // Parameters: 
        // handle: Points to a tag object.
        // ns: Vendor name. 
        // name: Key. It is used to access correspoiding private data later.
        // value: Value
        // Return Value:
        // A success value will be returned if successful, or an error code.
        // Remarks:
        // If name has been existed, performing setting method will refresh ns and data value duplicately.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void tag_setPrivateData(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string ns, [MarshalAs(UnmanagedType.LPStr)]string name, [MarshalAs(UnmanagedType.LPStr)]string value);

        #region TAG PRIVATE DATA
        // tag_getPrivateData()
        // Description: Gets the private data.
        // Parameters:
        // pHandle: Points to a tag object. 
        // pVender : Vendor name. 
        // pKey : A key indicates the target private data. 
        // value_len : The inoutput length. 
        // value : Buffer pointer indicates the data that want to copy. 
        // Return Value: 
        // A success value will be returned if successful, or an error code.
        // ERR_FILE_NOEXIST: Getting meta data which is not existed. 
        // ERR_BUF_NOT_ENOUGH: Can't store all data by user's buffer.
        // ERR_INVALIDPARA: Input parameter is incomplete.
        // ERR_NO RECORD: The record is not in the library.
        // Remarks:
        // It is very important to handle the return value of this method 
        // (especially for the ERR_BUF_NOT_ENOUGH value).
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void tag_getPrivateData(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string ns, [MarshalAs(UnmanagedType.LPStr)]string name, byte[] value, ref uint valueSize);
        #endregion
        #region TAG METADATA
        // tag_setMetaData()
        // Description: Sets meta data.
        // Parameters:
        // pHandle: A pointer to the tag object that meta data need tobe set.
        // pName: The name of the meta data.
        // pValue: The string of the meta data. The string length should be 0 or larger than 0.Don't pass a NULL pointer.
        // Return Value: ERR_UNKNOWN if failed.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void tag_setMetaData(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string name, byte[] value);

        // tag_getMetadata()
        // Description: Gets meta data by a key.
        // Parameters: 
        // pHandle: A pointer to a tag object. 
        // key: It is one of "PRESET_TITLE", "PRESET_AUTHOR" or "PRESET_DESCRIPTION".
        // value: Pointer pointed to the buffer to receive the data.
        // valueSize: A pointer to unsigned long . Initially it must point to a variable that contains the maximum count, in bytes, of the buffer pointed to by pValue. Upon success, it will be the actual size of value.
        // Return Value: A success value if successful. 
        // ERR_UNKNOWN return if failed. 
        // LIBRARY_SUCCESS_GETDATALENGTH, Query length of the pValue. The value after the variable pValue indicating the value of variable pulValueLen is the length of the value in the system.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void tag_getMetadata(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string key, byte[] value, ref uint valueSize);
        #endregion

        #region TAG TAG ID
        // tag_getTagID()
        // Description: Gets tag name.
        // Parameters:
        // pHandle : Pointer to a tag object.
        // value : Pointer pointed to a buffer that receives tag name.
        // value_len : Pointer to an unsigned long. Initially it must point to a variable that contains the maximum count, in bytes, of the buffer pointed to by pValue. Upon success, it will be the actual size of value.
        // Return Value:
        // A success value will be return if successful, or an error code.
        // ERR_UNKNOWN: Failed.
        // LIBRARY_SUCCESS_GETDATALENGTH,: Query length of the pValue. The value after the variable pValue indicating the value of variable pulValueLen is the length of the value in the system. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void tag_getTagID(IntPtr handle, byte[] value, ref uint valueSize);
        #endregion
        #endregion

        #region Reader
        /// <summary>
        /// The string overload marshals docURL as ANSI. A path with characters outside the system
        /// code page loses them before the native side sees it; the byte[] overload below lets the
        /// caller pass exact bytes instead. errorCode and size use the buffer pattern: size goes in
        /// as the byte capacity of errorCode and comes back as the length written. reader_handle is
        /// written by the native side and is only meaningful after a success code.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE reader_create(
            [MarshalAs(UnmanagedType.LPStr)] string docURL,
            RECORD_TYPE type, ref IntPtr reader_handle,
            byte[] errorCode, ref uint size);

        /// <summary>
        /// This overload binds to the same native entry point as the string version. Passing a
        /// literal null for docURL does not compile, because both overloads match, so cast it to
        /// one type. Unlike the string version, this byte[] gets no automatic terminator, so the
        /// caller must end it with a zero byte.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE reader_create(
            byte[] docURL,
            RECORD_TYPE type, ref IntPtr reader_handle,
            byte[] errorCode, ref uint size);

        /// <summary>
        /// This has the same parameter shape and buffer rules as reader_create; only the native
        /// entry point differs. Check the returned RET_CODE before using reader_handle.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE reader_create_readium([MarshalAs(UnmanagedType.LPStr)] string docURL, RECORD_TYPE type, ref IntPtr reader_handle, byte[] errorCode, ref uint size);

        /// <summary>
        /// This has the same parameter shape and buffer rules as reader_create_readium, with a
        /// separate native entry point.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE reader_create_no_readium([MarshalAs(UnmanagedType.LPStr)] string docURL, RECORD_TYPE type, ref IntPtr reader_handle, byte[] errorCode, ref uint size);

        /// <summary>
        /// The bool return marshals as a 4-byte BOOL, so any nonzero native value reads as true.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_isValid(IntPtr handle);

        /// <summary>
        /// The flag is passed as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setAutoRedrawState(IntPtr handle, bool bShouldRedraw);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_getAutoRedrawState(IntPtr handle);

        /// <summary>
        /// This returns a raw int, not a bool. Compare it against zero rather than casting it.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_isPasswordProtected(IntPtr handle);

        /// <summary>
        /// After this call the reader handle must not be passed to any reader_, cpi_ or print_
        /// function.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_close(IntPtr handle);

        /// <summary>
        /// The return is unsigned. Casting it to int before subtracting avoids wrap-around. For
        /// example, 0u - 1 gives 4294967295.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint reader_getPageCount(IntPtr handle);

        // reader_getUnitsPerInch()
        // Description: Gets the number of device units per inch. If reader_setNaturalUnit() is not available, device independent unit will be returned (i.e. 96).
        // Parameters: 
        // handle: The access point to the reader object instance.
        // Return Value: Return the number of device units per inch.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern double reader_getUnitsPerInch(IntPtr handle);

        /// <summary>
        /// The NaturalUnit enum's underlying type must match the native return width, or the value
        /// read back is wrong.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern NaturalUnit reader_getNaturalUnit(IntPtr handle);

        /// <summary>
        /// Both dimensions are unsigned. An unchecked cast from a negative int wraps, so -1 becomes
        /// 4294967295. Reject negative sizes before the cast.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_resize(IntPtr handle, UInt32 width, UInt32 height);

        // reader_paint()
        // Description: Paints the reader to a external bitmap.
        // Parameters:
        // handle: The access point to the reader object instance.
        // x: The x-coordinate value of the upper-left corner of the rectangular area to be painted.
        // y: The y-coordinate value of the upper-left corner of the rectangular area to be painted.
        // width: The width of the rectangular area to be painted.
        // height: The height of the rectangular area to be painted.
        // buffer: A pointer to the external bitmap.
        // color: The background color in the format of A8R8G8B8, that is, does not support 32-bit transparent.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_paint(IntPtr handle, int x, int y, UInt32 width, UInt32 height, byte[] buffer, UInt32 color);

        // reader_paintRange()
        // Description: Paints a range of the reader to the external bitmap with highlights.
        // Parameters:
        // handle: The access point to the reader object instance.
        // x: The x-coordinate value of the upper-left corner of the rectangular area to be painted.
        // y: The y-coordinate value of the upper-left corner of the rectangular area to be painted.
        // width: The width of the rectangular area to be painted.
        // height: The height of the rectangular area to be painted.
        // buffer: A pointer to the external bitmap.
        // color: The background color in the format of A8R8G8B8.
        // start: The start location of the range.
        // end: The end location of the range.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_paintRange(IntPtr handle, int x, int y, UInt32 width, UInt32 height, byte[] buffer, UInt32 color, IntPtr start, IntPtr end);

        // reader_setMargins()
        // Description: Sets the amount of white space between edge of the view and pages.
        // Parameters:
        // handle: The access point to the reader object instance.
        // top: The value of top margin.
        // right: The value of right margin.
        // bottom: The value of bottom margin.
        // left: The value of left margin.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setMargins(IntPtr handle, double top, double right, double bottom, double left);

        // reader_setHighlightColor()
        // Description: Sets the highlight color.
        // Parameters:
        // handle: The access point to the reader object instance.
        // highlightType: The highlight type.
        // color: The highlight color in the format A8R8G8B8.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setHighlightColor(IntPtr handle, HIGHLIGHT_TYPE highlightType, int index, uint color);

        /// <summary>
        /// The media name goes through ANSI marshaling.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setCSSMediaType(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string media);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_isReadiumBased(IntPtr handle);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_isMediaOverlayAvailable(IntPtr handle);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_isMediaOverlayPlaying(IntPtr handle);

        /// <summary>
        /// bPlaying is passed as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setMediaOverlayState(IntPtr handle, bool bPlaying);

        /// <summary>
        /// The volume comes back as a 4-byte float. Its range is not stated in this declaration.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern float reader_getMediaOverlayVolume(IntPtr handle);

        /// <summary>
        /// Unlike most setters here, this one returns a float. Ignoring the return value has no
        /// effect on the call.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern float reader_setMediaOverlayVolume(IntPtr handle, float volume);

        /// <summary>
        /// This returns void, so there is no signal when no earlier overlay exists.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_goToPreviousMediaOverlay(IntPtr handle);

        /// <summary>
        /// This returns void, so there is no signal when no later overlay exists.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_goToNextMediaOverlay(IntPtr handle);

        /// <summary>
        /// The rate is a 4-byte float. Any bounds check has to be done by the caller.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setMediaOverlayPlayRate(IntPtr handle, float rate);

        /// <summary>
        /// This returns the rate as a 4-byte float, the same type passed to the setter.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern float reader_getMediaOverlayPlayRate(IntPtr handle);

        /// <summary>
        /// This returns void, so the outcome is not reported.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_escapeCurrentMOContext(IntPtr handle);

        /// <summary>
        /// The flag is passed as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_toggleMOSkippabilityState(IntPtr handle, bool skippabilityOn);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_getMOSkippabilityState(IntPtr handle);

        /// <summary>
        /// The color is a raw UInt32. If it follows the A8R8G8B8 layout used by the paint calls,
        /// 0xFFFFFF00 means alpha FF, red FF, green FF and blue 00.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern UInt32 reader_getMOHighlightColor(IntPtr handle);

        /// <summary>
        /// The color is passed as an unsigned 32-bit value in the same layout as the value returned
        /// by reader_getMOHighlightColor.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setMOHighlightColorTo(IntPtr handle, UInt32 color);

        /// <summary>
        /// This returns a raw int, not a bool. Its meaning is not stated in this declaration.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_prevPage(IntPtr handle);

        /// <summary>
        /// This returns a raw int, not a bool. Its meaning is not stated in this declaration.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_nextPage(IntPtr handle);

        #region position/pagename/cfi translation
        // reader_getCurrentPagePosition()
        // Description: Gets the page position of current page.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: The page position.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern double reader_getCurrentPagePosition(IntPtr handle);

        // reader_getPageNameByPosition()
        // Description: Query page name by page position. 
        // Parameters:
        // handle: see reader_create.
        // position: Double float points to the position that is essential to get the name.
        // buffer: Buffer that is used to store the currentl page name.
        // size: The length size of the page name.
        // Return Value: A success value if successful or an error code value. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_getPageNameByPosition(IntPtr handle, double position, byte[] value, ref uint valueSize);

        // reader_getPagePositionByPageName()
        // Description: Query page position by page name. 
        // Parameters:
        // handle: see reader_create.
        // pageName: The page name.
        // Return Value: The page position. 
        [DllImport("rmsdk_wrapper.dll", CharSet=CharSet.Ansi)]
        public static extern double reader_getPagePositionByPageName(IntPtr handle, byte[] pageName);

        // reader_navigateToPageName()
        // Description: Navigates by page name. 
        // Parameters:
        // handle: The access point to the reader object instance.
        // pageName: Opaque string.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_navigateToPageName(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string pageName);

        // reader_navigateToPagePosition()
        // Description: Navigates to position.
        // Parameters:
        // handle: The access point to the reader object instance.
        // position: Pointer pointed to the position that is essential to query the effective position offset.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_navigateToPagePosition(IntPtr handle, double position);
        #endregion

        // reader_isAtBeginning()
        // Description: Checks if the beginning of the document is within the current screen.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: A Boolean value indicates if the beginning of the document is within the current screen.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_isAtBeginning(IntPtr handle);

        // reader_isAtEnd()
        // Description: Checks if the end of the document is in the current screen.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: A Boolean value indicates if the end of the document is within the current screen.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_isAtEnd(IntPtr handle);
        // reader_getScreenBeginning()
        // Description: Gets the document location at the beginning of the current screen.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: The returned beginning location. The client is responsible for releasing this instance by invoking location_release(). 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getScreenBeginning(IntPtr handle);

        // reader_getScreenEnd()
        // Description: Gets the document location at the end of the current screen.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: The returned end location. The client is responsible for releasing this instance by invoking location_release(). 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getScreenEnd(IntPtr handle);


        // reader_getDocEnd()
        // Description: Get the end location of current document.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: The document end location. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getDocEnd(IntPtr handle);

        // reader_navigateToHighlight()
        // Description: Navigates to the highlight location.
        // Parameters:
        // handle: The access point to the reader object instance.
        // highlightType: The type of the highlight.
        // index: The index of the highlight.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_navigateToHighlight(IntPtr handle, HIGHLIGHT_TYPE highlightType, int index);

        // reader_navigateToLocation()
        // Description: Navigates to the location. 
        // Parameters:
        // handle: The access point to the reader object instance.
        // location: The object reference of the location object. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_navigateToLocation(IntPtr handle, IntPtr location);

        // reader_getBookmarkByPosition()
        // Description: Queries bookmark by page position. 
        // Parameters:
        // handle: see reader_create.
        // position: Double float points to the position that is essential to get the bookmark.
        // buffer: Buffer that is used to store the bookmark.
        // size: The length size of the buffer.
        // Return Value: A success value if successful or an error code value.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_getBookmarkByPosition(IntPtr handle, double position, byte[] buffer, ref uint size);


        // reader_navigateToBookmark()
        // Description: Navigates by bookmark string.
        // Parameters:
        // handle: The access point to the reader object instance.
        // bookmark: Pointer pointed to bookmark.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_navigateToBookmark(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string bookmark);

        // reader_getLocationByBookmark()
        // Description: Gets the location by bookmark.
        // Parameters:
        // handle: The access point to the reader object instance.
        // bookmark: it can only be "normally" the value that was previously returned by reader_queryBookmarkFromLocation(). For example, it may be "123.456" for reflowable documents and "2:1234.567" for fixed-layout documents.
        // Return Value: The location. The client is responsible for releasing this instance by invoking location_release(). If failed, NULL will be returned.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getLocationByBookmark(IntPtr handle, [MarshalAs(UnmanagedType.LPStr)]string bookmark);

        // reader_getLocationByPosition()
        // Description: Queries a location pointing to the specified page position. 
        // Parameters:
        // handle: The access point to the reader object instance.
        // position: The page position.
        // Return Value: The retrieved location instance if successful, or NULL otherwise. The client is responsible for releasing the returned location instance by invoking location_release().
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getLocationByPosition(IntPtr handle, double position);

        // reader_hitTest()
        // Description: Queries a location pointing to the specified point. 
        // Parameters:
        // handle: The access point to the reader object instance.
        // x: The x-coordinate of the point.
        // y: The y-coordinate of the point.
        // flags: The HitTestFlags instance.
        // Return Value: The retrieved location instance if successful, or NULL otherwise. The client is responsible for releasing the returned location instance by invoking location_release().
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_hitTest(IntPtr handle, double x, double y, HitTestFlags flags);


        #region highlight
        // reader_addHighlight()
        // Description: Adds a highlight.
        // Parameters:
        // handle: The access point to the reader object instance.
        // highlightType: The type of the highlight.
        // start: The start location of the highlight. Once added, the reader becomes the caller of location_addRef() for the inserted locations.
        // end: The end location of the highlight. Once added, the reader becomes the caller of location_addRef() for the inserted locations.
        // Return Value: A success value if successful, or an error code value.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_addHighlight(IntPtr handle, HIGHLIGHT_TYPE highlightType, IntPtr start, IntPtr end);

        // reader_removeHighlight()
        // Description: Removes a highlight.
        // Parameters:
        // handle: The access point to the reader object instance.
        // highlightType: The type of the highlight.
        // index: The index of highlights.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_removeHighlight(IntPtr handle, HIGHLIGHT_TYPE highlightType, int index);

        // reader_removeAllHighlights()
        // Description: Removes all the highlights.
        // Parameters:
        // handle: The access point to the reader object instance. 
        // highlightType:The highlight type of highlight being queried .
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_removeAllHighlights(IntPtr handle, HIGHLIGHT_TYPE highlightType);

        // reader_getHighlightRange()
        // Description: Gets the range of a highlight. Once obtained, client has the responsibility to invoke location_release on the start/end locations to avoid memory leaking. 
        // Parameters:
        // handle: The access point to the reader object instance. 
        // index: The index of highlight being queried.
        // start: A pointer referencing the start point that indicates the highlight. Once obtained, client has the responsibility to invoke location_release on the start/end locations to avoid memory leaking.
        // end: A pointer referencing the end point that indicates the highlight. Once obtained, client has the responsibility to invoke location_release on the start/end locations to avoid memory leaking.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_getHighlightRange(IntPtr handle, HIGHLIGHT_TYPE highlightType, int highlightIndex, ref IntPtr start, ref IntPtr end);

        // reader_getHighlightCount()
        // Description: Gets the number of highlights.
        // Parameters:
        // handle: The access point to the reader object instance.
        // highlightType: The highlight type of highlight being queried.
        // Return Value: The number of highlights.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_getHighlightCount(IntPtr handle, HIGHLIGHT_TYPE highlightType);
        #endregion

        // reader_getRangeBox()
        // Description: Gets the bounding rectangle of a range from the beginning location to the end location.
        // Parameters:
        // handle: The access point to the reader object instance.
        // startLoc: A handle to the iLocation object. Start the location of the range.
        // endLoc: A handle to the iLocation object. End the location of the range.
        // rect: A pointer to the BoxRect structure.
        // Return Value: RET_CALLBACKFAILED if successful. For details please see ret_code.h 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE reader_getRangeBox(IntPtr handle, IntPtr startLoc, IntPtr endLoc, ref BoxRect rect);


        #region link
        // reader_allowExternalLinks()
        // Description: When external linking is enabled, the current location can be reset when iterating external links.
        // Parameters:
        // handle: The access point to the reader object instance.
        // enableIteration: Whether or not reset the [reader_getCurrentLocation() - location] when iterating external links. If it is true, client is expected to refresh the display after navigating among external links.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_allowExternalLinks(IntPtr handle, bool enableIteration);

        // reader_getFirstLinkRange()
        // Description: Gets the first hyper link in the current screen. 
        // Parameters: 
        // handle: The access point to the reader object instance.
        // start: A handle pointed to the start location of the range.
        // end: A handle pointed to the end location of the range.
        // Return Value: False indicates that the method is unsuccessful since no target is found; Otherwise return true.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_getFirstLinkRange(IntPtr handle, ref IntPtr start, ref IntPtr end);

        // reader_getNextLinkRange()
        // Description: Gets the next hyper link in the current screen.
        // Parameters: 
        // handle: The access point to the reader object instance.
        // start: A handle pointed to the start location of the range.
        // end: A handle pointed to the end location of the range.
        // Return Value: False indicates no further link navigation is possible or is not implemented; otherwise return true.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_getNextLinkRange(IntPtr handle, ref IntPtr start, ref IntPtr end);

        // reader_getLinkTargetByIndex()
        // Description: Gets the link target by index.
        // Parameters: 
        // handle: The access point to the reader object instance.
        // index: The index is a zero-based index to the link within the visible range. Please check the number of links in current screen by calling reader_getVisibleLinkCount().
        // Return Value: A location handler. Once obtained, client has the responsibility to invoke location_release on the start/end locations to avoid memory leaking. If the index does not exist, a null pointer will be assigned.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getLinkTargetByIndex(IntPtr handle, int index);

        // reader_activateLinkByIndex()
        // Description: Navigates to the hyper link target.
        // Parameters:
        // handle: The access point to the reader object instance.
        // index: The index is a zero-based index to the link within the current screen. Please check the number of links in current screen by calling reader_getVisibleLinkCount().
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_activateLinkByIndex(IntPtr handle, int index);

        // reader_activateLinkByLocation()
        // Description: Navigates to the hyper link target by location.
        // Parameters:
        // handle: The access point to the reader object instance.
        // linkLoc: A pointer of location
        // Return Value: True if activate link successfully. Don't worry the target link may not be in current screen. A true return value just means that the target is valid and navigateToLocation() is called. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_activateLinkByLocation(IntPtr handle, IntPtr linkLoc);
        #endregion

        #region locate and iterate text contents
        // reader_getContentIterator()
        // Description: Gets iterator for registration strings.
        // Parameters:
        // handle: Field, either Reader::iReader or Record::iRecord.
        // start: The specified location.
        // Return Value: The current position pointer.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getContentIterator(IntPtr handle, IntPtr start);

        // reader_iterateSpeakUnit()
        // Description: Gets the next position for the registration strings with iterator.
        // Parameters:
        // handle: Field, either Reader::iReader or Record::iRecord.
        // it: The iterator object instance.
        // buffer: A buffer that receives the next string.
        // bufferSize: It is an input/output argument. As an input argument, you are indicating the available size of buffer.  As an output argument, you get the actual size of the buffer.
        // start: The start location of the page.
        // end: Null or the end location of the page.
        // Return Value: The return value of this API is CI_SUCCESS if it successful. Otherwise it will return CI_FAILED. Please review CI_STATUS in location.h in the ReaderSDK NOR libraries package for details.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern CI_STATUS reader_iterateSpeakUnit(IntPtr handle, ref IntPtr it, byte[] buffer, ref uint bufferSize, IntPtr start, IntPtr end);

        #endregion
        #region get page contents and set font
        // reader_getPageText()
        // Description: Gets all the content in the current page. 
        // Parameters: 
        // handle: The access point to the reader object instance.
        // buffer: A pointer indicating a buffer for the content.
        // bufferSize: step 1 of error handling. Initially it must point to a variable that contains the maximum count, in bytes, of the buffer pointed by the value of buffer. upon success, it will be the actual size of the content.
        // Return Value: This API returns RET_OK if it successful. Otherwise it will return RET_CALLBACK_FAILED. Please review ret_code in the ret_code.h in the ReaderSDK NOR libraries package for details.
        // Remarks:
        // This method is a synchronous call. After getting the actual size, client has the responsibility for allocating a new buffer and invoking reader_getPageText with the allocated buffer for the second time. Once user gets the full content, please try to release its buffer in your next content request and in the application exiting status. 
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern void reader_getPageText(IntPtr handle, byte[] buffer, ref uint bufferSize);

        // reader_getRangeText()
        // Description: Gets the content from the beginning to the end location. 
        // Parameters: 
        // handle: The access point to the reader object instance.
        // beginLoc: The start location of the specified range. 
        // endLoc: The end location of the specified range. 
        // buffer: A pointer indicating a buffer for the content.
        // bufferSize: As an input argument, it indicates the original length of the view; As an output argument, it indicates the final size of the content.
        // Return Value: If successful, the method returns RET_OK. Otherwise, it returns some negative value indicating an error. Please review ret_code in the ret_code.h in the ReaderSDK NOR libraries package for details.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE reader_getRangeText(IntPtr handle, IntPtr beginLoc, IntPtr endLoc, byte[] buffer, ref uint bufferSize);


        // reader_getPageProgressionDirection()
        // Description: Gets the page progression direction at current reading position.
        // Parameters: 
        // handle: The access point to the reader object instance.
        // Return Value: The PAGE_DIRECTION.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern PAGE_DIRECTION reader_getPageProgressionDirection(IntPtr handle);
        #endregion

        #region Search
        // reader_findText()
        // Description: Finds text between the specified start and end locations, and return the result to the given result start and end locations.
        // Parameters:
        // handle: The access point to the reader object instance.
        // start, end: The start and end locations of the target area to search.
        // flags: The search flags.
        // stringToFind: The string to be searched.
        // resultStart: The location of the start of the search result, it must be NULL, otherwise a memory leak will happen, if the search fails resultStart remains unchanged.
        // resultEnd: The location of the end of the search result, it must be NULL, otherwise a memory leak will happen, if the search fails resultEnd remains unchanged. 
        // Return Value:
        // Returns nonzero if it succeeds, or zero if it fails.
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern int reader_findText(IntPtr handle, IntPtr start, IntPtr end, SEARCH_FLAGS flags, byte[] stringToFind, ref IntPtr resultStart, ref IntPtr resultEnd);


        // reader_findAllText()
        // Description: Finds text between the specified start and end locations, and returns the number of occurrences and the pointer to the result list.
        // Parameters:
        // handle: The access point to the reader object instance.
        // start, end: The start and end locations of the target area to search.
        // flags: The search flags.
        // stringToFind: The string to be searched.
        // handleList: On return, the variable it points to contains the pointer to the result list. The client is responsible for releasing the list by calling reader_releaseSearchList(). 
        // Return Value:
        // Returns the number of search results.
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern int reader_findAllText(IntPtr handle, IntPtr start, IntPtr end, SEARCH_FLAGS flags, byte[] stringToFind, ref IntPtr handleList);

        // reader_getSearchListLength()
        // Description: Returns length of the list of search results.
        // Parameters:
        // handle: The access point to the reader object instance.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint reader_getSearchListLength(IntPtr handle);


        // reader_getSearchResultByIndex()
        // Description: Returns handle by index of the list of search result.
        // Parameters:
        // handle: The access point to the reader object instance. 
        // index: Zero-based index of the list of search result.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getSearchResultByIndex(IntPtr handle,uint index);


        // reader_releaseSearchList()
        // Description: Releases the list of search results sent from reader_findAllText().
        // Parameters:
        // handle: The search result list.
        // Return Value:
        // Returns nonzero if it succeeds, or zero if it fails.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_releaseSearchList(IntPtr handle);

        // Description: Return the context of a search result indicated by the given handle See reader_findAllText for detailed info about search result. The source job lies on the caller. Continued calling of this API with same handle will return the same context.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: The content buffer, owned by the native side: read it with Marshal.PtrToStringAnsi and do not free it.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getSearchResultContext(IntPtr handle);

        // Description: Return the index of the first character of matched string to the beginning of the context of a search result. The source job lies on the caller. Continued calling of this API with same handle will return the same match index.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: Index of the first character of matched string.    
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint reader_getSearchResultMatchIndex(IntPtr handle);

        // Description: Return the length of the matched string of a search result.The source job lies on the caller. Continued calling of this API with same handle will return the same match length.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value: Length of the matched string.     
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint reader_getSearchResultMatchLength(IntPtr handle);

        // reader_selectSearchResult()
        // Description: Navigates to the search result location.
        // Parameters:
        // readerHandle: The access point to the reader object instance.
        // resultHandle: The search result.
        // Return Value:
        // Returns nonzero if it succeeds, or zero if it fails.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_selectSearchResult(IntPtr readerHandle, IntPtr resultHandle);

        // reader_releaseSearchResult()
        // Description: Release search result object instance.
        // Parameters:
        // handle: The access point to the reader object instance.
        // Return Value:
        // Returns nonzero if it succeeds, or zero if it fails.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_releaseSearchResult(IntPtr handle);
        #endregion
        #region set display settings for display settings controller
        // reader_setFontSize()
        // Description: Sets the font size.
        // Parameters:
        // handle: The access point to the reader object instance.
        // fontSize: The new font size.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setFontSize(IntPtr handle, UInt32 fontSize);


        // reader_showPageNumbers()
        // Description: Displays or hides page numbers.
        // Parameters:
        // handle: The access point to the reader object instance.
        // enableDisplay: TRUE to display page numbers or FALSE to hide page numbers.
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern void reader_showPageNumbers(IntPtr handle, bool enableDisplay);

        // reader_setUnitsPerInch()
        // Description: Sets the number of device units per inch.
        // Parameters: 
        // handle: The access point to the reader object instance.
        // unitsPerInch: The number of device units per inch. If it is 0, device independent unit will be used (i.e. 96).
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setUnitsPerInch(IntPtr handle, double unitsPerInch);
        #endregion
        #region web browser setter methods
        // reader_setIWebBrowser()
        // Description: Sets a COM interface for Microsoft WebBrower control.
        // Parameters:
        // pBrowser: It is required that pBrowser points to an IUnknown interface. It can be NULL if the reader does not require such a interface provider. This might change from product to product. See RMSDK API Release Notes regarding the requirement of this COM interface.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setIWebBrowser(IntPtr handle, [MarshalAs(UnmanagedType.IUnknown)]Object pBrowser);

        /// <summary>
        /// The PAGING_MODE enum's underlying type must match the native parameter width.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setPagingMode(IntPtr handle, PAGING_MODE pagingMode);

        /// <summary>
        /// The getter returns int while the setter takes PAGING_MODE. Cast the result to
        /// PAGING_MODE before comparing it with enum members.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int reader_getPagingMode(IntPtr handle);

        // reader_getNaturalSize()
        // Description: Gets the natural size of the pages. This is only valid for Design Mode.
        // Parameters:
        // handle: The access point to the reader object instance.
        // width: A caller allocated buffer in which the width of the document paging area will be returned.
        // height: A caller allocated buffer in which the height of the document paging area will be returned.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_getNaturalSize(IntPtr handle, ref double width, ref double height);

        // reader_setEnvironmentMatrix()
        // Description: Sets environment matrix.
        // Parameters:
        // handle: The access point to the reader object instance.
        // matrix: The environment matrix.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setEnvironmentMatrix(IntPtr handle, ref Matrix matrix);

        // reader_setNavigationMatrix()
        // Description: Sets navigation matrix.
        // Parameters:
        // handle: The access point to the reader object instance.
        // matrix: The navigation matrix.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setNavigationMatrix(IntPtr handle, ref Matrix matrix);

        // reader_getNavigationMatrix()
        // Description: Gets the navigation matrix.
        // Parameters:
        // handle: The access point to the reader object instance.
        // matrix: The navigation matrix.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool reader_getNavigationMatrix(IntPtr handle, ref Matrix matrix);

        // reader_setViewport()
        // Description: Sets viewport rectangle.
        // Parameters:
        // handle: The access point to the reader object instance.
        // width: The width of the viewport rectangle.
        // height: The height of the viewport rectangle.
        // clip: TRUE if clipping to viewport rectangle is required or FALSE otherwise.
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern void reader_setViewport(IntPtr handle, double width, double height, bool clip);

        /// <summary>
        /// The struct is passed by pointer, so its field order, packing and sizes must match the
        /// native layout exactly. Any field change here must also be made on the native side.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_setPageDecoration(IntPtr handle, ref PageDecoration pageDecoration);

        #endregion
        #region iCILocation had been moved to consumer.h

        /// <summary>
        /// The returned position belongs to the iterator. Whether it needs location_release is not
        /// stated in this declaration.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr ci_getCurrentPosition(IntPtr it);

        /// <summary>
        /// This advances the iterator in place. It returns void, so reaching the end must be
        /// detected another way.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void ci_moveNext(IntPtr iterator);

        /// <summary>
        /// Call this once per iterator. Do not use the iterator afterwards.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void ci_release(IntPtr iterator);

        /// <summary>
        /// Location handles are reference counted. Balance each addRef with exactly one
        /// location_release. For example, a location held in two places gets one addRef and, in the
        /// end, two releases.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void location_addRef(IntPtr handle);

        /// <summary>
        /// This releases one reference. Several getters above state that the location they return
        /// must be released with this call.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void location_release(IntPtr handle);

        /// <summary>
        /// This returns a double page position, the same unit reader_navigateToPagePosition
        /// accepts.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern double location_getPagePosition(IntPtr handle);

        #region cfi location query and navigate

        // location_getBookmark()
        // Description: Gets the bookmark. A bookmark is an opaque string and may not be interpretable by human.
        // Parameters:
        // handle: The access point to a consumer library location object instance.
        // buffer: Buffer that is used to store the bookmark. This parameter can be NULL.
        // bufferSize: A pointer to a variable which has the initial size of the output buffer. If computations are successful, the value of the variable indicates the number of characters that are copied into the buffer including the terminating null character. If the buffer is not sufficient to hold the bookmark string, the value at output indicates the necessary buffer size required to hold the string including the terminating null character.  
        // Return Value: None
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern void location_getBookmark(IntPtr handle, byte[] buffer, ref uint bufferSize);

        // location_compare()
        // Description: Compares two location objects.
        // Parameters:
        // handle: The access point to a location object instance.
        // other: The other access point to a location object instance.
        // result: The reference to a variable which will contain the comparison results. The value result less than 0 indicates the location specified by the local handle is before the location specified by other; the result equal to 0 shows the location specified by the handle is equal to the location of other; the result greater than 0 indicates the location specified by the handle is after the location specified by other.
        // Return Value: A success value will be returned if successful, or an error code.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE location_compare(IntPtr handle, IntPtr other, ref int result);

        #endregion
        #endregion
        #region event
        /// <summary>
        /// This returns an event handle, which events_releaseEvent takes. x and y are signed ints
        /// in the same space as the reader's paint coordinates.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr events_createMouseEvent(MouseEventType type, MouseButtonType button, ModifierFlags modifiers, int x, int y);

        /// <summary>
        /// The event handle is only borrowed here and stays valid after this call.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void reader_handleEvent(IntPtr handle, IntPtr evtHandle);
        #endregion
        #region meta data stuff to support link preview
        /// <summary>
        /// Call this once per event from events_createMouseEvent, after its last use.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void events_releaseEvent(IntPtr evtHandle);

        /// <summary>
        /// The CursorType enum width must match the native return.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern CursorType mli_getPointerType(IntPtr handle);

        /// <summary>
        /// This uses the byte[] plus ref size pattern. The size comes back as the native length.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void mli_getLinkURL(IntPtr handle, byte[] buffer, ref uint bufferSize);

        /// <summary>
        /// This uses the same buffer pattern as mli_getLinkURL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void mli_getTooltip(IntPtr handle, byte[] buffer, ref uint bufferSize);

        /// <summary>
        /// The HIGHLIGHT_TYPE enum width must match the native return.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern HIGHLIGHT_TYPE mli_getHighlightType(IntPtr handle);

        /// <summary>
        /// This returns a signed int. Check for a negative value before using it as an index.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int mli_getHighlightIndex(IntPtr handle);
        #endregion

        #region reader_queryPageInformation
        /// <summary>
        /// This returns a signed int, so negative values reach the caller unchanged.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int cpi_getFirstVisibleSpineItemIndex(IntPtr handle);

        /// <summary>
        /// This returns a signed int, so negative values reach the caller unchanged.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int cpi_getFirstVisiblePageIndex(IntPtr handle);

        /// <summary>
        /// The count is signed. Guard against a negative value before using it as a loop bound.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int cpi_getVisiblePageCount(IntPtr handle);

        /// <summary>
        /// The count is signed. Guard against a negative value before using it as a loop bound.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int cpi_getTotalPageCount(IntPtr handle);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool cpi_isFixedLayout(IntPtr handle);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool cpi_canGoNext(IntPtr handle);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool cpi_canGoPrev(IntPtr handle);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool cpi_canGoRight(IntPtr handle);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool cpi_canGoLeft(IntPtr handle);
        #endregion
        #region TOC

        /// <summary>
        /// This returns a contents item handle, which tocItem_release accepts.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getRootTOCItem(IntPtr handle);

        /// <summary>
        /// This takes the same item handle kind as reader_getRootTOCItem, but is selected by
        /// NAVIGATION_TYPE.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr reader_getNavigationItemRootByType(IntPtr handle, NAVIGATION_TYPE navtype);

        /// <summary>
        /// The count is a signed int. Valid indexes for tocItem_getSubItem run from 0 to count - 1.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int tocItem_getSubItemCount(IntPtr handle);

        /// <summary>
        /// The index must be below tocItem_getSubItemCount.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr tocItem_getSubItem(IntPtr handle, int index);

        /// <summary>
        /// CharSet has no effect on a byte[] argument. The title bytes arrive undecoded, and size
        /// follows the in/out buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern void tocItem_getTitle(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// The returned location handle is a separate object from the item, so release it with
        /// location_release.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr tocItem_getLocation(IntPtr handle);

        /// <summary>
        /// After this call the item handle must not be used.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void tocItem_release(IntPtr handle);
        #endregion
        #endregion

        #region Activation
        /// <summary>
        /// buffer and size use the capacity-in, length-out pattern. Check the RET_CODE before
        /// trusting the buffer contents.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE activations_getComputerActivationRecord(byte[] buffer, ref uint size);

        /// <summary>
        /// The RET_CODE is the only signal of success.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE activations_eraseComputerActivations();

        /// <summary>
        /// All four strings use ANSI marshaling.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE activations_eraseComputerActivations_new(IntPtr dwHandle, [MarshalAs(UnmanagedType.LPStr)]string user, [MarshalAs(UnmanagedType.LPStr)]string pswd, [MarshalAs(UnmanagedType.LPStr)]string authprovider, [MarshalAs(UnmanagedType.LPStr)]string vendorLoginID);

        /// <summary>
        /// The callback is marshaled to a native function pointer. If native code calls it after
        /// this call returns, the managed delegate must stay referenced until the workflow is
        /// released. Otherwise the garbage collector can reclaim it and the native call faults.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr activations_createDeactivationWorkflow(IntPtr d, MulticastDelegate callback);

        /// <summary>
        /// The same delegate lifetime rule as the other createWorkflow calls applies. No
        /// CallingConvention is given here, but the platform default matches the explicit StdCall
        /// used elsewhere.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr synctodevice_createWorkflow(MulticastDelegate callback);

        /// <summary>
        /// Release this once per handle from synctodevice_createWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void synctodevice_releaseWorkflow(IntPtr handle);

        /// <summary>
        /// The string arguments are ANSI, and autoDownload is passed as a 4-byte BOOL. The date
        /// string format is not stated in this declaration.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern void synctodevice_startWorkflow(IntPtr handle, SYNCTODEVICE_WORKFLOWS workflow, [MarshalAs(UnmanagedType.LPStr)]string userId, [MarshalAs(UnmanagedType.LPStr)]string startDate, [MarshalAs(UnmanagedType.LPStr)]string endDate, Boolean autoDownload);

        /// <summary>
        /// The delegate must outlive the workflow handle for as long as native code may call it.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr activations_createWorkflow(MulticastDelegate callback);

        /// <summary>
        /// After release, the delegate passed at creation is no longer needed by this workflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void activations_releaseWorkflow(IntPtr handle);

        /// <summary>
        /// This pairs with activations_createDeactivationWorkflow, not with
        /// activations_createWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void activations_releaseDeactivationWorkflow(IntPtr handle);

        /// <summary>
        /// This returns void, so progress and results arrive only through the callback.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void activations_startWorkflow(IntPtr handle, ACTIVATION_WORKFLOWS workflow);

        /// <summary>
        /// The meaning of param1 and param2 depends on the action. Pass IntPtr.Zero where an action
        /// uses neither.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void activations_updateState(IntPtr handle, ACTIVATION_USER_ACTION action, IntPtr param1, IntPtr param2);

        #endregion
        #region DA Activation
        /// <summary>
        /// This uses the same buffer pattern as the computer record, but is scoped to the given
        /// device handle.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE activations_getDeviceActivationRecord(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// The RET_CODE is the only signal of success.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE activations_eraseDeviceActivations(IntPtr handle);

        /// <summary>
        /// The same delegate lifetime rule applies as for activations_createWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr activations_createDeviceWorkflow(IntPtr handle, MulticastDelegate callback);

        /// <summary>
        /// Results arrive through the callback given at creation.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void activations_startWorkflowForDevice(IntPtr handle, DEVICE_ACTIVATION_WORKFLOWS workflow);

        /// <summary>
        /// The meaning of param1 and param2 depends on the action.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void activations_updateStateForDevice(IntPtr handle, DEVICE_ACTIVATION_USER_ACTION action, IntPtr param1, IntPtr param2);

        /// <summary>
        /// This pairs with activations_createDeviceWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void activations_releaseDeviceWorkflow(IntPtr handle);
        #endregion

        #region fulfilment
        // Description: Create a fulfillment workflow object instance.
        // Return Value: A handle pointed to the fulfillment workflow object instance.
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr fulfillment_createWorkflow(MulticastDelegate callback);

        // Description: Releases the fulfillment workflow object instance.
        // Parameters:
        // pHandle: Handle to a fulfillment workflow object instance.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void fulfillment_releaseWorkflow(IntPtr handle);

        // Description: Start the workflow.
        // Parameters: 
        // pHandle: A Handle to the fulfillment workflow object instance.
        // workflow: Indicates which workflow to start.
        // isLibSyncCR: Indicates whether or not cloud sync is available.
        // canSyncToCloud: Indicates whether or not cloud sync is available.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void fulfillment_startWorkflow(IntPtr handle, FULFILLMENT_WORKFLOWS workflow, bool isLibSyncCR, bool canSyncToCloud);

        // Description This method is used to update the state in the workflow.
        // Parameters Before use this method, the workflow must be running state.
        // pHandle pointer to the workflow object instance.
        // action The desired action on current state.
        // param1 The first parameter. It depends on the argument "action" and the workflow type. 
        // param2 The second parameter. It depends on the argument "action" and the workflow type.
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void fulfillment_updateState(IntPtr handle, FULFILLMENT_USER_ACTION action, IntPtr param1, IntPtr param2);


        /// <summary>
        /// index selects a fulfilled item and starts at zero. key is ANSI, and value/valueSize use
        /// the in/out buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void fulfillment_getFulfillmentItemMetadata(IntPtr handle, uint index, [MarshalAs(UnmanagedType.LPStr)]string key, byte[] value, ref uint valueSize);
        #endregion

        #region DRM
        /// <summary>
        /// The callback is stored for later native calls, so keep the delegate referenced until
        /// drm_release.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr drm_createMain(MulticastDelegate callback);


        /// <summary>
        /// Release this once per handle from drm_createMain.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void drm_release(IntPtr handle);


        /// <summary>
        /// Both strings use ANSI marshaling. The int result is not mapped to RET_CODE.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern int drm_initUpdateLoansWorkflow(IntPtr handle, string operatorURL, string resourceID);

        /// <summary>
        /// workflows is passed as a plain int.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void drm_startWorkflows(IntPtr handle, int workflows);

        /// <summary>
        /// The strings use ANSI marshaling. The result is a raw int.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern int drm_addPasshash(IntPtr handle, string operatorURL, string username, string password);
        #endregion

        #region return item
        /// <summary>
        /// Keep the delegate referenced until returnItem_releaseWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr returnItem_createWorkflow(MulticastDelegate callback);

        /// <summary>
        /// This pairs with returnItem_createWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void returnItem_releaseWorkflow(IntPtr handle);

        /// <summary>
        /// rec_handle is a library record handle. The outcome arrives through the callback.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void returnItem_startWorkflow(IntPtr handle, IntPtr rec_handle);

        /// <summary>
        /// This uses the buffer pattern. Check the RET_CODE before reading the buffer.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE record_getLoanId(IntPtr handle, byte[] buffer, ref uint size);
        #endregion

        #region rights
        /// <summary>
        /// rIghtsHandle is written on success. Release it with rights_release.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE record_getRights(IntPtr handle, RECORD_TYPE type, ref IntPtr rIghtsHandle);

        /// <summary>
        /// This fills the same rights handle kind as record_getRights and needs the same release.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE reader_getRights(IntPtr handle, ref IntPtr rIghtsHandle);

        /// <summary>
        /// RawPermission is passed by pointer, so its layout must match the native struct.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rights_getPermission(IntPtr handle, PERMISSION_TYPE type, ref RawPermission rawPermission);

        /// <summary>
        /// The struct is passed by ref only to avoid a copy across the boundary. The bool return
        /// marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool rights_IsStaticConstraintsAllowed(ref RawPermission rawPermission);

        /// <summary>
        /// This uses the buffer pattern and returns a RET_CODE.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rights_getFulfillmentID(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// This uses the buffer pattern and returns a RET_CODE.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rights_getResourceID(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// This uses the buffer pattern and returns a RET_CODE.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rights_getOperatorURL(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// This uses the buffer pattern and returns a RET_CODE.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rights_getUserID(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// The time is a 64-bit value. Its epoch and unit are not stated in this declaration.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rights_getExpirationTime(IntPtr handle, ref long time);

        /// <summary>
        /// count is signed, so a negative value reaches native code unless the caller rejects it.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern RET_CODE rights_consume(IntPtr handle, PERMISSION_TYPE type, int count);

        /// <summary>
        /// This returns a signed count.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int rights_getCurrentCount(IntPtr handle, PERMISSION_TYPE type);

        /// <summary>
        /// Call this once per rights handle, after its last use.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void rights_release(IntPtr handle);
        #endregion
        #region Print
        /// <summary>
        /// The print sizes are signed pixel counts. The result is a raw int.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int print_initReaderBeforePrint(IntPtr handle, RECORD_TYPE type, double zoom, int printSizePixelWidth, int printSizePixelHeight);

        /// <summary>
        /// Both viewport sizes are written back by the native side.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int print_setupPDFReaderBeforeRender(IntPtr handle, int printSizePixelWidth, int printSizePixelHeight, ref int viewPortPixelWidth, ref int viewPortPixelHeight);
        #endregion
        #region Tags
        /// <summary>
        /// Unlike library_getTagByID, no release requirement is stated for this tag.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr library_getPurchasedTag(System.IntPtr handle);

        /// <summary>
        /// Unlike library_getTagByID, no release requirement is stated for this tag.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr library_getBorrowedTag(System.IntPtr handle);
        #endregion

        #region Fulfillment Type
        /// <summary>
        /// addTag is passed as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern FULFILLMENT_TYPE record_getFulfillmentType(System.IntPtr handle, IntPtr purchasedTagHandle, IntPtr borrowedTagHandle, System.Boolean addTag);
        #endregion

        #region Device Provider
        /// <summary>
        /// The index is zero-based. The result is a provider handle.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr deviceProvider_getProvider(uint index);

        /// <summary>
        /// This uses the byte[] plus ref size pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void deviceProvider_getIdentifier(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// The index is zero-based within the provider.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr deviceProvider_getDevice(IntPtr handle, uint index);

        /// <summary>
        /// This returns a signed int.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int deviceProvider_getIndex(IntPtr handle);
        #endregion

        #region Device
        /// <summary>
        /// This returns a signed int.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int device_getIndex(IntPtr handle);

        /// <summary>
        /// This returns the provider handle that owns the device.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr device_getProvider(IntPtr handle);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void device_getDeviceName(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void device_getDeviceType(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void device_getVersionInfo(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// The return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool device_isTrusted(IntPtr handle);

        /// <summary>
        /// The index is zero-based within the device.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr device_getPartition(IntPtr handle, uint index);
        #endregion
        #region Partition
        /// <summary>
        /// This returns a signed int.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern int partition_getIndex(IntPtr handle);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void partition_getPartitionName(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void partition_getPartitionType(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void partition_getRootURL(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void partition_getDocumentFolderURL(IntPtr handle, byte[] value, ref uint valueSize);

        /// <summary>
        /// This returns a library handle of the same kind the library_ functions take.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr partition_loadLibrary(IntPtr handle);

        /// <summary>
        /// This returns the device handle that owns the partition.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr partition_getDevice(IntPtr handle);
        #endregion

        #region Device Provider
        /// <summary>
        /// rootURL uses ANSI marshaling. The bool return marshals as a 4-byte BOOL.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool deviceProvider_unmountRemovablePartition(string rootURL);
        #endregion

        #region copy
        /// <summary>
        /// Keep the delegate referenced until copy_releaseWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr copy_createWorkflow(MulticastDelegate callback);

        /// <summary>
        /// This pairs with copy_createWorkflow.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void copy_releaseWorkflow(IntPtr handle);

        /// <summary>
        /// src, dst and tag are borrowed handles. The outcome arrives through the callback.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void copy_start(IntPtr handle, IntPtr src, IntPtr dst, IntPtr tag);

        /// <summary>
        /// The meaning of param1 and param2 depends on the action.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void copy_updateState(IntPtr handle, COPY_USER_ACTION action, IntPtr param1, IntPtr param2);
        #endregion


        #region Vendor

        /// <summary>
        /// This returns a vendor list handle. No release call for it is declared here.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr vendorID_create();

        /// <summary>
        /// Both delegates are marshaled to function pointers. If loading finishes after this call
        /// returns, keep both referenced until then.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void vendorID_loadVendorList(IntPtr handle, MulticastDelegate successCallback, MulticastDelegate errorCallback);

        /// <summary>
        /// The return marshals as a 4-byte BOOL. Read the count only once this is true.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern bool vendorID_isLoaded(IntPtr handle);

        /// <summary>
        /// Valid indexes run from 0 to count - 1.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern uint vendorID_getVendorCount(IntPtr handle);

        /// <summary>
        /// The index must be below vendorID_getVendorCount.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern IntPtr vendorID_getVendorItem(IntPtr handle, uint index);

        /// <summary>
        /// The uuid uses ANSI marshaling.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr vendorID_getVendorItemByUUID(IntPtr handle, string uuid);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void vendorItem_getMethod(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void vendorItem_getNodeId(IntPtr handle, byte[] buffer, ref uint size);

        /// <summary>
        /// This uses the buffer pattern.
        /// </summary>
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void vendorItem_getName(IntPtr handle, byte[] buffer, ref uint size);
        #endregion
        // Description: Get the short version infomation of RMSDK (i.e. DRMEngine).
        // Parameters:
        // buffer: On return, the variable it points to receives the buffer. The application supplies the size of the buffer. The pointer points to a variable that contains the maximum count, in bytes, of the buffer pointed to by buffer. Upon success, it will be the actual size of the buffer. 
        // buffer_size: Points to a variable that specifies the size, in character, of the buffer. 
        [DllImport("rmsdk_wrapper.dll")]
        public static extern void de_getShortVersionInfo(byte[] buffer, ref uint bufferSize);
    }
}
