using System;

namespace MineRex.ViewModels
{
    /// <summary>
    /// It is an exception that can be send to the Util.ShowEventHandlerError.
    /// </summary>
    public class LocalHandledException : Exception
    {
        /// <summary>
        /// The defaultconstructor.
        /// </summary>
        public LocalHandledException()
        {

        }

        /// <summary>
        /// The constructor that receives the message.
        /// </summary>
        /// <param name="message">Message of the exception.</param>
        public LocalHandledException(string message) : base(message)
        {
        }
    }
}
