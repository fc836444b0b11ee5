/*
 * Holds the file name, error code and error description for one document that failed to save. Its
 * three string properties each raise a property-change notification through the base class
 * whenever they are set. The constructor routes its arguments through those setters, so a new
 * instance has already raised one notification per property.
 */
using READER.Model.Repository;
using System;

namespace READER.Model.VO
{
    /// <summary>
    /// 保存文档失败的失败原因
    /// </summary>
    public class CopyErrorVO : ValueObjectBase
    {
        /// <summary>
        /// file name
        /// </summary>
        private String _fileName = null;
        /// <summary>
        /// error code
        /// </summary>
        private String _errorCode = null;
        /// <summary>
        /// error description
        /// </summary>
        private String _errorDesp = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyErrorVO" /> class.
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="errorCode">错误代码</param>
        /// <param name="errorDesp">错误描述</param>
        public CopyErrorVO(String fileName, String errorCode, String errorDesp)
        {
            // Nothing here checks for null or empty values; a null argument is stored as it is and
            // still notifies.
            FileName = fileName;
            ErrorCode = errorCode;
            ErrorDesp = errorDesp;
        }

        public String FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // The setter has no equality check, so assigning the same value again still
                // notifies listeners.
                _fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        public String ErrorCode
        {
            get
            {
                return _errorCode;
            }
            set
            {
                _errorCode = value;
                OnPropertyChanged("ErrorCode");
            }
        }

        public String ErrorDesp
        {
            get
            {
                return _errorDesp;
            }
            set
            {
                _errorDesp = value;
                OnPropertyChanged("ErrorDesp");
            }
        }
    }
}
