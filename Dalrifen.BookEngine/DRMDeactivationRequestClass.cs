/*
 * Wraps a COM deactivation request object, created from the Guid below because its type library
 * marks it creatable. Each extern member is forwarded to that object by its DispId. Progress and
 * completion arrive through the two events, which the runtime binds to the _IDRMRequestEvents
 * source interface named on the class.
 */
namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	[ComImport]
	[Guid("A2D7D0B8-B1A7-4B88-A1FC-DEB04284B811")]
	[ComSourceInterfaces("Dalrifen.BookEngine._IDRMRequestEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class DRMDeactivationRequestClass : IDRMDeactivationRequest, DRMDeactivationRequest, _IDRMRequestEvents_Event, IDisposable
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern void Cancel();
		/// <summary>
		/// Init takes no arguments here, unlike the fulfillment request's Init, which takes an acsm
		/// string; both use DispId 10.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		public virtual extern void Init();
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
