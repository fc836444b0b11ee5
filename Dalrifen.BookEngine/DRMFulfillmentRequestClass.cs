/*
 * Wraps the COM fulfillment request object named by the Guid below. The caller passes the acsm
 * text to Init and reads the outcome back through the string properties, each marshaled as a BSTR.
 * Cancel, HasErrors, ErrorCode and Synchronous use DispIds 6, 11, 12 and 13, the same as in the
 * other request classes, so code can treat them alike through those members. Progress and
 * completion are raised through the events bound to _IDRMRequestEvents.
 */
namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	///<summary>
	///<para>This object class allows you to fulfill an acquisition link into an ACS fulfillment license.</para>
	///</summary>

	[ComImport]
	[Guid("0CD298DD-BD73-4000-8C78-77D1B3DA0970")]
	[ComSourceInterfaces("Dalrifen.BookEngine._IDRMRequestEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class DRMFulfillmentRequestClass : IDRMFulfillmentRequest, DRMFulfillmentRequest, _IDRMRequestEvents_Event, IDisposable
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern void Cancel();
		/// <summary>
		/// The acsm argument is marshaled in as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		public virtual extern void Init([In, MarshalAs(UnmanagedType.BStr)] string acsm);
		[DispId(11)]
		public virtual extern bool HasErrors { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(11)] get; }
		[DispId(12)]
		public virtual extern Errors ErrorCode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12)] get; }
		[DispId(13)]
		public virtual extern bool Synchronous { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(13)] [param: In] set; }
		/// <summary>
		/// BookPath, FulfillmentId, Returnable, Expiration and OperatorURL are read-only getters
		/// with DispIds 14 to 18. All of them return strings, Returnable and Expiration included,
		/// so callers must parse those two themselves.
		/// </summary>
		[DispId(14)]
		public virtual extern string BookPath { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(15)]
		public virtual extern string FulfillmentId { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(15)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(16)]
		public virtual extern string Returnable { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(16)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(17)]
		public virtual extern string Expiration { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(17)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(18)]
		public virtual extern string OperatorURL { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(18)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Dispose();
		public virtual extern event _IDRMRequestEvents_OnRequestProgressEventHandler OnRequestProgress;
		public virtual extern event _IDRMRequestEvents_OnRequestCompleteEventHandler OnRequestComplete;
	}
}
