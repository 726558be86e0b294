using System;

using RMSExchange.Util;
using RMSExchange.RequestHandlers;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;

namespace RMSExchange.Processes
{
	/// <summary>
	/// Generic process to handle mounting operations.
  /// 
	/// </summary>
  public abstract class MountDismountProcess : ReplayManagerRequestor.Process.VssRequestProcess
	{
    /// <summary>
    /// -1 is kept until the constructor sets it. The timeout is stored for subclasses and is not
    /// read in this class.
    /// </summary>
    protected int timeout = -1;
    protected string storeName = String.Empty;
    

    public MountDismountProcess(string exchComponentName, int mountTimeout)
    {
      this.timeout = mountTimeout;
      this.storeName = exchComponentName;
    }

    #region Implemented Methods

		/// <summary>
		/// Returns false without calling ProcessRequest when the store name is null or empty. Any
		/// exception from ProcessRequest is swallowed and also gives false.
		/// </summary>
		protected override bool RunVSSRequestorProcess( )
		{
      try
      {
        // If we have a valid store name... continue
        if( !String.IsNullOrEmpty(storeName) )
        {
          // run the child class function to do the process request
          ProcessRequest();
				
          // if the run has a success... return true.
          return this.Status;
        }
			}// if we hit an error... return false
			catch{}

			return false;
		}

    #endregion

    #region Abstract Methods

    /// <summary>
    /// Overridden by child class.  Meant to do the actual work
    /// of performing the request to mount or unmount a database.
    /// </summary>
    protected abstract void ProcessRequest();

    /// <summary>
    /// Overriden by child class to specify the type of component that is being
    /// Flipped
    /// </summary>
    protected abstract string ComponentType
    {
      get;
    }


    #endregion
	}
}
