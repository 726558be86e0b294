using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using Microsoft.Win32;

using Galnoren.Common.Logging;

namespace RMSExchange.Util
{
    /// <summary>
    /// Manages running Windows Powershell/ExchangeShell commands and preloading any snap-ins.
    /// This is by far one of the most versatile and important component types needed for any
    /// Exchange-related task.  the methods are described in the class summary.
    /// </summary>
    public sealed class ExchangeManagementShellWrapper : IDisposable
    {
        #region Member Variables
        private bool isExchange2010or2013 = false;
        private Runspace runSpace = null;
        private RunspaceInvoke runInvoker = null;
        private RunspaceConfiguration runConfig = null;
        private WSManConnectionInfo connectionInfo = null;
        #endregion Member Variables


        /// <summary>
        /// CTOR - Initialize the ExchShellWrapper.  Registers the resolver for the Exchange
        /// assemblies and checks whether Exchange 2010 is installed in hosting mode.
        /// </summary>
        /// <param name="isExchange2010or2013">true if the local server runs Exchange 2010 or 2013</param>
        public ExchangeManagementShellWrapper(bool isExchange2010or2013)
        {
            this.isExchange2010or2013 = isExchange2010or2013;
            // The resolver must be attached before any Exchange snap-in is loaded. Dispose
            // detaches it, so a wrapper that is never disposed leaves the handler in place for the
            // whole AppDomain.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolver);

            this.IsHostingMode = false;
            if (ExchangeInfo.IsExchange2010)
            {
                try
                {
                    // This read is only attempted on Exchange 2010. If the value is missing,
                    // hosting mode stays false.
                    var partnerHostedMode = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\ExchangeServer\v14", "PartnerHostedMode", null);
                    if (partnerHostedMode != null)
                    {
                        // The cast assumes a DWORD value. A value of any other type throws
                        // InvalidCastException, which falls to the silent catch-all below, so
                        // hosting mode stays false.
                        this.IsHostingMode = ((int)partnerHostedMode) == 1;
                    }
                }
                catch (System.Security.SecurityException se)
                {
                    Logger.WriteLog("Security exception while checking for /hosting mode: {0}", se);
                }
                catch (System.IO.IOException ioe)
                {
                    Logger.WriteLog("IO exception while checking for /hosting mode: {0}", ioe);
                }
                catch (ArgumentException ae)
                {
                    Logger.WriteLog("Argument exception while checking for /hosting mode: {0}", ae);
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Initializes the EMS runspace.  If this machine is on Exchange 2010, we set up the
        /// runspace to remote back to the local machine.  Otherwise, we do the standard EMS
        /// loading of the ExchangePowershell snap-in.
        /// </summary>
        private void InitializeRunspace()
        {
            if (this.isExchange2010or2013)
            {
                // On 2010 and 2013 the shell is reached over WinRM at the local machine's own
                // PowerShell endpoint. Full serialization gives back rich objects instead of
                // property bags.
                Uri uri = new Uri(string.Format(string.Format("http://{0}/powershell?serializationLevel=Full", Environment.MachineName)));
                this.connectionInfo = new WSManConnectionInfo(
                    uri,
                    @"http://schemas.microsoft.com/powershell/Microsoft.Exchange",
                    (PSCredential)null
                    );
                // Kerberos is used with null credentials, so the call runs as the current process
                // identity.
                connectionInfo.AuthenticationMechanism = AuthenticationMechanism.Kerberos;

                this.runSpace = RunspaceFactory.CreateRunspace(connectionInfo);
            }
            else
            {
                this.runConfig = RunspaceConfiguration.Create();

                PSSnapInException warning;
                string AdminSnapIn = "Microsoft.Exchange.Management.PowerShell.Admin";
                this.runConfig.AddPSSnapIn(AdminSnapIn, out warning);
                if (warning != null)
                {
                    Logger.WriteEventWarning("Configuration warning for Exchange PowerShell [{0}]", warning.Message);
                    // A snap-in warning is not fatal, so the runspace is still created.
                    this.runSpace = RunspaceFactory.CreateRunspace(this.runConfig);
                }
                else
                {
                    this.runSpace = RunspaceFactory.CreateRunspace(this.runConfig);
                }
            }
            // Both branches reach this point with a runspace created but not yet opened. Open must
            // happen before any pipeline or invoker uses it.
            this.runSpace.Open();
        }


        /// <summary>
        /// Overload starts the Runspace Invoker.
        /// </summary>
        private void InitializeRunspaceInvoke()
        {
            if (this.runSpace == null)
            {
                InitializeRunspace();
            }

            // The invoker shares the one runspace that the PipelineInvoke methods also use.
            this.runInvoker = new RunspaceInvoke(this.runSpace);
        }


        /// <summary>
        /// Reqeusts the Runspace (Powershell Runner) to run an emsCommand that does not rely on changing the result.
        /// </summary>
        /// <param name="emsCommand">The command to send to PowerShell</param>
        public ICollection<PSObject> RunspaceInvoke(string emsCommand)
        {
            // The runspace is created lazily on first use, so constructing the wrapper never
            // contacts Exchange.
            if (this.runInvoker == null)
            {
                InitializeRunspaceInvoke();
            }

            return this.runInvoker.Invoke(emsCommand);
        }


        /// <summary>
        /// Reqeusts a Runspace request for an emsCommand that returns an IList of errors.
        /// </summary>
        /// <param name="emsCommand">The command to send to PowerShell</param>
        /// <param name="input">the input passed to the command</param>
        /// <param name="errors">the errors raised by the command</param>
        public ICollection<PSObject> RunspaceInvoke(string emsCommand, IEnumerable input, out IList errors)
        {
            if (this.runInvoker == null)
            {
                InitializeRunspaceInvoke();
            }

            return this.runInvoker.Invoke(emsCommand, input, out errors);
        }


        /// <summary>
        /// Invokes a sequence of PowerShell commands through a Runspace connection.
        /// </summary>
        /// <param name="emsCommands">The commands to send to PowerShell</param>
        public ICollection<PSObject> PipelineInvoke(Collection<Command> emsCommands, out PipelineReader<object> errors)
        {
            if (this.runSpace == null)
            {
                InitializeRunspace();
            }

            Pipeline pipeline = runSpace.CreatePipeline();
            foreach (Command command in emsCommands)
            {
                pipeline.Commands.Add(command);
            }

            Collection<PSObject> results = pipeline.Invoke();
            // The error reader is taken after Invoke returns, so it holds every non-terminating
            // error raised by the pipeline. Terminating errors are thrown from Invoke instead.
            errors = pipeline.Error;
            pipeline = null;
            return results;

        }


        /// <summary>
        /// Invokes a sequence of PowerShell commands through a Runspace connection.
        /// </summary>
        /// <param name="emsCommands">The commands to send to PowerShell</param>
        public ICollection<PSObject> PipelineInvoke(Collection<Command> emsCommands)
        {
            if (this.runSpace == null)
            {
                InitializeRunspace();
            }

            Pipeline pipeline = runSpace.CreatePipeline();
            foreach (Command command in emsCommands)
            {
                pipeline.Commands.Add(command);
            }

            // Non-terminating errors from this overload are discarded. Use the overload with an
            // out parameter to see them.
            return pipeline.Invoke();

        }


        /// <summary>
        /// Initiates a Runspace pipeline and invokes an emsCommand through that
        /// connnection.  This command only supports one alone command and not a sequence
        /// pipeline.
        /// </summary>
        /// <param name="emsCommand">The powershell command to send through the main connection</param>
        public ICollection<PSObject> PipelineInvoke(Command emsCommand, out PipelineReader<object> errors)
        {
            if (this.runSpace == null)
            {
                InitializeRunspace();
            }

            Pipeline pipeline = this.runSpace.CreatePipeline();
            pipeline.Commands.Add(emsCommand);

            Collection<PSObject> results = pipeline.Invoke();
            errors = pipeline.Error;
            pipeline = null;
            return results;
        }


        /// <summary>
        /// Initiates a Runspace pipeline and invokes an emsCommand through that
        /// connnection.  This command only supports one alone command and not a sequence
        /// pipeline.
        /// </summary>
        /// <param name="emsCommand">The powershell command to send through the main connection</param>
        public ICollection<PSObject> PipelineInvoke(Command emsCommand)
        {
            if (this.runSpace == null)
            {
                InitializeRunspace();
            }

            Pipeline pipeline = runSpace.CreatePipeline();
            pipeline.Commands.Add(emsCommand);

            return pipeline.Invoke();
        }


        /// <summary>
        /// Gets the string value of a PSObject type's property.  The contents of some
        /// properties are stored as nested types and is not as easy as just using the
        /// ToString() method of the parent object.
        /// </summary>
        /// <param name="propObject">The PSObject containing the property object you
        /// desire.</param>
        /// <param name="propName">The name of the property you desire</param>
        public string GetPSPropertyInfo(PSObject propObject, string propName)
        {
            PSPropertyInfo info = propObject.Properties[propName];
            if (info == null || info.Value == null)
            {
                // A missing property and a null value both come back as an empty string, so
                // callers cannot tell them apart.
                return "";
            }
            return info.Value.ToString();
        }


        /// <summary>
        /// Gets the PSProperty value requested if it exists.
        /// </summary>
        /// <param name="propObject">The PSObject containing the property</param>
        /// <param name="propName">The name of the property</param>
        /// <returns>the property value, or null if the property does not exist</returns>
        public object GetPSPropertyObject(PSObject propObject, string propName)
        {
            PSPropertyInfo info = propObject.Properties[propName];
            // Unlike GetPSPropertyInfo, this returns null only for a missing property. A present
            // property whose value is null also returns null.
            if (info == null)
            {
                return null;
            }
            return info.Value;
        }


        /// <summary>
        /// Finds the Exchagne powershell assemblies if Powershell cannot
        /// find them on its own.
        /// </summary>
        private static Assembly AssemblyResolver(object p, ResolveEventArgs args)
        {
            try
            {
                // Only Exchange assemblies are handled. Returning null for anything else lets the
                // normal resolution failure go ahead.
                if (args.Name.Contains("Microsoft.Exchange"))
                {
                    //look for the assembly in the EMS
                    string pfdir = null;
                    try { pfdir = Environment.GetEnvironmentVariable("ProgramFiles"); }
                    catch { }

                    if (string.IsNullOrEmpty(pfdir)) pfdir = @"C:\Program Files";

                    // The simple name is the text before the first comma of the full name. For
                    // example, "Microsoft.Exchange.Data, Version=..." becomes
                    // "Microsoft.Exchange.Data.dll".
                    string searchAssemblyName = String.Format("{0}.dll", args.Name.Split(new char[] { ',' })[0]);

                    string path;
                    if (ExchangeInfo.IsExchange2013)
                    {
                        // The default here is used only when the registry key exists but the value
                        // does not. If the whole key is missing, GetValue returns null, ToString
                        // throws, and the catch below returns null.
                        path = System.IO.Path.Combine(
                            Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\ExchangeServer\v15\Setup", "MsiInstallPath", System.IO.Path.Combine(pfdir, @"Microsoft\Exchange Server\v15\")).ToString(),
                            @"Bin\");
                    }
                    else if (ExchangeInfo.IsExchange2010)
                    {
                        path = System.IO.Path.Combine(
                            Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\ExchangeServer\v14\Setup", "MsiInstallPath", System.IO.Path.Combine(pfdir, @"Microsoft\Exchange Server\v14\")).ToString(),
                            @"Bin\");
                    }
                    else
                    {
                        path = System.IO.Path.Combine(
                            Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Exchange\Setup", "MsiInstallPath", System.IO.Path.Combine(pfdir, @"Microsoft\Exchange Server\")).ToString(),
                            @"Bin\");
                    }

                    string assemblyPath = System.IO.Path.Combine(path, searchAssemblyName);
                    if (!System.IO.File.Exists(assemblyPath))
                    {
                        //check the \en directory to try and find the dll
                        path = path + @"en\";
                        assemblyPath = System.IO.Path.Combine(path, searchAssemblyName);
                        if (!System.IO.File.Exists(assemblyPath))
                        {
                            //we cant find.... give up
                            return null;
                        }
                    }

                    Logger.WriteLog("Looking for Exchange Assembly '{0}' in '{1}'", searchAssemblyName, path);
                    // LoadFrom loads from this exact path, so a matching assembly in Bin takes
                    // precedence over the en copy.
                    return Assembly.LoadFrom(assemblyPath); ;
                }
            }
            catch (Exception aex)
            {
                Logger.WriteLog("Exception while resolving assembly: {0}", aex);
            }

            return null;
        }


        /// <summary>
        /// Gets a value representing if the current machine is
        /// on "Hosted" Exchange 2010.
        /// </summary>
        public bool IsHostingMode { get; private set; }

        
        /// <summary>
        /// Implementation of the IDisposable pattern.
        /// </summary>
        public void Dispose()
        {
            if (this.runInvoker != null)
            {
                this.runInvoker.Dispose();
                this.runInvoker = null;
            }

            if (this.runSpace != null)
            {
                // The invoker is disposed before the runspace it wraps is closed.
                this.runSpace.Close();
                this.runSpace = null;
            }

            // Removing a new delegate instance still works, because delegates for the same static
            // method compare equal.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolver);
       }
    }
}
