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
		/// The acsm string is sent to the native side as a BSTR. Its content is handed on unchanged
		/// by this wrapper.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		public virtual extern void Init([In, MarshalAs(UnmanagedType.BStr)] string acsm);
		/// <summary>
		/// Dispose has no DispId, so scripting clients that use only IDispatch cannot call it by
		/// dispatch ID.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Dispose();
	}
}
