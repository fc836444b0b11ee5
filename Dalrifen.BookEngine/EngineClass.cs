/*
 * Wraps the book engine COM object and hands out its subsystems: the library, the DRM and cloud
 * schedulers, and the current activation, each returned as a COM interface.
 * DispatchBackgroundTasks is its only method, and the rest of its members are read-only getters.
 */
namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	///<summary>
	///This object is a required component for using the book engine.
	///</summary>
	[ComImport]
	[Guid("063DDE1C-7E76-4347-9C2D-AEB42B250F90")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	
	public class EngineClass : IEngine, Engine
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		public virtual extern void DispatchBackgroundTasks();
		/// <summary>
		/// These getters have no setters, so callers cannot replace the library, the schedulers or
		/// the activation through this class.
		/// </summary>
		[DispId(6)]
		public virtual extern Library Library { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(6)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(7)]
		public virtual extern DRMScheduler DRMScheduler { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(8)]
		public virtual extern CloudScheduler CloudScheduler { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(8)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(9)]
		public virtual extern DRMActivation CurrentActivation { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(9)] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
