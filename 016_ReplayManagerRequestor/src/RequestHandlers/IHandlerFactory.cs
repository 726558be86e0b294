/*
 * Supplies a command handler for a command string and its XML document.
 */
using System.Xml;

namespace ReplayManagerRequestor.RequestHandlers
{
    public interface IHandlerFactory
    {
        CommandHandler GetCommandHandler(string cmdObject, XmlDocument xml);
    }
}
