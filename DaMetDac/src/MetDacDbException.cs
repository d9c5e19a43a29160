/*
 * Defines an exception that carries a message and can wrap the exception that caused it.
 */
using System;

namespace DaMetDac
{
	public class MetDacDbException : System.Exception
	{
	  public MetDacDbException(string message) : base(message)
	  {
	  }

	  //Pass through inner exceptions
	  public MetDacDbException(string message, System.Exception exc) : base(message, exc)
	  {
	  }
	}
}
