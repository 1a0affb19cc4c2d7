/*
 * An exception type that adds nothing to Exception except a constructor that passes the message on
 * to the base class.
 */
using System;

namespace MineRex
{
    /// <summary>
    /// These exceptions are just to interrupt some behavior without opening a error dialog box.
    /// </summary>
    public class WarningException : Exception
    {
        public WarningException(string msg) : base(msg)
        {

        }
    }
}
