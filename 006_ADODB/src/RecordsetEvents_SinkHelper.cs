/*
 * Connects ADO recordset events to managed handlers by registering sink objects with the
 * recordset's COM connection point. The provider wraps the recordset as a connection point
 * container. On the first add it looks up the event connection point and starts a sink list. Each
 * add_ method builds a new sink holding only that one handler, advises it, stores the cookie, and
 * keeps the sink in the list. Each remove_ method finds the first sink holding an equal handler,
 * takes it out of the list and unadvises it. When the last sink goes, the provider releases the
 * connection point and sets the list to null, so the next add starts over. Every add and remove
 * runs under lock(this).
 */
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
	#region RecordsetEvents_SinkHelper class

	/// <summary>
	/// Handles sinking of events raised by the RecordsetEvents COM interface.
	/// Instances of this class are managed by the container class. There
	/// should not be any need to use this class directly.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed partial class RecordsetEvents_SinkHelper
	{
		/// <summary>
		/// The cookie from Advise for this sink. remove_ methods pass it to Unadvise to detach
		/// exactly this sink.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// Each delegate starts as null. The provider then sets exactly one of them, so a sink
		/// answers to one event and ignores all the rest.
		/// </summary>
		internal RecordsetEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_WillChangeFieldDelegate = null;
			m_FieldChangeCompleteDelegate = null;
			m_WillChangeRecordDelegate = null;
			m_RecordChangeCompleteDelegate = null;
			m_WillChangeRecordsetDelegate = null;
			m_RecordsetChangeCompleteDelegate = null;
			m_WillMoveDelegate = null;
			m_MoveCompleteDelegate = null;
			m_EndOfRecordsetDelegate = null;
			m_FetchProgressDelegate = null;
			m_FetchCompleteDelegate = null;
		}

		#region RecordsetEvents_SinkHelper Members

		/// <summary>
		/// Every method follows the same pattern: call the delegate if it is set, otherwise return.
		/// A sink created for another event receives this call too, and it drops it here.
		/// </summary>
		public void WillChangeField(int cFields,object Fields,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_WillChangeFieldDelegate != null)
				m_WillChangeFieldDelegate(cFields,Fields,ref adStatus,pRecordset);
		}

		public void FieldChangeComplete(int cFields,object Fields,ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_FieldChangeCompleteDelegate != null)
				m_FieldChangeCompleteDelegate(cFields,Fields,pError,ref adStatus,pRecordset);
		}

		public void WillChangeRecord(EventReasonEnum adReason,int cRecords,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_WillChangeRecordDelegate != null)
				m_WillChangeRecordDelegate(adReason,cRecords,ref adStatus,pRecordset);
		}

		public void RecordChangeComplete(EventReasonEnum adReason,int cRecords,ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_RecordChangeCompleteDelegate != null)
				m_RecordChangeCompleteDelegate(adReason,cRecords,pError,ref adStatus,pRecordset);
		}

		public void WillChangeRecordset(EventReasonEnum adReason,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_WillChangeRecordsetDelegate != null)
				m_WillChangeRecordsetDelegate(adReason,ref adStatus,pRecordset);
		}

		public void RecordsetChangeComplete(EventReasonEnum adReason,ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_RecordsetChangeCompleteDelegate != null)
				m_RecordsetChangeCompleteDelegate(adReason,pError,ref adStatus,pRecordset);
		}

		public void WillMove(EventReasonEnum adReason,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_WillMoveDelegate != null)
				m_WillMoveDelegate(adReason,ref adStatus,pRecordset);
		}

		public void MoveComplete(EventReasonEnum adReason,ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_MoveCompleteDelegate != null)
				m_MoveCompleteDelegate(adReason,pError,ref adStatus,pRecordset);
		}

		/// <summary>
		/// fMoreData is passed by reference. A handler can set it, and the new value goes back to
		/// the recordset.
		/// </summary>
		public void EndOfRecordset(ref bool fMoreData,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_EndOfRecordsetDelegate != null)
				m_EndOfRecordsetDelegate(ref fMoreData,ref adStatus,pRecordset);
		}

		public void FetchProgress(int Progress,int MaxProgress,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_FetchProgressDelegate != null)
				m_FetchProgressDelegate(Progress,MaxProgress,ref adStatus,pRecordset);
		}

		public void FetchComplete(ADODB.Error pError,ref EventStatusEnum adStatus,ADODB.Recordset pRecordset)
		{
			if(m_FetchCompleteDelegate != null)
				m_FetchCompleteDelegate(pError,ref adStatus,pRecordset);
		}

		#endregion
	}

	#endregion RecordsetEvents_SinkHelper class

	#region RecordsetEvents_EventProvider class

	internal sealed partial class RecordsetEvents_EventProvider : IDisposable
	{
		/// <summary>
		/// The recordset as passed to the constructor, cast to a connection point container. Init
		/// uses it to look up the event connection point.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// One entry for each handler added and not yet removed. It is null before the first add
		/// and again after the last remove. remove_ methods check for that null.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// The event connection point every sink is advised on. Null means there are no
		/// registrations, and the next add_ call runs Init.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Looks up the connection point for the interface ID built below and starts an empty sink
		/// list. It runs only when m_ConnectionPoint is null, which is also when the list is null.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
			byte[] riidBytes = new byte[16];
			riidBytes[0] = (byte)102;
			riidBytes[1] = (byte)2;
			riidBytes[2] = (byte)0;
			riidBytes[3] = (byte)0;
			riidBytes[4] = (byte)0;
			riidBytes[5] = (byte)0;
			riidBytes[6] = (byte)16;
			riidBytes[7] = (byte)0;
			riidBytes[8] = (byte)128;
			riidBytes[9] = (byte)0;
			riidBytes[10] = (byte)0;
			riidBytes[11] = (byte)170;
			riidBytes[12] = (byte)0;
			riidBytes[13] = (byte)109;
			riidBytes[14] = (byte)46;
			riidBytes[15] = (byte)164;
			// The 16 bytes become the interface ID of the event interface requested from the
			// container.
			Guid riid = new Guid(riidBytes);
			m_ConnectionPointContainer.FindConnectionPoint(ref riid,out pCP);
			m_ConnectionPoint = pCP;
			// The list is replaced here rather than cleared, because the last remove left it null.
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Registers one handler. Adding the same delegate twice creates two sinks and two advises,
		/// so the handler runs twice for each event.
		/// </summary>
		public void add_WillChangeField(ADODB.RecordsetEvents_WillChangeFieldEventHandler value)
		{
			// Holding the lock covers the null check, Init, Advise and the list update, so two
			// threads cannot both run Init or misorder list entries.
			lock(this)
			{
				// The connection point is looked up only when the first handler arrives.
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				// If Advise throws, the sink never reaches the list and the provider's state stays
				// as it was.
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				// The delegate is assigned after Advise. An event that arrives in between finds a
				// null delegate and is dropped by the sink's null check.
				oSink.m_WillChangeFieldDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		/// <summary>
		/// Withdraws one registration of an equal handler. Removing a handler that was never added
		/// finds no match and does nothing.
		/// </summary>
		public void remove_WillChangeField(ADODB.RecordsetEvents_WillChangeFieldEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					// cnt is the count before removal. The loop breaks straight after RemoveAt, so
					// the shifted indexes are never read.
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Equals compares delegates by target and method. A new delegate made from
						// the same method on the same object therefore matches the one that was
						// stored.
						if(oSink.m_WillChangeFieldDelegate != null && oSink.m_WillChangeFieldDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							// Because cnt counts the list before removal, 1 means the list is now
							// empty. For example, with two sinks the first removal leaves cnt at 2
							// and keeps the connection point. The second removal sees cnt 1,
							// releases it and resets both fields.
							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// Only the first match is removed. A handler added twice needs two
							// removes.
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence as add_WillChangeField. The handler goes into
		/// m_FieldChangeCompleteDelegate.
		/// </summary>
		public void add_FieldChangeComplete(ADODB.RecordsetEvents_FieldChangeCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_FieldChangeCompleteDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		/// <summary>
		/// Same as remove_WillChangeField, but it matches on m_FieldChangeCompleteDelegate. Sinks
		/// added for other events are skipped.
		/// </summary>
		public void remove_FieldChangeComplete(ADODB.RecordsetEvents_FieldChangeCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_FieldChangeCompleteDelegate != null && oSink.m_FieldChangeCompleteDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence. Only the WillChangeRecord delegate is set on the new sink.
		/// </summary>
		public void add_WillChangeRecord(ADODB.RecordsetEvents_WillChangeRecordEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_WillChangeRecordDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		/// <summary>
		/// Matches only sinks whose WillChangeRecord delegate equals value. It releases the
		/// connection point when this was the last sink of any kind.
		/// </summary>
		public void remove_WillChangeRecord(ADODB.RecordsetEvents_WillChangeRecordEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_WillChangeRecordDelegate != null && oSink.m_WillChangeRecordDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the RecordChangeComplete handler.
		/// </summary>
		public void add_RecordChangeComplete(ADODB.RecordsetEvents_RecordChangeCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_RecordChangeCompleteDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		public void remove_RecordChangeComplete(ADODB.RecordsetEvents_RecordChangeCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_RecordChangeCompleteDelegate != null && oSink.m_RecordChangeCompleteDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the WillChangeRecordset handler.
		/// </summary>
		public void add_WillChangeRecordset(ADODB.RecordsetEvents_WillChangeRecordsetEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_WillChangeRecordsetDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		public void remove_WillChangeRecordset(ADODB.RecordsetEvents_WillChangeRecordsetEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_WillChangeRecordsetDelegate != null && oSink.m_WillChangeRecordsetDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the RecordsetChangeComplete handler.
		/// </summary>
		public void add_RecordsetChangeComplete(ADODB.RecordsetEvents_RecordsetChangeCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_RecordsetChangeCompleteDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		public void remove_RecordsetChangeComplete(ADODB.RecordsetEvents_RecordsetChangeCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_RecordsetChangeCompleteDelegate != null && oSink.m_RecordsetChangeCompleteDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the WillMove handler.
		/// </summary>
		public void add_WillMove(ADODB.RecordsetEvents_WillMoveEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_WillMoveDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		public void remove_WillMove(ADODB.RecordsetEvents_WillMoveEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_WillMoveDelegate != null && oSink.m_WillMoveDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the MoveComplete handler.
		/// </summary>
		public void add_MoveComplete(ADODB.RecordsetEvents_MoveCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_MoveCompleteDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		public void remove_MoveComplete(ADODB.RecordsetEvents_MoveCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_MoveCompleteDelegate != null && oSink.m_MoveCompleteDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the EndOfRecordset handler.
		/// </summary>
		public void add_EndOfRecordset(ADODB.RecordsetEvents_EndOfRecordsetEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_EndOfRecordsetDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		public void remove_EndOfRecordset(ADODB.RecordsetEvents_EndOfRecordsetEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_EndOfRecordsetDelegate != null && oSink.m_EndOfRecordsetDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the FetchProgress handler.
		/// </summary>
		public void add_FetchProgress(ADODB.RecordsetEvents_FetchProgressEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_FetchProgressDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		public void remove_FetchProgress(ADODB.RecordsetEvents_FetchProgressEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_FetchProgressDelegate != null && oSink.m_FetchProgressDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same add sequence, for the FetchComplete handler.
		/// </summary>
		public void add_FetchComplete(ADODB.RecordsetEvents_FetchCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();

				ADODB.RecordsetEvents_SinkHelper oSink = new ADODB.RecordsetEvents_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(oSink,out dwCookie);
				oSink.m_dwCookie = dwCookie;
				oSink.m_FetchCompleteDelegate = value;
				m_aEventSinkHelpers.Add(oSink);
			}
		}

		/// <summary>
		/// Matches only FetchComplete delegates. Like every remove_ method, it releases the shared
		/// connection point only when the sink count drops to zero across all event kinds.
		/// </summary>
		public void remove_FetchComplete(ADODB.RecordsetEvents_FetchCompleteEventHandler value)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers != null)
				{
					int cnt = m_aEventSinkHelpers.Count;
					for(int i=0;i<cnt;i++)
					{
						ADODB.RecordsetEvents_SinkHelper oSink = (ADODB.RecordsetEvents_SinkHelper)m_aEventSinkHelpers[i];
						if(oSink.m_FetchCompleteDelegate != null && oSink.m_FetchCompleteDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSink.m_dwCookie);

							if(cnt <= 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}


		/// <summary>
		/// The cast throws InvalidCastException if the object does not support a connection point
		/// container. No connection point is looked up until the first handler is added.
		/// </summary>
		public RecordsetEvents_EventProvider(object objRecordset)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)objRecordset;
		}

		public void Dispose()
		{
			this.Finalize();
			GC.SuppressFinalize(this);
		}
	}

	#endregion RecordsetEvents_EventProvider class
}
