/*
 * Connects a book reader view to the active book renderer. View actions such as scrolling, paging,
 * fit, font size and mouse input go to the engine renderer, and renderer events come back to
 * update the view's scroll bar, page, fit and cursor. The current BookRendererPresentation is
 * replaced through the BookRenderer setter, which deactivates the old one and activates the new
 * one, so engine event subscriptions move with the renderer in use. Most entry points pass through
 * AcceptEvents, which fails while the renderer reports itself disabled or while a mouse event is
 * being dispatched. Stored configuration values are applied on activation and written back when
 * fit, font size or highlight color change.
 */
namespace DLReader.Presentation
{
  using System;
  using System.Drawing;
  using DLReader.Common;
  using DLReader.Logic;
  using DLReader.Presentation.Interfaces;
  using Dalrifen.BookEngine;

  /// <summary>
  /// Summary description for BookReaderPresenter.
  /// </summary>
  public partial class BookReaderPresenter
  {
    /// <summary>
    /// Scroll bar value last pushed to the view: the current page for EPUB, the engine scroll value
    /// otherwise. ScrollChanged subtracts it from a new bar value to get a relative ScrollBy step.
    /// </summary>
    private double lastScrollValue;
    private BookRendererPresentation bookRenderer;
    /// <summary>
    /// Cleared while the renderer reports itself disabled, for example while the book reports
    /// download progress, and for the duration of each mouse event dispatch.
    /// </summary>
    private bool acceptsEvents = true;
    /// <summary>
    /// Set when the engine reported a scroll change while the user was still dragging the bar, so
    /// the next ScrollChanged resynchronizes the bar instead of scrolling.
    /// </summary>
    private bool afterTracking = false;
    /// <summary>
    /// Set only by Deinit and never reset; while set, Deactivate fully deinitializes the outgoing
    /// renderer instead of just deactivating it.
    /// </summary>
    private bool deinitializing = false;
    private IBookReaderView bookReaderView;
    private IMainWindow mainView;
    private IAppConfiguration configuration;
    private Bitmap bookmarkIcon;

    public IBookReaderView BookReaderView {
      get { return bookReaderView; }
      set {
	bookReaderView = value;
      }
    }

    public IMainWindow MainView {
      get { return mainView; }
      set {
	mainView = value;
      }
    }

    public IAppConfiguration Configuration {
      get { return configuration; }
      set {
	configuration = value;
      }
    }

    public Bitmap BookmarkIcon {
      // Only Activate reads the icon, to hand it to each new renderer.
      private get { return bookmarkIcon; }
      set {
	bookmarkIcon = value;
      }
    }

    public bool IsPdf
    {
      // False when there is no renderer, because the as-cast of null yields null.
      get { return this.Renderer as PdfRenderer != null; }
    }

    public bool IsEpub
    {
      get { return this.Renderer as EpubRenderer != null; }
    }

    public Selection Selection
    {
      get { return this.Renderer.Selection; }
    }

    public void UpdateSize()
    {
      if (HasRenderer && AcceptEvents())
      {
        // The renderer is handed the view's current surface again, so it can follow the view after
        // a resize.
        this.Renderer.Surface = this.BookReaderView.Surface;
      }
    }

    public void SetFit(FitTypes fitType)
    {
      if (this.IsPdf == true && AcceptEvents() == true)
      {
        PdfRenderer renderer = this.Renderer as PdfRenderer;
        renderer.Fit = FitTypesToEngine(fitType);
        // Reading Fit back after setting it means the configuration and the view store the fit the
        // engine actually holds, not just the one requested.
        FitTypes presenterFit = FitTypesToPresenter(renderer.Fit);

        this.Configuration.BookFitType = presenterFit;
        this.BookReaderView.Fit = presenterFit;
      }
    }

    public void ChangeFontSize(double newSize)
    {
      if (this.IsEpub == true && AcceptEvents() == true)
      {
        EpubRenderer renderer = this.Renderer as EpubRenderer;
        // The renderer is touched only when the size differs, but the configuration and the view
        // are updated in every case.
        if (renderer.FontSize != newSize)
        {
          renderer.FontSize = newSize;
        }
        this.Configuration.BookFontSize = newSize;
        OnFontSizeChanged(newSize);
      }
    }

    public void ChangeBkColor(Color color)
    {
      if (this.IsPdf == true && AcceptEvents() == true)
      {
        //
        // Inside engine colors are stored in format COLORREF (BGR 0x00BBGGRR:
        // 00-byte, BB-blue byte, GG-green byte, RR-red byte)
        // We need it in ordinary ARGB .Net representation
        //
        uint engineColor = ColorToColorref(color);

        PdfRenderer renderer = this.Renderer as PdfRenderer;
        if (renderer.BkColor != engineColor)
        {
          renderer.BkColor = engineColor;
        }
      }
    }

    public Color BookmarkHighlightColor
    {
      get
      {
        //
        // Get highlight color from engine and convert it from internal format
        // ARGB (4 bytes: AARRGGBB, where AA-alpha, RR-red, GG-green, BB-blue)
        // to .Net representation.
        //
        return Color.FromArgb
        (
          (int)this.Renderer.getHighlightColor(HighlightType.Annotation)
        );
      }
      set
      {
        //
        // Configuration and engine store and use colors in ARGB internal format.
        // No conversion needed.
        //
        this.Configuration.HighlightColor = value.ToArgb();
        this.Renderer.setHighlightColor(HighlightType.Annotation, (uint)value.ToArgb());
      }
    }

    public void GotoPage(int page)
    {
      if (HasRenderer == true && AcceptEvents() == true)
      {
        // When the requested page is already current, the view's page is set directly. The view is
        // then brought in line without relying on a page-changed event from the engine.
        if (this.Renderer.CurrentPage == page)
        {
          OnRendererPageChanged(page);
        }

        this.Renderer.Scroll = page;
      }
    }

    public void ScrollChanged(double pagePos)
    {
      if (HasRenderer == false || AcceptEvents() == false)
	return;

      // Three cases. While the user drags, the renderer jumps to the absolute bar position. Right
      // after a drag that saw an engine scroll event, the bar is resynced from the renderer.
      // Otherwise the renderer scrolls by the difference from the last value.
      if (this.BookReaderView.Scroll.InProgress == true)
      {
        this.Renderer.Scroll = pagePos;
      }
      else if (this.afterTracking == true)
      {
        OnRendererScrollChanged(
          this.Renderer.EndPosition,
          this.Renderer.Scroll,
          this.Renderer.ScreenExtent
        );
      }
      else
      {
        // Example: lastScrollValue 3 and pagePos 5 give ScrollBy(2).
        this.Renderer.ScrollBy(pagePos - this.lastScrollValue);
      }
    }

    public void OnMouseDown(int x, int y)
    {
      // The returned event is used only so it gets disposed; it is null when input is rejected,
      // which the using statement allows.
      using (MouseEvent mouseEvent = this.ProcessMouseEvent(
        MouseEventType.Down, x, y, ModifierFlags.NoModifier))
      {
      }
    }

    public void OnMouseUp(int x, int y)
    {
      using (MouseEvent mouseEvent = this.ProcessMouseEvent(
        MouseEventType.Up, x, y, ModifierFlags.NoModifier))
      {
      }
    }

    public void OnMouseMove(int x, int y, bool leftButtonPressed)
    {
      // A move with the left button held is sent to the engine as a Shift-modified move.
      using (MouseEvent mouseEvent = this.ProcessMouseEvent(
        MouseEventType.Move,
        x,
        y,
        (leftButtonPressed == true) ? ModifierFlags.Shift : ModifierFlags.NoModifier))
      {
        // Null means the event was rejected and never reached the engine, so the cursor is left as
        // it is.
        if (mouseEvent == null)
          return;

        MouseInfo mouseInfo = mouseEvent.MouseInfo;
        BookReaderView.CursorType = mouseInfo.CursorType;
      }
    }

    public BookmarkPresentation GetHighlightAt(int x, int y)
    {
      // Hit-tests highlight boxes; the result is null when there is no renderer or nothing is hit.
      IVisualObject visualObject = HasRenderer ?
        this.Renderer.GetVisualObject(x, y, VisualObjectTypes.HighlightBox) : null;

      return (visualObject != null) ?
        new BookmarkPresentation(visualObject as Bookmark) :
        null;
    }

    /// <summary>
    /// Gets a selection on the given x coordinate, y coordinate.
    /// </summary>
    /// <returns>A Selection with the selection at the given x coordinate, y
    /// coordinate. null if there is no Selection at the given coordinates.</returns>
    public Selection GetSelectionAt(int x, int y)
    {
      return HasRenderer ?
        this.Renderer.GetVisualObject(x, y, VisualObjectTypes.SelectionBox) as Selection :
        null;
    }

    public int PageCount
    {
        get { return this.BookRenderer.Renderer.PageCount; }
    }

    public int Page
    {
        get { return this.BookRenderer.Renderer.CurrentPage; }
    }

    public void UploadReadLocationToCloud()
    {
      Logger.LogInfo(this, "UploadReadLocationToCloud: enter");
      if (this.HasRenderer == false)
      {
        Logger.LogInfo(this, "UploadReadLocationToCloud: skipping upload since there is no open book");
        return;
      }

      this.BookRenderer.UploadReadLocationToCloud();
    }

    internal BookRendererPresentation BookRenderer
    {
      get { return this.bookRenderer; }
      private set
      {
        // Assigning the same instance does nothing, so the active renderer is not torn down and
        // recreated.
        if (value == this.bookRenderer)
          return;

        // The old renderer is deactivated before the field changes, because Deactivate reads
        // this.BookRenderer to unsubscribe and release it.
        this.Deactivate();
        this.bookRenderer = value;
        this.Activate();
      }
    }

    internal bool HasRenderer
    {
      // Both levels are checked, because a BookRendererPresentation has no Renderer before its
      // Activate or after its Deactivate.
      get { return this.BookRenderer != null && this.Renderer != null; }
    }

    internal void SetBookRenderer(BookRendererPresentation bookRenderer)
    {
      SetBookRenderer(bookRenderer, true);
    }

    internal void SetBookRenderer(BookRendererPresentation bookRenderer, bool updateView)
    {
      BookRenderer = bookRenderer;

      if (updateView)
      {
        UpdateView();
      }
    }

    /// <summary>
    /// Pushes renderer state and stored settings to the view. SetFit acts only for PDF and
    /// ChangeFontSize only for EPUB, and both act only while events are accepted.
    /// </summary>
    internal void UpdateView()
    {
      if (this.BookRenderer == null)
        return;

      this.OnRendererDocumentSizeChanged(this.Renderer.PageCount);

      this.SetFit(this.Configuration.BookFitType);

      this.ChangeFontSize(this.Configuration.BookFontSize);

      this.SetPageProgressionDirection(this.BookRenderer.PageProgressinDirection);

      this.OnRendererPageChanged(this.Renderer.CurrentPage);

      this.UpdateSize();
    }

    internal void Deinit()
    {
      this.deinitializing = true;
      // With deinitializing set, the swap to null makes Deactivate call BookRenderer.Deinit, which
      // also detaches the book's progress notifications.
      SetBookRenderer(null, false);
    }

    #region Private Implementation

    private IRenderer Renderer
    {
      get { return this.BookRenderer == null ? null : this.BookRenderer.Renderer; }
    }

    private void Activate()
    {
      if (this.BookRenderer != null)
      {
        this.BookRenderer.EnabledStateChanged += OnEnabledStateChanged;
        this.BookRenderer.Activate();
        // Must follow BookRenderer.Activate, which creates the renderer that SubscribeRenderer
        // casts and subscribes to.
        this.SubscribeRenderer();
        if ( BookmarkIcon != null )
          this.BookRenderer.Renderer.BookmarkIcon = BookmarkIcon.GetHbitmap().ToInt32();
        // Stored colors are reapplied to every new renderer. The highlight setter also writes the
        // color back to configuration, and ChangeBkColor acts only on PDF.
        this.BookmarkHighlightColor = Color.FromArgb(this.Configuration.HighlightColor);
        this.ChangeBkColor(Color.FromArgb(this.Configuration.BackgroundColor));

        if (this.IsEpub == true)
        {
          ((EpubRenderer)this.Renderer).SetMargins(25, 0, 0, 0);
        }
      }
    }

    private void Deactivate()
    {
      if (BookRenderer != null)
      {
        BookRenderer.EnabledStateChanged -= OnEnabledStateChanged;
        // Has to run before the owner disposes its renderer, because UnsubscribeRenderer reads
        // this.Renderer.
        this.UnsubscribeRenderer();

        if (this.deinitializing == true)
        {
          BookRenderer.Deinit();
        }
        else
        {
          BookRenderer.Deactivate();
        }
      }
    }

    /// <summary>
    /// The renderer's engine events reach the handlers below through its event interface.
    /// </summary>
    private void SubscribeRenderer()
    {
      // The renderer must implement the engine event interface; otherwise this cast throws
      // InvalidCastException.
      _IRendererEvents_Event rendererEvents = (_IRendererEvents_Event)this.Renderer;
      rendererEvents.OnScreenChanged += OnRendererScreenChanged;
      rendererEvents.OnScrollChanged += OnRendererScrollChanged;
      rendererEvents.OnPageChanged += OnRendererPageChanged;
      rendererEvents.OnFitChanged += OnRendererFitChanged;
      rendererEvents.OnLinkRequested += OnLinkRequested;
    }

    private void UnsubscribeRenderer()
    {
      _IRendererEvents_Event rendererEvents = (_IRendererEvents_Event)this.Renderer;
      rendererEvents.OnScreenChanged -= OnRendererScreenChanged;
      rendererEvents.OnScrollChanged -= OnRendererScrollChanged;
      rendererEvents.OnPageChanged -= OnRendererPageChanged;
      rendererEvents.OnFitChanged -= OnRendererFitChanged;
      rendererEvents.OnLinkRequested -= OnLinkRequested;
    }

    private void OnLinkRequested(string url)
    {
        bool open = this.MainView.Dialogs.GetUrlRequestedDialog(url);
        if (open == true)
        {
          this.MainView.Dialogs.OpenUrl(url, true);
        }
    }

    private void OnRendererDocumentSizeChanged(int newsize)
    {
      this.BookReaderView.PageCount = newsize;
    }

    private void OnRendererFitChanged(int newFit)
    {
      //
      // Convert fit type that come from engine into FitTypes enum kind
      //
      FitTypes fit = (FitTypes)Enum.GetValues(typeof(FitTypes)).GetValue(newFit);

      this.BookReaderView.Fit = fit;
    }

    private void OnFontSizeChanged(double newSize)
    {
      this.BookReaderView.BookFontSize = newSize;
    }

    private void OnRendererPageChanged(int newPage)
    {
      this.BookReaderView.Page = newPage;
    }

    private void OnRendererScrollChanged
    (
        double newEndPosition,
        double newScroll,
        double newScreenExtent)
    {
      // Any engine scroll report ends the after-tracking state; it is set again below only if a
      // drag is still running.
      this.afterTracking = false;

      IScrollable scroll = this.BookReaderView.Scroll;

      // While the user drags, the bar is left alone, so it does not jump under the pointer.
      if (scroll.InProgress == false)
      {
        double newBegin = 0;
        double newEnd;
        if (this.IsEpub == true)
        {
          // EPUB scrolls by whole pages: the range is 0 to PageCount - 1, the value is the current
          // page and the visible extent is one page.
          newEnd = this.BookRenderer.Renderer.PageCount - 1;
          this.lastScrollValue = this.bookRenderer.Renderer.CurrentPage;
          newScreenExtent = 1;
        }
        else
        {
        newEnd = newEndPosition;
        this.lastScrollValue = newScroll;
        }

        // Example: a one-page EPUB gives newEnd 0, so the scroll bar is disabled.
        scroll.Enabled = (newEnd > 0) && (newScreenExtent > 0);

        scroll.SetScroll(
          newBegin,
          newEnd,
          this.lastScrollValue,
          newScreenExtent);
      }
      else
      {
        this.afterTracking = true;
      }

      // Switching back the cursor
      BookReaderView.CursorType = CursorType.Default;
      // The scroll value is truncated to a page number, e.g. 4.7 shows page 4.
      BookReaderView.Page = (int)newScroll;
    }

    private void OnRendererScreenChanged()
    {
      // Each engine screen-changed event triggers a redraw of the renderer's screen.
      this.Renderer.RenderScreen();
    }

    private bool AcceptEvents()
    {
      return this.HasRenderer && this.acceptsEvents;
    }

    private void OnEnabledStateChanged(bool isEnabled)
    {
      this.acceptsEvents = isEnabled;
      // On re-enable, the scroll bar is resynced from the renderer, because scroll changes made
      // while disabled were not reflected in it.
      if (isEnabled == true)
      {
        this.OnRendererScrollChanged(
          this.Renderer.EndPosition,
          this.Renderer.Scroll,
          this.Renderer.ScreenExtent
        );
      }
    }

    private MouseEvent ProcessMouseEvent(
      MouseEventType type,
      int x,
      int y,
      ModifierFlags modifier)
    {
      //
      // Does not accept any events if there no engine event reciever
      // or if was already processed, or when engine scroll events are
      // performed
      //
      if (this.HasRenderer == false ||
        this.AcceptEvents() == false ||
        this.BookReaderView.Scroll.InProgress == true )
        return null;

      // Cleared during dispatch so input arriving while the engine handles this event fails
      // AcceptEvents and is dropped.
      this.acceptsEvents = false;

      //
      // Prepare mouse event and send it to the engine
      //
      MouseEvent mouseEvent = new MouseEventClass();
      mouseEvent.Init(type, MouseButton.Left, x, y, modifier);
      this.Renderer.OnMouseEvent(mouseEvent);

      //
      // Event can be accepted again
      //
      this.acceptsEvents = true;

      return mouseEvent;
    }

    private FitTypes FitTypesToPresenter(Fit type)
    {
      int i = (int)type;

      // Position-based lookup: the engine value is used as an index into the declared FitTypes
      // members.
      return (FitTypes)Enum.GetValues(typeof(FitTypes)).GetValue(i);
    }

    private Fit FitTypesToEngine(FitTypes type)
    {
      // Unlike FitTypesToPresenter, this maps by numeric value.
      return (Fit)Enum.ToObject(typeof(Fit), type);
    }

    private uint ColorToColorref(System.Drawing.Color color)
    {
      // Example: ARGB 0xFF112233 gives blue 0x33, red 0x11 and green 0x2200, which yields
      // 0x00332211; the alpha byte is dropped.
      uint argbColor = (uint)color.ToArgb();

      uint blue = argbColor & 0x000000FF;
      uint red = (argbColor & 0x00FF0000) >> 16;
      uint green = argbColor & 0x0000FF00;

      return (blue << 16) | red | green;
    }

    private Color ColorrefToColor(uint colorref)
    {
      return Color.FromArgb(
        ((int)colorref & 0x000000FF),
        (((int)colorref >> 8) & 0x000000FF),
        (((int)colorref >> 16) & 0x000000FF)
      );
    }

    private void SetPageProgressionDirection(PageProgressionDirection progressionDirection)
    {
      this.BookReaderView.PageProgressionDirection = progressionDirection;
    }
    #endregion
  }
}
