/*
 * Plain data holders for event payloads: one carries a progress percentage with an optional serial
 * number, the other the outcome of a command with a success flag, exception, method name, message
 * and two untyped objects. Neither class derives from System.EventArgs, and every field can be
 * changed after construction.
 */
using System;

namespace ZalraNo.Connection
{
    public class PercentEventArgs
    {
        public PercentEventArgs() { }

        public PercentEventArgs(double percent)
        {
            this.percDouble = percent;
        }

        public PercentEventArgs(double percent, String SN)
        {
            this.percDouble = percent;
            this.serialNumber = SN;
        }

        /// <summary>
        /// Stays 0 when the parameterless constructor is used.
        /// </summary>
        private double percDouble;

        public double PercentDouble
        {
            get { return this.percDouble; }
            set { this.percDouble = value; }
        }

        /// <summary>
        /// Keeps this fixed default unless the two-argument constructor or the setter replaces it.
        /// </summary>
        private String serialNumber = "9999999999";

        public String SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }

        }

    }

    public class CommandCompletedEventArgs
    {
        private bool success;
        private Exception exception;
        /// <summary>
        /// data is exposed as Attachment and info as Info; both are untyped, so readers must cast
        /// them.
        /// </summary>
        private object data, info;
        public object Info { get => info; set => info = value; }
        /// <summary>
        /// Method and Message start empty rather than null, so they can be read without null
        /// checks.
        /// </summary>
        private string method = "";
        private string message = "";

        public CommandCompletedEventArgs()
        {
        }
        public string Message
        {
            get => message; set => message = value;
        }

        public string Method
        {
            get => method; set => method = value;
        }

        public bool Success
        {
            get => success; set => success = value;
        }

        public Exception Exception
        {
            get => exception; set => exception = value;
        }

        public object Attachment
        {
            get => data; set => data = value;
        }

    }
    

}
