/*
 * Operations on components; bulk retrieval is the only one.
 */
namespace RMSHyperV.RequestHandlers
{
    public enum ComponentCommandEnum
    { 
      GETBULK
    }
}
