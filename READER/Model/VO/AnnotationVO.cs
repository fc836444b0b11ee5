/*
 * Holds one note annotation over a range of book text, keeping its visibility, size and on-page
 * offset both in fields and as attributes of the XML element it wraps. The constructor reads those
 * attributes back, and the setters write them again. Location comparisons resolve the stored start
 * and end bookmarks through the RMSDK reader handle and release each location they obtain.
 * Changing Status switches the matching highlight on or off through the main reader data proxy,
 * and property-change events let bound views follow.
 */
using System;
using System.Linq;
using System.Xml;
using READER.Model.Utils;
using System.Windows;

namespace READER.Model.VO
{
    public class AnnotationVO : BookmarkVOBase
    {
        public static readonly string ATTRIBUTE_ISVISIBILE = "isvisible";
        public static readonly string ATTRIBUTE_X = "x";
        public static readonly string ATTRIBUTE_Y = "y";
        public static readonly string ATTRIBUTE_WIDTH = "width";
        public static readonly string ATTRIBUTE_HEIGHT = "height";

        private bool _isEditing = false;
        /// <summary>
        /// Turning editing on forces the note visible, which also persists the flag. Turning it off
        /// leaves visibility alone, and no change event is raised for this property.
        /// </summary>
        public bool IsNoteEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (_isEditing != value)
                {
                    _isEditing = value;
                    if (_isEditing == true) // is editing
                    {
                        IsVisible = true; // should immediately be visible
                    }
                }
            }
        }
        private bool _isVisible = false;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // Only a real change raises the event and rewrites the attribute, stored as
                // bool.ToString() ("True"/"False"), which loadVisibility can parse back.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                    Data.SetAttribute(ATTRIBUTE_ISVISIBILE, value.ToString());
                }
            }
        }

        /// <summary>
        /// A field, not only a property, so loadPosition can set X and Y in place; a Point returned
        /// by a property getter is a copy and could not be changed that way.
        /// </summary>
        public Point _offsetPosition;
        public Point OffsetPosition
        {
            get
            {
                return _offsetPosition;
            }
            // Every assignment persists both coordinates and marks the position ready, even if the
            // value is unchanged.
            set
            {
                _offsetPosition = value;
                Data.SetAttribute(ATTRIBUTE_X, OffsetPosition.X.ToString()); 
                Data.SetAttribute(ATTRIBUTE_Y, OffsetPosition.Y.ToString());
                IsPositionReady = true;
            }
        }

        public bool _isPositionReady = false;
        public bool IsPositionReady
        {
            get
            {
                return _isPositionReady;
            }
            private set
            {
                _isPositionReady = value;
            }
        }

        private double _width = 0;
        private double _height = 0;

        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Zero or negative values are ignored, so the previous size and attribute stay as
                // they are.
                if (value > 0)
                {
                    _width = value;
                    this.Data.SetAttribute(ATTRIBUTE_WIDTH, value.ToString());
                }
            }
        }
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (value > 0)
                {
                    _height = value;
                    this.Data.SetAttribute(ATTRIBUTE_HEIGHT, value.ToString());
                }
            }
        }

        private NOTEPANEL_STATUS _currentStatus = NOTEPANEL_STATUS.IDLE;
        public AnnotationVO(XmlElement data)
            : base(data)
        {
            this.Type = BOOKMARK_TYPE.ANNOTATION;
            // Visibility and position are loaded into fields directly, with no events or XML
            // writes. Size goes through the setters, so any default it falls back to is written
            // into the XML.
            loadVisibility();
            loadSize();
            // load the position from xml
            loadPosition();
        }

        private void loadVisibility()
        {
            // the isvisible true restore
            Boolean isVisible;
            if (Boolean.TryParse(Data.GetAttribute(ATTRIBUTE_ISVISIBILE), out isVisible))
            {
                _isVisible = isVisible;
            }
        }

        private void loadSize()
        {
            double size;
            // A missing, unparsable or non-positive height falls back to 100, and the width falls
            // back to 230. Both go through the setters, so the defaults are persisted.
            if (Double.TryParse(Data.GetAttribute(ATTRIBUTE_HEIGHT), out size) && size > 0)
            {
                this.Height = size;
            }
            else
            {
                this.Height = 100;
            }

            if (Double.TryParse(Data.GetAttribute(ATTRIBUTE_WIDTH), out size) && size > 0)
            {
                this.Width = size;
            }
            else
            {
                this.Width = 230;
            }
            
        }

        private void loadPosition()
        {
            // Ready only if both coordinates parse. For example, x="12.5" with no y gives (12.5,
            // 0) and IsPositionReady stays false.
            IsPositionReady = true;
            double x;
            if (Double.TryParse(Data.GetAttribute(ATTRIBUTE_X), out x))
            {
                _offsetPosition.X = x;
            }
            else
            {
                IsPositionReady = false;
                _offsetPosition.X = 0;
            }

            double y;
            if (Double.TryParse(Data.GetAttribute(ATTRIBUTE_Y), out y))
            {
                _offsetPosition.Y = y;
            }
            else
            {
                IsPositionReady = false;
                _offsetPosition.Y = 0;
            }
        }

        public override void UpdateData()
        {
            base.UpdateData();
            // Recomputes the position from the start bookmark after the base refresh.
            UpdatePositionByLocation(StartLocation);
        }

        /// <summary>
        /// Returns -2 if the start cannot be resolved. A start result other than -1 is returned
        /// unchanged. When the start compares as -1 against loc, the end is checked as well: 1 then
        /// yields 0, meaning loc lies within the range.
        /// </summary>
        public override int CompareLocation(IntPtr readerHandle, IntPtr loc)
        {
            int compareResult = -2;
            IntPtr location = RMSDK_API.reader_getLocationByBookmark(readerHandle, StartLocation);
            if (location == IntPtr.Zero)
            {
                return compareResult;
            }

            RMSDK_API.location_compare(location, loc, ref compareResult);
            RMSDK_API.location_release(location);

            if (compareResult == -1)
            {
                // Reset so that an unresolvable end bookmark returns -2 rather than the start's
                // -1.
                compareResult = -2;

                IntPtr eloc = RMSDK_API.reader_getLocationByBookmark(readerHandle, EndLocation);
                if (eloc == IntPtr.Zero)
                {
                    return compareResult;
                }
                RMSDK_API.location_compare(eloc, loc, ref compareResult);
                RMSDK_API.location_release(eloc);
                if (compareResult == 1)
                {
                    return 0;
                }
            }
            return compareResult;
        }

        /// <summary>
        ///  start == end == -1
        /// this.start > start  this.end > end -2
        /// this.start <=> start ==0
        /// </summary>
        public int CompareLocation(IntPtr readerHandle, IntPtr start, IntPtr end)
        {
            // -1 is returned if either pointer is zero. The end is compared only when the starts
            // are equal, so 0 means both ends match.
            int compareResult = -1;
            if (start == IntPtr.Zero || end == IntPtr.Zero)
            {
                return compareResult;
            }

            IntPtr location = RMSDK_API.reader_getLocationByBookmark(readerHandle, StartLocation);
            RMSDK_API.location_compare(location, start, ref compareResult);
            if (compareResult == 0)
            {
                IntPtr eloc = RMSDK_API.reader_getLocationByBookmark(readerHandle, EndLocation);
                RMSDK_API.location_compare(eloc, end, ref compareResult);
                RMSDK_API.location_release(eloc);
            }
            // Released after the end comparison, whether or not that branch ran.
            RMSDK_API.location_release(location);


            return compareResult;
        }

        public string StartLocation
        {
            get
            {
                return this.Selection.StartLocation;
            }
            set
            {
                // An unchanged value skips the write and the position recalculation. Only the
                // start location moves the note, and EndLocation does not.
                if (StartLocation == value)
                {
                    return;
                }
                this.Selection.StartLocation = value;
                UpdatePositionByLocation(value);
            }
        }

        public string EndLocation
        {
            get
            {
                return this.Selection.EndLocation;
            }
            set
            {
                if (EndLocation == value)
                {
                    return;
                }
                this.Selection.EndLocation = value;
            }
        }

        public NOTEPANEL_STATUS Status
        {
            get
            {
                return _currentStatus;
            }
            // The proxy is called on every assignment, even a repeated one. IDLE deactivates the
            // highlight, and any other status activates it.
            set
            {
                _currentStatus = value;
                if (Status == NOTEPANEL_STATUS.IDLE)
                {
                    MainDataProxy.Instance.MainReaderDataProxy.DeactiveHighlight(this);
                }
                else
                {
                    MainDataProxy.Instance.MainReaderDataProxy.ActiveHighlight(this);
                }
                
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Re-raises notifications without changing state, so bound views redraw from the current
        /// values.
        /// </summary>
        public void Flush()
        {
            OnPropertyChanged("IsVisible");
            OnPropertyChanged("Status");
        }

        public void Activate()
        {
            Status = NOTEPANEL_STATUS.ACTIVATE;
        }

        public void DeActivate()
        {
            Status = NOTEPANEL_STATUS.IDLE;
        }

        public void TmpActivate()
        {
            // 避免Annotation面板再TMP模式下引起的bug
            // 如果再选中高亮选区的状态下，右键Annotation菜单，tmpactivate会导致退出选区模式。当时下面这一句解决这个问题
           if (Status == NOTEPANEL_STATUS.IDLE)
           {
               Status = NOTEPANEL_STATUS.TMPACTIVATE;
           }
        }

        public void TmpDeactivate()
        {
            // Only clears a temporary activation. A note activated with Activate stays active
            // until DeActivate is called.
            if (Status == NOTEPANEL_STATUS.TMPACTIVATE)
            {
                Status = NOTEPANEL_STATUS.IDLE;
            }
        }

    }
}
