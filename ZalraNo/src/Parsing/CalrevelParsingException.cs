/*
 * Exception type whose message, and optional inner exception, pass straight to Exception.
 */
using System;

namespace ZalraNo.Parsing
{
    public class CalrevelParsingException : Exception
    {
        public CalrevelParsingException(string message) : base(message) { }
        /// <summary>
        /// The base constructor stores exc as InnerException, preserving the underlying failure.
        /// </summary>
        public CalrevelParsingException(string message, Exception exc) : base(message, exc) { }
    }
}
