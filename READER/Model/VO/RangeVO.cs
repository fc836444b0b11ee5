/*
 * Wraps start and end location handles from the native reading API and holds one reference on
 * each. Each setter releases the old handle's reference and adds one to the new handle. Dispose
 * releases both after the base cleanup. A zero handle means no handle is held.
 */
using READER.Model.Utils;
using System;
using static READER.Model.Utils.RMSDK_API;

namespace READER.Model.VO
{
    public class RangeVO : ValueObjectBase
    {
        private nint _startLocation = IntPtr.Zero;
        private nint _endLocation = IntPtr.Zero;

        public RangeVO() { }


        public override void Dispose()
        {
            base.Dispose();

            if (_startLocation != IntPtr.Zero)
            {
                location_release(_startLocation);
            }
            if (_endLocation != IntPtr.Zero)
            {
                location_release(_endLocation);
            }
        }

        public nint StartLocation
        {
            get
            {
                return _startLocation;
            }
            set
            {
                // Returning early on the same handle keeps the count unchanged; without it, the
                // release-then-addRef sequence could free a handle held only by this object before
                // re-adding it.
                if (_startLocation == value)
                {
                    return;
                }
                if (_startLocation != IntPtr.Zero)
                {
                    location_release(_startLocation);
                }
                _startLocation = value;
                // This adds the object's own reference, separate from any the caller holds, and it
                // is released on the next set or in Dispose.
                location_addRef(_startLocation);
                OnPropertyChanged("StartLocation");
            }
        }
        public nint EndLocation
        {
            get
            {
                return _endLocation;
            }
            set
            {
                if (_endLocation == value)
                {
                    return;
                }
                if (_endLocation != IntPtr.Zero)
                {
                    location_release(_endLocation);
                }
                _endLocation = value;
                location_addRef(_endLocation);
                OnPropertyChanged("EndLocation");
            }
        }
    }
}
