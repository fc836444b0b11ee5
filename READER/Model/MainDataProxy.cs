/*
 * Wraps the native reading SDK as a single application-wide model. It sets up the SDK once, when
 * the static instance is created. From then on it receives every SDK notification through one
 * callback, RMSDKCallBack. That callback keeps the library, book, tag and device collections on
 * ApplicationVO in line with the SDK, then raises the matching .NET event for the view layer.
 * Callers use the public methods to add or copy books, open a reader for a record or a bare file,
 * and list external devices and their partitions. Helper proxies are created lazily the first time
 * they are read. Messages this class does not handle itself go to the active reader and print
 * proxies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using READER.Model.Events;
using READER.Model.VO;
using READER.Model.Utils;
using System.Windows.Forms;
using System.Windows;
using READER.LocalResources;
using READER.View.Dialogs;
using READER.ViewModel.Dialogs;
using READER.View.Windows;
using READER.View;
using READER.Properties;

namespace READER.Model
{
    /// <summary>
    /// Singleton facade over the SDK. The constructor is protected and the only instance is
    /// _instance, so SDK initialisation and callback registration happen once per process.
    /// </summary>
    public class MainDataProxy : DataProxy
    {
        /// <summary>
        /// Raised when a library is first loaded by the SDK, and also when a caller selects or
        /// switches the current library.
        /// </summary>
        public event EventHandler<DeviceLibraryEventArgs> LibraryLoaded;
        public event EventHandler<BookRecordEventArgs> BookRecordAdded;
        public event EventHandler<BookRecordEventArgs> BookRecordRemoved;
        public event EventHandler<ReaderEventArgs> ReaderClosed;

        public event EventHandler<TagEventArgs> TagAdded;
        public event EventHandler<TagEventArgs> TagRemoved;
        public event EventHandler<TagEventArgs> TagChanged;

        public event EventHandler<DeviceEventArgs> DeviceAdded;
        public event EventHandler<DeviceEventArgs> DeviceRemoved;
        public event EventHandler<PartitionEventArgs> PartitionRemoved;

        /// <summary>
        /// Returns the instance built by the static field initialiser, so the first access to this
        /// type runs the whole SDK start-up in the constructor.
        /// </summary>
        public static MainDataProxy Instance { get { return _instance; } }
        /// <summary>
        /// Holds the reader proxy for the book currently open. It is replaced each time InitReader
        /// or InitReaderWithBookPath runs, and RMSDKCallBack forwards unhandled messages to it.
        /// </summary>
        public ReaderDataProxy MainReaderDataProxy { get; private set; }
        /// <summary>
        /// Created on first read and reused afterwards. The same pattern is used for the
        /// permission, copy, vendor, DRM and cloud-sync proxies.
        /// </summary>
        public FulfillmentDataProxy FulfillmentDataProxy
        {
            get
            {
                if (_fulfillmentDataProxy == null)
                {
                    _fulfillmentDataProxy = new FulfillmentDataProxy();
                }
                return _fulfillmentDataProxy;
            }
        }
        public PermissionDataProxy PermissionDataProxy
        {
            get
            {
                if (_permissionDataProxy == null)
                {
                    _permissionDataProxy = new PermissionDataProxy();
                }
                return _permissionDataProxy;
            }
        }
        public CopyDataProxy CopyDataProxy
        {
            get
            {
                if (_copyDataProxy == null)
                {
                    _copyDataProxy = new CopyDataProxy();
                }
                return _copyDataProxy;
            }
        }
        /// <summary>
        /// The constructor reads this property to fill _vendorList, so the vendor proxy always
        /// exists once the singleton has been built.
        /// </summary>
        public VendorDataProxy VendorDataProxy
        {
            get
            {
                if (_vendorDataProxy == null)
                {
                    _vendorDataProxy = new VendorDataProxy();
                }
                return _vendorDataProxy;
            }
        }
        /// <summary>
        /// Created eagerly, unlike the lazily created proxies. CleanUp disposes it, and the default
        /// branch of RMSDKCallBack forwards messages to it while a print job has a PrintVO.
        /// </summary>
        public PrintDataProxy PrintDataProxy = new PrintDataProxy();
        public PreferencesDataProxy _preferencesDataProxy = PreferencesDataProxy.Instance;
        
        #region Data Proxies
        /// <summary>
        /// Data proxy for DRM operations.
        /// </summary>
        private DRMDataProxy _drmDataProxy = null;
        private CloudSyncDataProxy _cloudSyncDataProxy = null;
        
        #endregion

        /// <summary>
        /// List of Device information retrieved.
        /// </summary>
        private ObservableCollection<DeviceVO> _deviceList = null;

        /// <summary>
        /// List of Vendor information retrieved.
        /// </summary>
        private ObservableCollection<VendorVO> _vendorList = null;
        private FulfillmentDataProxy _fulfillmentDataProxy = null;
        private PermissionDataProxy _permissionDataProxy = null;
        private CopyDataProxy _copyDataProxy = null;
        private VendorDataProxy _vendorDataProxy = null;

        public bool isBackingToLibrary = false;

        private static MainDataProxy _instance = new MainDataProxy();
        /// <summary>
        /// The native side calls this delegate with the stdcall convention. It receives a message
        /// type and two pointer-sized arguments whose meaning depends on the message.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void CallBackDelegate(MSG_TYPE msg, IntPtr param1, IntPtr param2);
        /// <summary>
        /// Keeps a managed reference to the delegate passed to rmsdk_setCallBack. Without it, the
        /// garbage collector could reclaim the delegate while native code still holds its function
        /// pointer.
        /// </summary>
        private CallBackDelegate _callback;

        private string _versionInfo;


        /// <summary>
        /// Order matters here. The version is set and rmsdk_init is called before any other SDK
        /// query. The callback is registered only after the version string is read, and the vendor
        /// list is taken last.
        /// </summary>
        protected MainDataProxy()
        {
            _data = ApplicationVO.CreateApplicationVO();

            // Builds the SDK resource root as the application base folder plus "resources" and a
            // trailing separator. It is then passed to rmsdk_init as UTF-8 bytes.
            string assemblyFolder = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            assemblyFolder += "resources" + Path.DirectorySeparatorChar;

            byte[] cfi_rootURL = System.Text.Encoding.UTF8.GetBytes(assemblyFolder);

            RMSDK_API.rmsdk_setVersion(RecursosApp.nombreApp, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            // The return code of rmsdk_init is stored but not inspected, so construction continues
            // whatever the SDK reports.
            RET_CODE retCode = RMSDK_API.rmsdk_init(cfi_rootURL);

            _versionInfo = ModelUtils.GetMutableString(
                (byte[] buffer, ref uint size) =>
                {
                    RMSDK_API.de_getVersionInfo(buffer, ref size);
                });

            // The delegate is assigned to _callback inside the same expression that registers it,
            // so the field and the native registration always refer to the same object.
            RMSDK_API.rmsdk_setCallBack(_callback = new CallBackDelegate(RMSDKCallBack));
            
            _vendorList = VendorDataProxy.VendorList;
        }

        /// <summary>
        /// Asks the SDK to load the library with a null handle argument and reports only success or
        /// failure. The library itself reaches this class later, through the LIBRARY_LOADED message
        /// in RMSDKCallBack.
        /// </summary>
        public bool LoadLibrary()
        {
            IntPtr libraryHandle;
            RET_CODE retCode = RMSDK_API.library_load(IntPtr.Zero, out libraryHandle);

            return retCode == RET_CODE.SUCCESS;
        }

        /// <summary>
        /// Validates a file and asks the SDK to add it to the primary library. It returns true on
        /// success, and also for the user-not-activated case after showing that dialog. Every other
        /// outcome shows a dialog and returns false. BookList is not touched here; records are
        /// added to it in the LIBRARY_RECORD_ADDED branch of RMSDKCallBack.
        /// </summary>
        public bool AddBookRecord(DeviceLibraryVO libvo, string filePath)
        {
            // Files whose type cannot be recognised are rejected before the SDK is called.
            RECORD_TYPE type = ModelUtils.GetBookType(filePath);
            if (type == RECORD_TYPE.UNKNOWN)
            {
                DialogFactory.AddInvalidTypeBook();
                return false;
            }

            var bookName = ModelUtils.GetFileName(filePath);
            // Resolves the primary library's document folder to a plain path. CheckFileValid then
            // tests the book's file name against that folder.
            var rawPath = ModelUtils.GetRawPath(ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
            {
                RMSDK_API.library_getDocumentFolderURL(GetPrimaryLibrary().Handle, buffer, ref size);
            }));
            // An empty file name is rejected without calling CheckFileValid.
            if (bookName == "" || !ModelUtils.CheckFileValid(bookName, rawPath))
            {
                DialogFactory.AddInvalidNameBook(bookName);
                return false;
            }

            byte[] filePathBytes = System.Text.Encoding.UTF8.GetBytes(filePath);
            RET_CODE retCode = RMSDK_API.library_addRecord(GetPrimaryLibrary().Handle, filePathBytes, type);
            // A duplicate record only shows a dialog when AddBookDialogViewModel.isShowDialog is
            // true. Either way the method returns false.
            if (retCode == RET_CODE.RECORD_EXISTS)
            {
                if (AddBookDialogViewModel.isShowDialog == true)
                {
                    DialogFactory.AddExistBook(ModelUtils.GetFileName(filePath));
                }

            }
            else if (retCode == RET_CODE.RET_RECORD_PASSWORD_PROTECTED)
            {
                DialogFactory.AddPasswordProtectedBook();
            }
            else if (retCode == RET_CODE.RET_RECORD_CORE_NO_LOAN_TOKENS_FOUND)
            {
                DialogFactory.AddTransferLoanBook();
            }
            else if (retCode == RET_CODE.RET_RECORD_CORE_LOAN_NOT_ON_RECORD)
            {
                DialogFactory.AddReturnedBook();
            }
            else if (retCode == RET_CODE.RET_RECORD_CORE_USER_NOT_ACTIVATED)
            {
                DialogFactory.AddUserNotActivatedBook(ModelUtils.GetFileName(filePath));
                return true;
            }
            else if (retCode != RET_CODE.SUCCESS)
            {
                DialogFactory.AddErrorBook();
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the record through its own library handle. No local collection is changed here;
        /// the LIBRARY_RECORD_REMOVED branch of RMSDKCallBack removes the book and raises
        /// BookRecordRemoved.
        /// </summary>
        public void RemoveBookRecord(DeviceLibraryVO libvo, BookRecordVO bookrecord)
        {
            RMSDK_API.library_removeRecord(bookrecord.LibHandle, bookrecord.Handle);
        }

        /// <summary>
        /// Picks a reader proxy by record type: EPUB or PDF. Any other type clears
        /// MainReaderDataProxy and returns false. The ReaderClosed handler is attached, and the
        /// book is added to the primary library's recent list, only after Init succeeds.
        /// </summary>
        public bool InitReader(BookRecordVO book)
        {
            if (book.Type == RECORD_TYPE.EPUB)
            {
                MainReaderDataProxy = new EpubReaderDataProxy();
            }
            else if (book.Type == RECORD_TYPE.PDF)
            {
                MainReaderDataProxy = new PdfReaderDataProxy();
            }
            else
            {
                MainReaderDataProxy = null;
                return false;
            }

            if (!MainReaderDataProxy.Init(book))
            {
                return false;
            }

            MainReaderDataProxy.ReaderClosed += This_OnReaderClosed;
            GetPrimaryLibrary().AddBookToRecentReadBookList(book);
            return true;
        }

        /// <summary>
        /// Returns the first library whose Name is null. If none has a null name, it falls back to
        /// the first entry, so DeviceLibraryList must hold at least one library when this is
        /// called.
        /// </summary>
        public DeviceLibraryVO GetPrimaryLibrary()
        {
            foreach (var lib in ApplicationVO.DeviceLibraryList)
            {
                if (lib.Name == null)
                    return lib;
            }
            return ApplicationVO.DeviceLibraryList[0];
        }
        /// <summary>
        /// Intializes the Reader when the device resource is null
        /// </summary>
        public BookRecordVO InitReaderWithBookPath(string bookPath)
        {
            switch (ModelUtils.GetBookType(bookPath))
            {
                case RECORD_TYPE.EPUB:
                    MainReaderDataProxy = new EpubReaderDataProxy();
                    break;
                case RECORD_TYPE.PDF:
                    MainReaderDataProxy = new PdfReaderDataProxy();
                    break;
                default:
                    return null;
            }
            var book = new BookRecordVO(bookPath);
            if (!MainReaderDataProxy.Init(book))
            {
                return null;
            }
            MainReaderDataProxy.ReaderClosed += This_OnReaderClosed;
            return book;
        }

        /// <summary>
        /// Copies a book into the primary library's document folder and returns the destination
        /// path. On a copy failure it shows a message box and returns an empty string.
        /// </summary>
        public string CopyBookToLibrary(string bookPath)
        {
            string primaryPath = ModelUtils.GetRawPath(ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
            {
                RMSDK_API.library_getDocumentFolderURL(GetPrimaryLibrary().Handle, buffer, ref size);
            }));
            // The suffix length assumes ".epub" for EPUB files and a four-character extension such
            // as ".pdf" for everything else. For "book.pdf" the suffix is ".pdf".
            int suffixLength = ModelUtils.GetBookType(bookPath) == RECORD_TYPE.EPUB ? 5 : 4;
            string suffix = bookPath.Substring(bookPath.Length - suffixLength, suffixLength);
            string destPath = primaryPath + ModelUtils.GetFileName(bookPath);

            // While the target exists, the extension is cut off and STR_COPYFILESUFFIX is inserted
            // before it. For example, "book.pdf" becomes "book" + STR_COPYFILESUFFIX + ".pdf". If
            // that also exists, the suffix is added again, and so on until a free name is found.
            while (ModelUtils.CheckFileExist(destPath)) 
            {
                destPath = destPath.Substring(0, destPath.Length - suffixLength) + ModelRes.STR_COPYFILESUFFIX + suffix;            
            }

            try
            {
                // The overwrite flag is false. Together with the loop above, this means an
                // existing file in the library folder is never replaced.
                File.Copy(bookPath, destPath, false);
                return destPath;
            }
            catch (Exception) { System.Windows.MessageBox.Show("Copy Failed", "Error"); }
            return "";
        }

        /// <summary>
        /// Releases the application data and the print proxy, then shuts down the SDK with
        /// rmsdk_quit as the last step.
        /// </summary>
        public void CleanUp()
        {
            ApplicationVO.Dispose();
            PrintDataProxy.Dispose();
            RMSDK_API.rmsdk_quit();
        }

        /// <summary>
        /// Switches the current library and raises LibraryLoaded without refreshing its book list.
        /// SetCurrentLibrary is the variant that also refreshes the book list.
        /// </summary>
        public void SelectDeviceLibrary(DeviceLibraryVO deviceLibrary)
        {
            ApplicationVO.CurrentDeviceLibrary = deviceLibrary;
            LibraryLoaded(this, new DeviceLibraryEventArgs(deviceLibrary));
        }

        /// <summary>
        /// Runs for every notification the SDK sends. Each case reads param1 and param2 according
        /// to its message type. Library cases update ApplicationVO before raising the event, so
        /// handlers see the collections already changed.
        /// </summary>
        private void RMSDKCallBack(MSG_TYPE msg, IntPtr param1, IntPtr param2)
        {
            switch (msg)
            {
                case MSG_TYPE.RMSDK_WRAPPER_TRACE:
                    string logmsg = "";
                    try
                    {
                        // For trace messages, param1 points to an ANSI string that is only written
                        // to the console.
                        logmsg = Marshal.PtrToStringAnsi(param1);
                    }
                    catch (ArgumentException e) { Console.WriteLine(e.Message); }
                    if (logmsg != null)
                    {
                        Console.WriteLine(logmsg);
                    }
                    break;
                case MSG_TYPE.LIBRARY_LOADED:
                    Console.WriteLine("LIBRARY_LOADED");
                    IntPtr libHandle = param1;
                    // A library handle seen for the first time gets a DeviceLibraryVO, which
                    // becomes the current library. Its tags are loaded before its books, and then
                    // LibraryLoaded is raised. A library that is already known only has its book
                    // list refreshed, and no event is raised.
                    if (ApplicationVO.FindDeviceLibrary(libHandle) == null)
                    {
                        DeviceLibraryVO newLibrary = new DeviceLibraryVO(libHandle);
                        ApplicationVO.DeviceLibraryList.Add(newLibrary);

                        ApplicationVO.CurrentDeviceLibrary = newLibrary;

                        newLibrary.UpdateTagList();
                        newLibrary.UpdateBookList();

                        LibraryLoaded(this, new DeviceLibraryEventArgs(newLibrary));

                    }
                    else
                    {
                        DeviceLibraryVO existingLibrary = Instance.ApplicationVO.FindDeviceLibrary(libHandle);
                        existingLibrary.UpdateBookList();
                    }
                    break;
                case MSG_TYPE.LIBRARY_ERROR:
                    Console.WriteLine("LIBRARY_ERROR");
                    string msgError = "";
                    try
                    {
                        // For library errors, the message text comes from param2, not param1. An
                        // empty string is shown if it cannot be read.
                        msgError = Marshal.PtrToStringAnsi(param2);
                    }
                    catch(ArgumentException e) { Console.WriteLine(e.Message); }
                    DialogFactory.UnknownError(msgError);
                    break;

                case MSG_TYPE.LIBRARY_RECORD_ADDED:

                    Console.WriteLine("LIBRARY_RECORD_ADDED");
                    // param1 is the library handle and param2 the new record handle. The record is
                    // initialised and added to BookList before its metadata, permissions and tags
                    // are loaded. BookRecordAdded is raised last, once the book is fully
                    // populated.
                    libHandle = param1;
                    DeviceLibraryVO library3 = ApplicationVO.FindDeviceLibrary(libHandle);
                    IntPtr bookHandle = param2;
                    BookRecordVO createdBook = new BookRecordVO(bookHandle);
                    createdBook.InitData();
                    createdBook.LibHandle = libHandle;
                    library3.BookList.Add(createdBook);
                    createdBook.SetMetaData();
                    createdBook.LoadPermissionData();
                    createdBook.UpdateMetaData();

                    createdBook.SetTagList(libHandle);
                    createdBook.UpdateTagList();
                    // Lets the library set the book's permission state from the permission data
                    // loaded just above.
                    library3.AssignBookPermissionState(createdBook);

                    BookRecordAdded(this, new BookRecordEventArgs(library3, createdBook));
                    break;

                case MSG_TYPE.LIBRARY_RECORD_REMOVED:
                    Console.WriteLine("LIBRARY_RECORD_REMOVED");
                    libHandle = param1;
                    DeviceLibraryVO library = ApplicationVO.FindDeviceLibrary(libHandle);
                    bookHandle = param2;
                    // Looks up the local book by handle so that the same object can be removed and
                    // then passed in BookRecordRemoved.
                    BookRecordVO removedBook = library.FindBookRecord(bookHandle);
                    library.RemoveBook(removedBook);
                    BookRecordRemoved(this, new BookRecordEventArgs(library, removedBook));
                    break;

                case MSG_TYPE.LIBRARY_RECORD_CHANGED:
                    Console.WriteLine("LIBRARY_RECORD_CHANGED");
                    libHandle = param1;
                    DeviceLibraryVO library1 = ApplicationVO.FindDeviceLibrary(libHandle);
                    bookHandle = param2;
                    BookRecordVO changedBook = library1.FindBookRecord(bookHandle);

                    // Looks up the same library a second time to refresh the changed book's tags.
                    // Then the book raises its own content-changed event.
                    var lib = ApplicationVO.FindDeviceLibrary(libHandle);
                    lib.UpdateBookTagList(changedBook);

                    changedBook.DispatchContentChangedEvent();
                    break;

                case MSG_TYPE.LIBRARY_TAG_ADDED:
                    Console.WriteLine("LIBRARY_TAG_ADDED");

                    libHandle = param1;
                    DeviceLibraryVO library4 = ApplicationVO.FindDeviceLibrary(libHandle);
                    // The SDK's built-in purchased and borrowed tags are compared with the new tag
                    // handle. Those two are never added to the local tag list and never raise
                    // TagAdded.
                    IntPtr purchaseHandle = RMSDK_API.library_getPurchasedTag(libHandle);
                    IntPtr borrowHandle = RMSDK_API.library_getBorrowedTag(libHandle);

                    if (param2 != purchaseHandle && param2 != borrowHandle)
                    {
                        library4.AddTag(param2);
                        library4.AddTagName(param2);
                        TagAdded(this, new TagEventArgs(library4, library4.FindTag(param2)));
                    }
                    break;

                case MSG_TYPE.LIBRARY_TAG_CHANGED:
                    Console.WriteLine("LIBRARY_TAG_CHANGED");
                    libHandle = param1;
                    DeviceLibraryVO library2 = ApplicationVO.FindDeviceLibrary(libHandle);
                    // The new name is read from the SDK and written to both Name and AutoName of
                    // the existing local tag object.
                    string newName = library2.GetTagName(param2);
                    library2.FindTag(param2).Name = newName;
                    library2.FindTag(param2).AutoName = newName;

                    TagChanged(this, new TagEventArgs(library2, library2.FindTag(param2)));
                    break;

                case MSG_TYPE.LIBRARY_TAG_REMOVED:
                    Console.WriteLine("LIBRARY_TAG_REMOVED");

                    libHandle = param1;
                    DeviceLibraryVO library5 = ApplicationVO.FindDeviceLibrary(libHandle);
                    // TagRemoved is raised before DeleteTag, so FindTag still finds the tag and
                    // handlers receive the tag object being removed.
                    TagRemoved(this, new TagEventArgs(library5, library5.FindTag(param2)));
                    library5.DeleteTag(param2);
                    break;

                case MSG_TYPE.LIBRARY_RECORD_THUMBNAIL_CHANGED:
                    break;

                case MSG_TYPE.LIBSYNC_DWNLD_START:
                    break;

                case MSG_TYPE.LIBSYNC_DWNLD_PROGRESS:
                case MSG_TYPE.LIBSYNC_LICWRITE_PROGRESS:
                    {
                        // param1 points to a LibSyncRec naming the library and record, and param2
                        // points to a double. The double is scaled by 100, so a value of 0.25
                        // becomes 25 in SyncProgressPercentage.
                        LibSyncRec syncInfo = (LibSyncRec)Marshal.PtrToStructure(param1, typeof(LibSyncRec));
                        libHandle = syncInfo.libHandle;
                        DeviceLibraryVO lib2 = ApplicationVO.FindDeviceLibrary(libHandle);
                        bookHandle = syncInfo.recordHandle;
                        BookRecordVO book = lib2.FindBookRecord(bookHandle);
                        book.SyncProgressPercentage = (double)Marshal.PtrToStructure(param2, typeof(double)) * 100;
                    }
                    break;

                case MSG_TYPE.LIBSYNC_DWNLD_ERROR:
                    break;

                case MSG_TYPE.LIBSYNC_DWNLD_END:
                    break;
                case MSG_TYPE.LIBSYNC_OBJECTION_TO_AUTO_DOWNLOAD_BOOK:
                    // The SDK expects an answer written into the 32-bit integer at param1. It gets
                    // 1 when automatic download of synced books is enabled in the main window
                    // settings, and 0 otherwise.
                    Marshal.WriteInt32(param1, MainWindow.Instance._settings.AutomaticDownloadForSyncedBooks ? 1 : 0);
                    break;

                case MSG_TYPE.DEVICE_ADDED:
                    Console.WriteLine("DEVICE_ADDED");
                    // A non-null device handle is treated like a device found by FindDevices. Each
                    // of its partitions is reported through DeviceAdded.
                    if (param1 != IntPtr.Zero)
                        FindPartitions(param1);

                    break;

                case MSG_TYPE.DEVICE_REMOVED:
                    Console.WriteLine("DEVICE_REMOVED");
                    // The removed device is described by a DeviceVO with no name or root and a
                    // zero partition handle. Only the device handle in param1 identifies it to
                    // handlers.
                    DeviceRemoved(this, new DeviceEventArgs(new DeviceVO("Device", "", "", IntPtr.Zero, param1)));
                    break;

                case MSG_TYPE.DEVICE_PARTITION_REMOVED:
                    Console.WriteLine("DEVICE_PARTITION_REMOVED");
                    PartitionRemoved(this, new PartitionEventArgs(param1));
                    break;
                case MSG_TYPE.DEVICE_PARTITION_ADDED:
                    Console.WriteLine("DEVICE_PARTITION_ADDED");
                    // param1 is the partition handle. Name, root and type are read from it, and
                    // the device handle is derived from it.
                    if (param1 != IntPtr.Zero)
                    {

                        string partitionName = ModelUtils.GetMutableString((byte[] buffer, ref uint size) => {
                            RMSDK_API.partition_getPartitionName(param1, buffer, ref size);
                        });
                        var root = ModelUtils.GetMutableString((byte[] buffer, ref uint size) => {
                            RMSDK_API.partition_getRootURL(param1, buffer, ref size);
                        });
                        var partitionType = ModelUtils.GetMutableString((byte[] buffer, ref uint size) => {
                            RMSDK_API.partition_getPartitionType(param1, buffer, ref size);
                        });

                        var deviceHandle = RMSDK_API.partition_getDevice(param1);

                        // The name falls back in order: the partition name, then the device name,
                        // then STR_UNKNOWN. This is the same rule FindPartitions uses.
                        if (partitionName == "")
                            partitionName = ModelUtils.GetMutableString((byte[] buffer, ref uint size) => {
                                RMSDK_API.device_getDeviceName(deviceHandle, buffer, ref size);
                            });

                        if (partitionName == "")
                            partitionName = ModelRes.STR_UNKNOWN;

                        var deviceProviderIdentifier = ModelUtils.GetMutableString((byte[] buffer, ref uint size) => {
                            RMSDK_API.deviceProvider_getIdentifier(RMSDK_API.device_getProvider(RMSDK_API.partition_getDevice(param1)), buffer, ref size);
                        });

                        // Partitions belonging to the provider identified as "primary" raise no
                        // DeviceAdded event. FindDevices skips that provider the same way.
                        if (deviceProviderIdentifier == "primary")
                        {
                            // the primary device is not reported as an added device
                        }
                        else
                        {
                            DeviceAdded(this, new DeviceEventArgs(new DeviceVO("Device", partitionName, root, param1, deviceHandle)));
                        }
                    }
                    break;
                case MSG_TYPE.CREATE_NEW_WEBVIEW:
                    // param1 carries the URL as an ANSI string. The main window opens a web view
                    // for it here and closes one for it in REMOVE_WEBVIEW.
                    var url = Marshal.PtrToStringAnsi(param1);

                    MainWindow.CreateNewWebView(url);
                    break;
                case MSG_TYPE.REMOVE_WEBVIEW:
                    var URL = Marshal.PtrToStringAnsi(param1);
                    MainWindow.RemoveWebView(URL);
                    break;
                default:
                    // Any message not handled above goes to the reader proxy if a book is open,
                    // and to the print proxy if a print job exists. Both receive it when both are
                    // active.
                    if (MainReaderDataProxy != null && MainReaderDataProxy.ReaderVO != null) 
                    {
                        MainReaderDataProxy.HandleRMSDKMessage(msg, param1, param2);                        
                    }
                    if (PrintDataProxy != null && PrintDataProxy.PrintVO != null)
                    {
                        PrintDataProxy.HandleRMSDKMessage(msg, param1, param2);
                    }
                    break;
            }
        }

        /// <summary>
        /// Called once per opened reader. Books that have a library handle go back onto the primary
        /// library's recent list. The handler then detaches itself from MainReaderDataProxy before
        /// relaying ReaderClosed to this class's subscribers.
        /// </summary>
        private void This_OnReaderClosed(object sender, ReaderEventArgs e)
        {
            BookRecordVO book = (e.Reader.CurrentBook);
            if (book.Handle != IntPtr.Zero)
                GetPrimaryLibrary().AddBookToRecentReadBookList(book);
			
            MainReaderDataProxy.ReaderClosed -= This_OnReaderClosed;
            ReaderClosed(this, e);

        }

        /// <summary>
        /// Like SelectDeviceLibrary, but it refreshes the library's book list before raising
        /// LibraryLoaded.
        /// </summary>
        public void SetCurrentLibrary(DeviceLibraryVO deviceLibrary)
        {

            ApplicationVO.CurrentDeviceLibrary = deviceLibrary;
            deviceLibrary.UpdateBookList();

            LibraryLoaded(this, new DeviceLibraryEventArgs(deviceLibrary));
        }

        public DRMDataProxy DRMDataProxy
        {
            get
            {
                if (_drmDataProxy == null)
                {
                    _drmDataProxy = new DRMDataProxy();
                }

                return _drmDataProxy;
            }
        }

        public CloudSyncDataProxy CloudSyncDataProxy
        {
            get
            {
                if (_cloudSyncDataProxy == null)
                {
                    _cloudSyncDataProxy = new CloudSyncDataProxy();
                }

                return _cloudSyncDataProxy;
            }
        }

        #region Data Properties

        /// <summary>
        /// Hides the base property and returns the shared _data object cast to ApplicationVO, which
        /// the constructor created.
        /// </summary>
        public new ApplicationVO ApplicationVO
        {
            get { return (ApplicationVO)_data; }
        }

        public string VersionInfo
        {
            get { return _versionInfo; }
        }

        public ObservableCollection<VendorVO> VendorList
        {
            get { return _vendorList; }
        }

        /// <summary>
        /// Nothing in this class fills the list; it stays null until a caller assigns it through
        /// the setter.
        /// </summary>
        public ObservableCollection<DeviceVO> DeviceList
        {
            get
            {
                return _deviceList;
            }
            set
            {
                _deviceList = value;
            }
        }

        public DeviceLibraryVO CurrentLibrary
        {
            get { return ApplicationVO.CurrentDeviceLibrary; }
        }

        /// <summary>
        /// Reads through CurrentDeviceLibrary, so a current library must already be set.
        /// </summary>
        public BookRecordVO CurrentLibraryLastReadBook
        {
            get { return ApplicationVO.CurrentDeviceLibrary.LastReadBook; }
        }

        #endregion

        /// <summary>
        /// Walks the SDK's device providers by index from 0 until the SDK returns a zero handle. It
        /// searches every provider except "primary" for devices.
        /// </summary>
        public void FindDevices()
        {

            uint i = 0;
            IntPtr dpHandle = RMSDK_API.deviceProvider_getProvider(i);
            while (dpHandle != IntPtr.Zero)
            {
                string dpIdentifier = ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
                {
                    RMSDK_API.deviceProvider_getIdentifier(dpHandle, buffer, ref size);
                });

                if (dpIdentifier != "primary")
                {
                    FindDevices(dpHandle);
                }

                ++i;

                dpHandle = RMSDK_API.deviceProvider_getProvider(i);
            }

        }

        /// <summary>
        /// Walks one provider's devices by index until a zero handle. Only devices whose type
        /// string is "tethered" or "mobile" have their partitions listed.
        /// </summary>
        public void FindDevices(IntPtr dpHandle)
        {

            uint i = 0;
            IntPtr deviceHandle = RMSDK_API.deviceProvider_getDevice(dpHandle, i);
            while (deviceHandle != IntPtr.Zero)
            {
                string type = ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
                {
                    RMSDK_API.device_getDeviceType(deviceHandle, buffer, ref size);
                });
                if (type == "tethered" || type == "mobile")
                {
                    FindPartitions(deviceHandle);
                }

                ++i;

                deviceHandle = RMSDK_API.deviceProvider_getDevice(dpHandle, i);

            }

        }


        /// <summary>
        /// Raises DeviceAdded once for each partition of the device, enumerated by index until a
        /// zero handle. The partition name falls back to the device name, then to STR_UNKNOWN. The
        /// partition type is read but is not passed into DeviceVO.
        /// </summary>
        public void FindPartitions(IntPtr deviceHandle)
        {

            uint i = 0;
            IntPtr partitionHandle = RMSDK_API.device_getPartition(deviceHandle, i);

            while (partitionHandle != IntPtr.Zero)
            {

                var partitionName = ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
                {
                    RMSDK_API.partition_getPartitionName(partitionHandle, buffer, ref size);
                });

                var partitionType = ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
                {
                    RMSDK_API.partition_getPartitionType(partitionHandle, buffer, ref size);
                });

                var root = ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
                {
                    RMSDK_API.partition_getRootURL(partitionHandle, buffer, ref size);
                });

                if (partitionName == "")
                {
                    partitionName = ModelUtils.GetMutableString((byte[] buffer, ref uint size) =>
                    {
                        RMSDK_API.device_getDeviceName(deviceHandle, buffer, ref size);
                    });

                    if (partitionName == "")
                        partitionName = ModelRes.STR_UNKNOWN;
                }

                DeviceAdded(this, new DeviceEventArgs(new DeviceVO("Device", partitionName, root, partitionHandle, deviceHandle)));

                ++i;

                partitionHandle = RMSDK_API.device_getPartition(deviceHandle, i);
            }
        }
    }
}
