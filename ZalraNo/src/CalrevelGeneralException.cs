/*
 * An exception carrying a message, optionally wrapping its underlying cause.
 */
namespace ZalraNo
{
    using System;

    public class CalrevelGeneralException : Exception
    {
        public CalrevelGeneralException(string message) : base(message)
        {
        }

        /// <summary>
        /// The cause is kept as InnerException, preserving its stack trace.
        /// </summary>
        public CalrevelGeneralException(string message, Exception exc) : base(message, exc)
        {
        }
    }
}
