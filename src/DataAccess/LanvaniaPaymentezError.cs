/*
 * A distinct exception type that catch blocks can tell apart; its constructors forward the message
 * and inner cause to Exception.
 */
using System;

namespace Velvozo.DataAccess
{
    public class LanvaniaPaymentezError : Exception
    {
        public LanvaniaPaymentezError() { }
        public LanvaniaPaymentezError(string message) : base(message) { }
        public LanvaniaPaymentezError(string message, Exception inner) : base(message, inner) { }
    }
}
