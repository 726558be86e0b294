// Stand-in for the ADODB COM interop types (adodb.dll): the enumerations the event sinks and
// 020_RMSExchange use, with the members they name (values as ADO declares them).
namespace ADODB
{
	public enum EventStatusEnum
	{
	}

	public enum CursorTypeEnum
	{
	}

	public enum LockTypeEnum
	{
	}

	public enum EventReasonEnum
	{
	}

	public enum ConnectModeEnum
	{
		adModeRead = 1
	}

	public enum RecordCreateOptionsEnum
	{
		adFailIfNotExists = -1
	}

	public enum RecordOpenOptionsEnum
	{
		adOpenSource = 0x800000
	}
}
