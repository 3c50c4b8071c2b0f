/*
 * Custom exception type whose three constructors pass any message and inner cause straight to
 * Exception.
 */
using System;

namespace Velvozo.DataAccess
{
    public class LanvaniaErrorConexion : Exception
    {
        public LanvaniaErrorConexion() { }
        public LanvaniaErrorConexion(string message) : base(message) { }
        public LanvaniaErrorConexion(string message, Exception inner) : base(message, inner) { }
    }
}
