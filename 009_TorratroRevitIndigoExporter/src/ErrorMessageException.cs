/*
 * An application exception that carries only an optional message text.
 */
using System;

namespace Torratro.Revit.IndigoExporter
{
	public class ErrorMessageException : System.ApplicationException
	{
		public ErrorMessageException()
		{
		}
		public ErrorMessageException(string message)
			: base(message)
		{
		}
	}
}
