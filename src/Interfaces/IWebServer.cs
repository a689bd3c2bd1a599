using System;
using BRADEZO.Utility;

namespace BRADEZO.Interfaces
{
    /// <summary>
    /// Contract for one managed server. StartProcesses and StopProcesses report back through
    /// OperationSuccess, OperationFailed or OperationException. SetNextProgramEntity and
    /// StartNextOperation chain a queued follow-up action, and GetPort gives the port the server
    /// communicates on.
    /// </summary>
    public interface IWebServer
    {
        /// <summary>
        /// Name of the server
        /// </summary>
        /// <returns></returns>
        string GetName();

        /// <summary>
        /// Status if server is running
        /// </summary>
        /// <returns></returns>
        bool IsRunning();

        /// <summary>
        /// The port by which the server communicates
        /// </summary>
        /// <returns></returns>
        int GetPort();

        /// <summary>
        /// starts all necesssary processes for the server
        /// </summary>
        void StartProcesses();

        /// <summary>
        /// stops all necesssary processes for the server
        /// </summary>
        void StopProcesses();

        /// <summary>
        /// starts lazy on success event to process queued server
        /// </summary>
        void OperationSuccess();

        /// <summary>
        /// starts lazy on exception exception event to process queued server
        /// </summary>
        void OperationFailed();

        /// <summary>
        /// starts lazy on exception exception event to process queued server
        /// </summary>
        /// <param name="exc"></param>
        void OperationException(Exception exc);

        /// <summary>
        /// sets next action for retry
        /// </summary>
        /// <param name="request"></param>
        void SetNextProgramEntity(ServiceHelper.HandleRequest request);

        /// <summary>
        /// starts next action
        /// </summary>
        void StartNextOperation();
    }
}
