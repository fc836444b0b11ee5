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
	}
}
