/*
 * Wraps a COM object with a single member, Dispose, which is called through DispId 0x60020000
 * rather than a small number.
 */
namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	[ComImport]
	[Guid("5EF8DB3E-5537-494D-9ACC-0E99474E1C07")]
	[ClassInterface(ClassInterfaceType.None)]
	
	public class DisposableClass : IDisposable, Disposable
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x60020000)]
		public virtual extern void Dispose();
	}
}
