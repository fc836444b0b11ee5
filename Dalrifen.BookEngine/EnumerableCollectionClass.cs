namespace Dalrifen.BookEngine
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	///<summary>
	///<para>A Collection which implements the IEnumerator GetEnumerator method. This is required by
	/// COM/IDispatch to be usable from languages such as VB and JavaScript.
	/// </para>
	///</summary>
	[ComImport]
	[Guid("070AAF41-DB87-456F-A6D7-E8AC56D1BA17")]
	[ClassInterface(ClassInterfaceType.None)]
	
	public class EnumerableCollectionClass : IEnumerable, EnumerableCollection
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern IEnumerator GetEnumerator();
	}
}
