/*
 * Wraps the COM request object with the Guid below and exposes only the members the request
 * classes share: Cancel, the error state, the Synchronous flag, Dispose and the two request
 * events. Unlike its sibling classes it has no Init, and its type-library flags omit FCanCreate.
 */
namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	[ComImport]
	[Guid("F3E164BF-C140-41D8-9B84-02C0E6880F5A")]
	[ComSourceInterfaces("Dalrifen.BookEngine._IDRMRequestEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DRMRequestClass : IDRMRequest, DRMRequest, _IDRMRequestEvents_Event, IDisposable
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern void Cancel();
		/// <summary>
		/// HasErrors and ErrorCode use DispIds 11 and 12, as they do in the deactivation,
		/// fulfillment and account-sync request classes.
		/// </summary>
		[DispId(11)]
		public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
		[DispId(12)]
		public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
		[DispId(13)]
		public virtual extern bool Synchronous { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] [param: In] set; }
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Dispose();
		public virtual extern event _IDRMRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
		public virtual extern event _IDRMRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
	}
}
