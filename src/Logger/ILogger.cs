using System;

namespace Logger
{
    /// <summary>
    /// Writes one log entry, with its type labelling the severity.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Adds entry to log.
        /// </summary>
        /// <param name="Type">Type of log entry - Error, Info or Warning</param>
        /// <param name="Entry">The log entry itself</param>
        void Add2Log(string Type, string Entry);
    }
}
