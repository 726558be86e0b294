// Stand-in for the ADODB COM interop types (adodb.dll): the event handler delegates of the
// ConnectionEvents and RecordsetEvents source interfaces, in the forms the sinks invoke them.
namespace ADODB
{
	public delegate void ConnectionEvents_InfoMessageEventHandler(Error pError, ref EventStatusEnum adStatus, Connection pConnection);
	public delegate void ConnectionEvents_BeginTransCompleteEventHandler(int TransactionLevel, Error pError, ref EventStatusEnum adStatus, Connection pConnection);
	public delegate void ConnectionEvents_CommitTransCompleteEventHandler(Error pError, ref EventStatusEnum adStatus, Connection pConnection);
	public delegate void ConnectionEvents_RollbackTransCompleteEventHandler(Error pError, ref EventStatusEnum adStatus, Connection pConnection);
	public delegate void ConnectionEvents_WillExecuteEventHandler(ref string Source, ref CursorTypeEnum CursorType, ref LockTypeEnum LockType, ref int Options, ref EventStatusEnum adStatus, Command pCommand, Recordset pRecordset, Connection pConnection);
	public delegate void ConnectionEvents_ExecuteCompleteEventHandler(int RecordsAffected, Error pError, ref EventStatusEnum adStatus, Command pCommand, Recordset pRecordset, Connection pConnection);
	public delegate void ConnectionEvents_WillConnectEventHandler(ref string ConnectionString, ref string UserID, ref string Password, ref int Options, ref EventStatusEnum adStatus, Connection pConnection);
	public delegate void ConnectionEvents_ConnectCompleteEventHandler(Error pError, ref EventStatusEnum adStatus, Connection pConnection);
	public delegate void ConnectionEvents_DisconnectEventHandler(ref EventStatusEnum adStatus, Connection pConnection);

	public delegate void RecordsetEvents_WillChangeFieldEventHandler(int cFields, object Fields, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_FieldChangeCompleteEventHandler(int cFields, object Fields, Error pError, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_WillChangeRecordEventHandler(EventReasonEnum adReason, int cRecords, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_RecordChangeCompleteEventHandler(EventReasonEnum adReason, int cRecords, Error pError, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_WillChangeRecordsetEventHandler(EventReasonEnum adReason, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_RecordsetChangeCompleteEventHandler(EventReasonEnum adReason, Error pError, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_WillMoveEventHandler(EventReasonEnum adReason, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_MoveCompleteEventHandler(EventReasonEnum adReason, Error pError, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_EndOfRecordsetEventHandler(ref bool fMoreData, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_FetchProgressEventHandler(int Progress, int MaxProgress, ref EventStatusEnum adStatus, Recordset pRecordset);
	public delegate void RecordsetEvents_FetchCompleteEventHandler(Error pError, ref EventStatusEnum adStatus, Recordset pRecordset);
}
