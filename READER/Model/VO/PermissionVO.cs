using System;
using READER.Model.Utils;

namespace READER.Model.VO
{
    /// <summary>
    /// Read-only view over a RawPermission. Derived classes may replace the protected field, but no
    /// public setter exists.
    /// </summary>
    public abstract class PermissionVO : ValueObjectBase
    {
        protected RawPermission rawPermission;

        public RawPermission RawPermission
        {
            get
            {
                return rawPermission;
            }
        }

        /**
            * Constructs a Permission instance.
            * 
            * @param RawPermission structure representing a permission in raw format
            **/
        public PermissionVO(RawPermission rawPermission)
        {
            this.rawPermission = rawPermission;
        }

        /**
             * Determines if an existing permission is still valid.
             * 
             * @return a boolean indicates validity of a permission
             */
        public Boolean IsValid
        {
            // Only BOOL.TRUE counts as valid; every other value reads as invalid.
            get { return rawPermission.IsValid == BOOL.TRUE; }
        }
        /**
             * Determines type of an existing permission.
             * 
             * @return the permission type
             */
        public PERMISSION_TYPE getPermissionType()
        {
            return rawPermission.type;
        }
        /**
             * Fetch device id of an existing permission.
             * 
             * @return a String represents device id
             */
        public String getDeviceID()
        {
            // A zero length means the permission has no device ID, so null is returned instead of
            // the deviceID field.
            if (rawPermission.deviceIDLengh != 0)
            {
                return rawPermission.deviceID;
            }
            return null;
        }
        /**
             * Determines device type of an existing permission.
             * 
             * @return the device type
             */
        public DEV_TYPE getDeviceType()
        {
            return rawPermission.deviceType;
        }
        /**
             * Determines expiration date of an existing permission.
             * 
             * @return the expiration in local time
             */
        public DateTime getExpiration()
        {
            // The raw expiration is in UTC milliseconds. The result is in local time, so it
            // depends on the machine's time zone.
            return DateUtils.ConvertUtcMillisecondToLocalTime(rawPermission.expiration);
        }
    }
}
