/*
 * Adds one public delegate field per connection event to the partial ConnectionEvents sink,
 * covering informational messages, transaction completion, statement execution, connecting and
 * disconnecting.
 */
using System;

namespace ADODB
{
	public sealed partial class ConnectionEvents_SinkHelper
	{
		/// <summary>
		/// The handler of each ConnectionEvents event; the sink forwards an event only to its own.
		/// </summary>
		public ConnectionEvents_InfoMessageEventHandler m_InfoMessageDelegate;
		/// <summary>
		/// Begin, commit and rollback each have their own field, so a handler stored for one
		/// transaction event is not called for the other two.
		/// </summary>
		public ConnectionEvents_BeginTransCompleteEventHandler m_BeginTransCompleteDelegate;
		public ConnectionEvents_CommitTransCompleteEventHandler m_CommitTransCompleteDelegate;
		public ConnectionEvents_RollbackTransCompleteEventHandler m_RollbackTransCompleteDelegate;
		public ConnectionEvents_WillExecuteEventHandler m_WillExecuteDelegate;
		public ConnectionEvents_ExecuteCompleteEventHandler m_ExecuteCompleteDelegate;
		public ConnectionEvents_WillConnectEventHandler m_WillConnectDelegate;
		public ConnectionEvents_ConnectCompleteEventHandler m_ConnectCompleteDelegate;
		public ConnectionEvents_DisconnectEventHandler m_DisconnectDelegate;
	}
}
