// Stand-in for the ADODB COM interop types (adodb.dll): the ADO objects that the event sinks
// pass through. No member of them is called, so they declare none.
namespace ADODB
{
	public interface Connection
	{
	}

	public interface Recordset
	{
	}

	public interface Command
	{
	}

	public interface Error
	{
	}
}
