using System;
using DLReader.Presentation.Startup;

namespace DLReader.Presentation
{
    /// <summary>
    /// During application startup this exception will occur.
    /// </summary>
    public class StartupException : ApplicationException
    {
        /// <summary>
        /// Carries the failure kind so callers can react to the cause without parsing the message.
        /// </summary>
        private StartupFailure failure;

        /// <summary>
        /// Creates startup exception with specified parameters.
        /// </summary>
        public StartupException(string message, Exception innerException, StartupFailure failure)
            : base(message, innerException)
        {
            Failure = failure;
        }

        /// <summary>
        /// Creates startup exception with specified parameters.
        /// </summary>
        public StartupException(string message, StartupFailure failure) :
            this(message, null, failure)
        {
        }

        /// <summary>
        /// Failure was happened.
        /// </summary>
        public StartupFailure Failure
        {
            get
            {
                return failure;
            }
            // Set only by the constructors, so the failure kind cannot change after the exception
            // is created.
            private set
            {
                failure = value;
            }
        }

    }
}
