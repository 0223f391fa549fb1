/*
 * Exception type for the TrelloAPI namespace. It has the usual constructors plus two that build
 * the message with string.Format from a format and arguments.
 */
using System;

namespace DG.TrelloAPI
{
    public class TrelloException : Exception
    {
        public TrelloException() { }

        public TrelloException(string message)
            : base(message) { }

        public TrelloException(string format, params object[] args)
            : base(string.Format(format, args)) { }

        public TrelloException(string message, Exception innerException)
            : base(message, innerException) { }

        public TrelloException(string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException) { }
    }
}
