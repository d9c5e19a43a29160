/*
 * An Exception subclass with no added members, built from a message and an optional cause.
 */
using System;

namespace BoSC.Exceptions
{
    public class SCAppException : Exception
    {
        public SCAppException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Passes exc to the base as InnerException.
        /// </summary>
        public SCAppException(string message, Exception exc)
            : base(message, exc)
        {
        }
    }
}
