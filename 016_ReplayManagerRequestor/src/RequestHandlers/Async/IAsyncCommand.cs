/*
 * Defines the shape of asynchronous commands: each exposes a progress reporter, does its work in
 * Run, returns an XML result string from GetResult and names its origin through CommandSource.
 */
using System.Text;
using System.Xml.Serialization;
using ReplayManagerRequestor.Common;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public enum AsyncCommandEnum
    {
        GET,
        GETRESULT,
        GETBULK
    }

    public delegate void ComponentQueryCallback(bool forceRefresh, StringBuilder result, ServiceProgressReporter progressReporter);

    public enum CommandSource
    {
        PublicAPI,
        Service,
        Scheduler
    }

    public interface IAsyncCommand
    {
        ServiceProgressReporter ProgressReport { get; }

        void Run();
        string GetResult();
        CommandSource Source { get; }
    }
}
