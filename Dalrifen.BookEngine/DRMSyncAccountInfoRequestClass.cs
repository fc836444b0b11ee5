/*
 * Wraps the COM object that fetches account information; the FCanCreate flag lets it be
 * constructed directly. Its members match the deactivation request one for one, with the same
 * DispIds, so the same code can drive both. Progress and completion come through the two events,
 * which the runtime binds to the _IDRMRequestEvents source interface.
 */
namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	///<summary>
	///<para>
	///This object class allows you to fetch the account information from an ACS server.
	///</para>
	///</summary>

	[ComImport]
	[Guid("17B69E12-4D85-4D31-A7DD-81F383BE1FA2")]
	[ComSourceInterfaces("Dalrifen.BookEngine._IDRMRequestEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class DRMSyncAccountInfoRequestClass : IDRMSyncAccountInfoRequest, DRMSyncAccountInfoRequest, _IDRMRequestEvents_Event, IDisposable
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern void Cancel();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		public virtual extern void Init();
		[DispId(11)]
		public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
		[DispId(12)]
		public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
		/// <summary>
		/// Synchronous is the only member here with a setter; its getter and setter share DispId
		/// 13.
		/// </summary>
		[DispId(13)]
		public virtual extern bool Synchronous { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] [param: In] set; }
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Dispose();
		public virtual extern event _IDRMRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
		public virtual extern event _IDRMRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
	}
}
