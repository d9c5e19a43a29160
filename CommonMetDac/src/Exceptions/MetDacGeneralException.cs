using System;

namespace CommonMetDac.Exceptions
{
	/// <summary>
	/// Non-specific Met Dac Exception derived from base class Exception
	/// </summary>
	public class MetDacGeneralException: Exception
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Exception message</param>
		public MetDacGeneralException(string message)
			: base(message)
		{}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Exception message</param>
		/// <param name="exc">Internal exception</param>
		public MetDacGeneralException(string message, Exception exc) : base(message, exc) {}
	}
}
