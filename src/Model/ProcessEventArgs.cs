/*
 * Event argument wrapping one text message. The constructor stores it, and the public setter still
 * lets handlers replace it.
 */
using System;

namespace BRADEZO.Model
{
    public class ProcessEventArgs : EventArgs
    {
        private string _message;
        public string message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        public ProcessEventArgs(String msg)
        {
            message = msg;
        }
    }
}
