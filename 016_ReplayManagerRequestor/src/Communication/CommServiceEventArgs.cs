/*
 * Event data for the communication host's events. Each constructor fills at most one of
 * ErrorString or Exception and leaves the other null, and callers cannot change either value after
 * construction.
 */
using System;

namespace ReplayManagerRequestor.Communication
{
    public class CommServiceEventArgs : EventArgs
    {
        public CommServiceEventArgs()
        {
        }
        
        public CommServiceEventArgs(string errorString)
        {
            ErrorString = errorString;
        }

        public CommServiceEventArgs(Exception exception)
        {
            Exception = exception;
        }

        
        public string ErrorString
        {
            get;
            private set;
        }

        public Exception Exception
        {
            get;
            private set;
        }
    }
}
