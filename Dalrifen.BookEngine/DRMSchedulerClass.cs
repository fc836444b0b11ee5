namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	///<summary>
	///<para>Allows you to specify the order in which ACS operations are performed.
	/// </para>
	///</summary>
	
	[ComImport]
	[Guid("C0988665-63CA-4B29-883F-AD2105592EE3")]
	[ClassInterface(ClassInterfaceType.None)]

	public class DRMSchedulerClass : IDRMScheduler, DRMScheduler
	{
		// Methods

		///<summary>
		///Call to add the request to the priority queue. 
		///</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern void ScheduleRequest([In, MarshalAs(UnmanagedType.Interface)] DRMRequest request);
		///<summary>Executes the highest priority Request.
		///</summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void ProcessRequests();
	}
}
