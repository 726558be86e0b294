using System;
using System.Runtime.InteropServices;

namespace ADODB
{
	public sealed partial class RecordsetEvents_SinkHelper
	{
		/// <summary>
		/// The handler of each RecordsetEvents event; the sink forwards an event only to its own.
		/// </summary>
		public RecordsetEvents_WillChangeFieldEventHandler m_WillChangeFieldDelegate;
		public RecordsetEvents_FieldChangeCompleteEventHandler m_FieldChangeCompleteDelegate;
		public RecordsetEvents_WillChangeRecordEventHandler m_WillChangeRecordDelegate;
		public RecordsetEvents_RecordChangeCompleteEventHandler m_RecordChangeCompleteDelegate;
		public RecordsetEvents_WillChangeRecordsetEventHandler m_WillChangeRecordsetDelegate;
		public RecordsetEvents_RecordsetChangeCompleteEventHandler m_RecordsetChangeCompleteDelegate;
		public RecordsetEvents_WillMoveEventHandler m_WillMoveDelegate;
		public RecordsetEvents_MoveCompleteEventHandler m_MoveCompleteDelegate;
		public RecordsetEvents_EndOfRecordsetEventHandler m_EndOfRecordsetDelegate;
		public RecordsetEvents_FetchProgressEventHandler m_FetchProgressDelegate;
		public RecordsetEvents_FetchCompleteEventHandler m_FetchCompleteDelegate;
	}

	internal sealed partial class RecordsetEvents_EventProvider
	{
		/// <summary>
		/// Unadvises every sink still on the connection point and releases it; Dispose calls this.
		/// </summary>
		public void Finalize()
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					return;

				try
				{
					if(m_aEventSinkHelpers != null)
					{
						foreach(RecordsetEvents_SinkHelper oSink in m_aEventSinkHelpers)
						{
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
						}
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
				}
				catch(Exception)
				{
				}
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}
}
