/*
 * Wraps a COM EPUB renderer that draws into an assigned Surface and reports changes through six
 * events tied to _IRendererEvents. Position is held as a double: Scroll can be read, written, or
 * moved by ScrollBy, and ScreenExtent and EndPosition are read alongside it. PageCount and
 * CurrentPage give whole page numbers. Hit testing goes through GetVisualObject, with
 * IsObjectVisible and TryMerge working on the objects it returns.
 */
namespace Dalrifen.BookEngine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	
	[ComImport]
	[Guid("35CFC0A5-B636-4270-AB89-A68F6C963688")]
	[ComSourceInterfaces("Dalrifen.BookEngine._IRendererEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	
	public class EpubRendererClass : IEpubRenderer, EpubRenderer, _IRendererEvents_Event, IDisposable
	{
		// Methods

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		public virtual extern void ScrollBy([In] double delta);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern void UpdateScreenSize();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		public virtual extern void RenderScreen();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		public virtual extern void NavigateTo([In, MarshalAs(UnmanagedType.Interface)] INavigatable _navigatable);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		public virtual extern void OnMouseEvent([In, MarshalAs(UnmanagedType.Interface)] MouseEvent evt);
		/// <summary>
		/// Colors are passed as a raw uint for each HighlightType; they are read through DispId 11
		/// and written through DispId 12.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(11)]
		public virtual extern uint getHighlightColor([In] HighlightType hlType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		public virtual extern void setHighlightColor([In] HighlightType hlType, [In] uint color);
		/// <summary>
		/// Callers that omit length send 80 for it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(15)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetTextFromPage([In] double pagePosition, [In] int length = 80);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x10)]
		public virtual extern bool IsObjectVisible([In, MarshalAs(UnmanagedType.Interface)] IVisualObject obj);
		/// <summary>
		/// Takes integer x and y coordinates and a VisualObjectTypes filter, and returns an
		/// IVisualObject of the kind that IsObjectVisible and TryMerge accept.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x11)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IVisualObject GetVisualObject([In] int x, [In] int y, [In] VisualObjectTypes types);
		/// <summary>
		/// Reports its outcome for the pair lhs and rhs as a bool.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x12)]
		public virtual extern bool TryMerge([In, MarshalAs(UnmanagedType.Interface)] IVisualObject lhs, [In, MarshalAs(UnmanagedType.Interface)] IVisualObject rhs);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x13)]
		public virtual extern void Suspend();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		public virtual extern void Resume();
		/// <summary>
		/// The four margins are given in the order top, Right, bottom, Left, which runs clockwise
		/// from the top.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x1a)]
		public virtual extern void SetMargins([In] int top, [In] int Right, [In] int bottom, [In] int Left);
		/// <summary>
		/// tipo is a raw int, because no enum limits which media types can be passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0x1b)]
		public virtual extern void SetCSSMediaType([In] int tipo);
		/// <summary>
		/// Scroll, ScreenExtent and EndPosition are doubles; only Scroll has a setter, and the
		/// other two are read-only.
		/// </summary>
		[DispId(1)]
		public virtual extern double Scroll { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] [param: In] set; }
		[DispId(2)]
		public virtual extern double ScreenExtent { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] get; }
		[DispId(3)]
		public virtual extern double EndPosition { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] get; }
		[DispId(21)]
		public virtual extern int PageCount { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(21)] get; }
		[DispId(22)]
		public virtual extern int CurrentPage { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(22)] get; }
		[DispId(23)]
		public virtual extern Selection Selection { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(23)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		/// <summary>
		/// Surface and BookmarkIcon are write-only. BookmarkIcon is declared int but carries the
		/// INT_PTR alias for the COM side.
		/// </summary>
		[DispId(24)]
		public virtual extern ISurface Surface { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(24)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
		[DispId(25)]
		public virtual extern int BookmarkIcon { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(25)] [param: In, ComAliasName("Dalrifen.BookEngine.INT_PTR")] set; }
		[DispId(29)]
		public virtual extern double FontSize { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(29)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(29)] [param: In] set; }
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Dispose();
		/// <summary>
		/// These six events are extern, and the runtime binds them to the _IRendererEvents source
		/// interface named on the class.
		/// </summary>
		public virtual extern event _IRendererEvents_OnScreenChangedEventHandler OnScreenChanged;
		public virtual extern event _IRendererEvents_OnScrollChangedEventHandler OnScrollChanged;
		public virtual extern event _IRendererEvents_OnPageChangedEventHandler OnPageChanged;
		public virtual extern event _IRendererEvents_OnFitChangedEventHandler OnFitChanged;
		public virtual extern event _IRendererEvents_OnLinkRequestedEventHandler OnLinkRequested;
		public virtual extern event _IRendererEvents_OnSelectionChangedEventHandler OnSelectionChanged;
  }

}
