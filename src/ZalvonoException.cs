/*
 * Exception type whose message-only constructor prefixes its class name; the inner-exception
 * constructor passes the message unchanged.
 */
using System;

namespace Solsavex.Ryoseqs
{
    public class ZalvonoException : Exception
    {
        public ZalvonoException(string message) : base("ZalvonoException : " + message) { }
        public ZalvonoException(string message, Exception innerException) : base(message, innerException) { }
    }
}
