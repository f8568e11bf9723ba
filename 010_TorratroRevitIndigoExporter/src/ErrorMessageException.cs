/*
 * An exception type that only carries a message text; it derives from ApplicationException.
 */
using System;

namespace Torratro.Revit.IndigoExporter
{
    public class ErrorMessageException : ApplicationException
    {
        public ErrorMessageException() { }

        public ErrorMessageException(string message) : base(message) { }
    }
}
