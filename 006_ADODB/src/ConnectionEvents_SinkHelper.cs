/*
 * Relays ADO connection events raised through COM to managed handlers. The event source calls one
 * of the methods below. That method passes its arguments unchanged to the delegate field for that
 * event, and it does nothing when no delegate is set. The ref parameters carry any change a
 * handler makes, such as a new adStatus, back to the caller. m_dwCookie holds the value a
 * connection point returns for this sink, so the registration can be withdrawn later.
 */
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
	#region ConnectionEvents_SinkHelper class

	/// <summary>
	/// Handles sinking of events raised by the ConnectionEvents COM interface.
	/// Instances of this class are managed by the container class. There
	/// should not be any need to use this class directly.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed partial class ConnectionEvents_SinkHelper
	{
		/// <summary>
		/// Holds the cookie returned when this sink is registered with a connection point.
		/// Withdrawing the registration needs this same value.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// Starts with cookie 0 and with every delegate unset. Until a delegate is assigned, each
		/// event method returns without doing anything.
		/// </summary>
		internal ConnectionEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_InfoMessageDelegate = null;
			m_BeginTransCompleteDelegate = null;
			m_CommitTransCompleteDelegate = null;
			m_RollbackTransCompleteDelegate = null;
			m_WillExecuteDelegate = null;
			m_ExecuteCompleteDelegate = null;
			m_WillConnectDelegate = null;
			m_ConnectCompleteDelegate = null;
			m_DisconnectDelegate = null;
		}

		#region ConnectionEvents_SinkHelper Members

		/// <summary>
		/// When m_InfoMessageDelegate is null, the event is ignored. When it is set, the handler
		/// gets adStatus by reference, so the value it leaves there is what the event source sees
		/// after the call.
		/// </summary>
		public void InfoMessage(ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Connection pConnection)
		{
			if(m_InfoMessageDelegate != null)
				m_InfoMessageDelegate(pError,ref adStatus,pConnection);
		}

		public void BeginTransComplete(System.Int32 TransactionLevel,ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Connection pConnection)
		{
			if(m_BeginTransCompleteDelegate != null)
				m_BeginTransCompleteDelegate(TransactionLevel,pError,ref adStatus,pConnection);
		}

		public void CommitTransComplete(ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Connection pConnection)
		{
			if(m_CommitTransCompleteDelegate != null)
				m_CommitTransCompleteDelegate(pError,ref adStatus,pConnection);
		}

		public void RollbackTransComplete(ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Connection pConnection)
		{
			if(m_RollbackTransCompleteDelegate != null)
				m_RollbackTransCompleteDelegate(pError,ref adStatus,pConnection);
		}

		/// <summary>
		/// All five ref arguments go straight through to the handler. A handler can rewrite Source,
		/// CursorType, LockType, Options or adStatus, and the command is then run with those
		/// values.
		/// </summary>
		public void WillExecute(ref System.String Source,ref CursorTypeEnum CursorType,ref LockTypeEnum LockType,ref System.Int32 Options,ref EventStatusEnum adStatus,ADODB.Command pCommand,ADODB.Recordset pRecordset,ADODB.Connection pConnection)
		{
			if(m_WillExecuteDelegate != null)
				m_WillExecuteDelegate(ref Source,ref CursorType,ref LockType,ref Options,ref adStatus,pCommand,pRecordset,pConnection);
		}

		public void ExecuteComplete(System.Int32 RecordsAffected,ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Command pCommand,ADODB.Recordset pRecordset,ADODB.Connection pConnection)
		{
			if(m_ExecuteCompleteDelegate != null)
				m_ExecuteCompleteDelegate(RecordsAffected,pError,ref adStatus,pCommand,pRecordset,pConnection);
		}

		public void WillConnect(ref System.String ConnectionString,ref System.String UserID,ref System.String Password,ref System.Int32 Options,ref EventStatusEnum adStatus,ADODB.Connection pConnection)
		{
			if(m_WillConnectDelegate != null)
				m_WillConnectDelegate(ref ConnectionString,ref UserID,ref Password,ref Options,ref adStatus,pConnection);
		}

		public void ConnectComplete(ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Connection pConnection)
		{
			if(m_ConnectCompleteDelegate != null)
				m_ConnectCompleteDelegate(pError,ref adStatus,pConnection);
		}

		public void Disconnect(ref EventStatusEnum adStatus,ADODB.Connection pConnection)
		{
			if(m_DisconnectDelegate != null)
				m_DisconnectDelegate(ref adStatus,pConnection);
		}

		#endregion
	}

	#endregion ConnectionEvents_SinkHelper class
}
