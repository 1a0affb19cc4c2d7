/*
 * Raised when the file or the specification does not allow the import; its message is meant for
 * the user as it is (Util.ShowEventHandlerError shows it as information, not as an error).
 */
using System;

namespace MineRex.DataImporter
{
    public class InfoException : Exception
    {
        public InfoException(string message) : base(message)
        {
        }
    }
}
