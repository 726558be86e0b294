// Stands in for the Windows PowerShell 2.0 hosting API (System.Management.Automation): runspaces
// (local with a snap-in, or remote over WinRM), pipelines of commands with parameters, their output
// as PSObjects and their non-terminating errors. No PowerShell runs here: the only shell a runspace
// reaches is the Exchange management shell of ExchangeServer.cs, which runs the commands.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation.Runspaces;

namespace System.Management.Automation
{
    /// <summary>
    /// An object with named properties, as a cmdlet writes it.
    /// </summary>
    public class PSObject
    {
        private readonly object baseObject;
        private readonly PSMemberInfoCollection<PSPropertyInfo> properties = new PSMemberInfoCollection<PSPropertyInfo>();

        public PSObject()
        {
        }

        public PSObject(object obj)
        {
            baseObject = obj;
            // Property values are read once here and copied, and strings and primitives get no
            // properties; the real PSObject reads adapted properties from the object when they are
            // asked for, and exposes, for instance, a string's Length.
            if (obj != null && !(obj is string) && !obj.GetType().IsPrimitive)
            {
                foreach (Reflection.PropertyInfo p in obj.GetType().GetProperties())
                {
                    if (p.GetIndexParameters().Length == 0)
                        properties.Add(new PSPropertyInfo(p.Name, p.GetValue(obj, null)));
                }
            }
        }

        public PSMemberInfoCollection<PSPropertyInfo> Properties { get { return properties; } }

        /// <summary>
        /// Members holds only the properties here; the real Members also lists methods and other
        /// members.
        /// </summary>
        public PSMemberInfoCollection<PSPropertyInfo> Members { get { return properties; } }

        /// <summary>
        /// An object made with no base object gives itself here; the real one gives a
        /// PSCustomObject.
        /// </summary>
        public object BaseObject { get { return baseObject ?? this; } }

        /// <summary> Wraps an object; a PSObject is returned as it is, null as null. </summary>
        public static PSObject AsPSObject(object obj)
        {
            if (obj == null)
                return null;
            return obj as PSObject ?? new PSObject(obj);
        }

        public override string ToString()
        {
            if (baseObject != null)
                return baseObject.ToString();
            PSPropertyInfo name = properties["Name"];
            return name != null && name.Value != null ? name.Value.ToString() : string.Empty;
        }
    }

    public class PSPropertyInfo
    {
        public PSPropertyInfo(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return Name + " = " + Value;
        }
    }

    /// <summary>
    /// The properties of a PSObject by name (ignoring case); a missing name gives null.
    /// </summary>
    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSPropertyInfo
    {
        private readonly List<T> members = new List<T>();

        public T this[string name]
        {
            get { return members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public void Add(T member)
        {
            // A member whose name is already present replaces that member here; the real
            // collection throws on such an Add.
            members.RemoveAll(m => string.Equals(m.Name, member.Name, StringComparison.OrdinalIgnoreCase));
            members.Add(member);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return members.GetEnumerator();
        }
    }

    public struct SwitchParameter
    {
        private readonly bool isPresent;

        public SwitchParameter(bool isPresent)
        {
            this.isPresent = isPresent;
        }

        public bool IsPresent { get { return isPresent; } }

        public static implicit operator SwitchParameter(bool value)
        {
            return new SwitchParameter(value);
        }

        public static implicit operator bool(SwitchParameter value)
        {
            return value.isPresent;
        }

        public override string ToString()
        {
            return isPresent.ToString();
        }
    }

    public sealed class PSCredential
    {
        public PSCredential(string userName, Security.SecureString password)
        {
            // The password is not kept and there is no Password property; the real PSCredential
            // stores the password there.
            UserName = userName;
        }

        public string UserName { get; private set; }
    }

    public class PSSnapInException : Exception
    {
        public PSSnapInException(string message)
            : base(message)
        {
        }
    }

    /// <summary> A command a runspace does not know (thrown from Invoke, a terminating error). </summary>
    public class CommandNotFoundException : Exception
    {
        public CommandNotFoundException(string message)
            : base(message)
        {
        }
    }

    /// <summary> A non-terminating error a command wrote. </summary>
    public class ErrorRecord
    {
        public ErrorRecord(Exception exception, string errorId, object targetObject)
        {
            Exception = exception;
            ErrorId = errorId;
            TargetObject = targetObject;
        }

        public Exception Exception { get; private set; }
        public string ErrorId { get; private set; }
        public object TargetObject { get; private set; }

        public override string ToString()
        {
            return Exception.Message;
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public enum AuthenticationMechanism
    {
        Default = 0,
        Basic = 1,
        Negotiate = 2,
        NegotiateWithImplicitCredential = 3,
        Credssp = 4,
        Digest = 5,
        Kerberos = 6
    }

    /// <summary> A remote runspace's endpoint: the WinRM address and the shell (configuration) URI. </summary>
    public sealed class WSManConnectionInfo
    {
        public WSManConnectionInfo(Uri uri, string shellUri, PSCredential credential)
        {
            ConnectionUri = uri;
            ShellUri = shellUri;
            Credential = credential;
        }

        public Uri ConnectionUri { get; private set; }
        public string ShellUri { get; private set; }
        public PSCredential Credential { get; private set; }
        public AuthenticationMechanism AuthenticationMechanism { get; set; }
    }

    /// <summary> The snap-ins a local runspace loads. </summary>
    public sealed class RunspaceConfiguration
    {
        private readonly List<string> snapIns = new List<string>();

        private RunspaceConfiguration()
        {
        }

        public static RunspaceConfiguration Create()
        {
            return new RunspaceConfiguration();
        }

        internal IList<string> SnapIns { get { return snapIns; } }

        /// <summary>
        /// Adds a registered snap-in. An unknown name throws; warning is null when it loads cleanly.
        /// </summary>
        public void AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = null;
            if (!ExchangeServerStandIn.ExchangeShell.IsSnapIn(name))
                throw new PSSnapInException(string.Format("The Windows PowerShell snap-in '{0}' is not installed on this machine.", name));
            snapIns.Add(name);
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(WSManConnectionInfo connectionInfo)
        {
            return new Runspace(connectionInfo, null);
        }

        public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration)
        {
            return new Runspace(null, runspaceConfiguration);
        }
    }

    /// <summary>
    /// A session with a shell. A remote one reaches the Exchange management shell when its endpoint
    /// is this machine's /powershell with the Exchange shell URI; a local one when the Exchange
    /// snap-in was added. Open connects; commands then run in that shell.
    /// </summary>
    public class Runspace : IDisposable
    {
        private readonly WSManConnectionInfo connectionInfo;
        private readonly RunspaceConfiguration configuration;
        private ExchangeServerStandIn.ExchangeShell shell;

        internal Runspace(WSManConnectionInfo connectionInfo, RunspaceConfiguration configuration)
        {
            this.connectionInfo = connectionInfo;
            this.configuration = configuration;
        }

        public void Open()
        {
            if (connectionInfo != null)
                shell = ExchangeServerStandIn.ExchangeShell.Connect(connectionInfo.ConnectionUri, connectionInfo.ShellUri);
            else
                shell = ExchangeServerStandIn.ExchangeShell.Load(configuration.SnapIns);
        }

        public Pipeline CreatePipeline()
        {
            if (shell == null)
                throw new InvalidOperationException("The runspace is not open.");
            return new Pipeline(shell);
        }

        internal ExchangeServerStandIn.ExchangeShell Shell
        {
            get
            {
                if (shell == null)
                    throw new InvalidOperationException("The runspace is not open.");
                return shell;
            }
        }

        public void Close()
        {
            shell = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class CommandParameter
    {
        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public sealed class CommandParameterCollection : Collection<CommandParameter>
    {
        public void Add(string name, object value)
        {
            Add(new CommandParameter(name, value));
        }

        public void Add(string name)
        {
            // The switch is stored as SwitchParameter(true); the real collection stores a null
            // value, which binds as a present switch.
            Add(new CommandParameter(name, new SwitchParameter(true)));
        }
    }

    public sealed class Command
    {
        private readonly CommandParameterCollection parameters = new CommandParameterCollection();

        public Command(string command)
        {
            CommandText = command;
        }

        public string CommandText { get; private set; }

        public CommandParameterCollection Parameters { get { return parameters; } }

        public override string ToString()
        {
            return CommandText;
        }
    }

    public sealed class CommandCollection : Collection<Command>
    {
        public void Add(string command)
        {
            Add(new Command(command));
        }
    }

    /// <summary> Objects a pipeline wrote to one of its streams, read in order. </summary>
    public sealed class PipelineReader<T>
    {
        private readonly Queue<T> items;

        internal PipelineReader(IEnumerable<T> items)
        {
            this.items = new Queue<T>(items);
        }

        public int Count { get { return items.Count; } }

        public bool EndOfPipeline { get { return items.Count == 0; } }

        public T Read()
        {
            return items.Count > 0 ? items.Dequeue() : default(T);
        }
    }

    /// <summary>
    /// Commands run one after another, each taking the previous one's output as input. Output is
    /// returned by Invoke; non-terminating errors are in Error afterwards.
    /// </summary>
    public sealed class Pipeline
    {
        private readonly ExchangeServerStandIn.ExchangeShell shell;
        private readonly CommandCollection commands = new CommandCollection();
        private PipelineReader<object> error = new PipelineReader<object>(new object[0]);

        internal Pipeline(ExchangeServerStandIn.ExchangeShell shell)
        {
            this.shell = shell;
        }

        public CommandCollection Commands { get { return commands; } }

        public PipelineReader<object> Error { get { return error; } }

        /// <summary>
        /// This Invoke may run again, and an empty command list gives an empty result; the real
        /// Pipeline throws in both cases, because a pipeline is invoked only once and needs a
        /// command.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            List<object> errors = new List<object>();
            Collection<PSObject> output = new Collection<PSObject>();
            List<PSObject> input = null;
            foreach (Command command in commands)
            {
                output = new Collection<PSObject>(shell.Run(command.CommandText, command.Parameters, input, errors));
                input = output.ToList();
            }
            error = new PipelineReader<object>(errors);
            return output;
        }
    }

    /// <summary>
    /// Runs a line of script text in a runspace: one command with "-Name value" parameters (a
    /// parameter with no value is a switch).
    /// </summary>
    public sealed class RunspaceInvoke : IDisposable
    {
        private readonly Runspace runspace;

        public RunspaceInvoke(Runspace runspace)
        {
            this.runspace = runspace;
        }

        public Collection<PSObject> Invoke(string script)
        {
            IList errors;
            return Invoke(script, null, out errors);
        }

        public Collection<PSObject> Invoke(string script, IEnumerable input, out IList errors)
        {
            Pipeline pipeline = runspace.CreatePipeline();
            Command command = null;
            string parameter = null;
            // Only one command with named parameters is understood here, with no pipes, variables,
            // expressions, positional arguments or escapes; the real RunspaceInvoke runs any
            // PowerShell script.
            foreach (string word in Tokens(script))
            {
                if (command == null)
                    command = new Command(word);
                else if (word.StartsWith("-") && word.Length > 1)
                {
                    if (parameter != null)
                        command.Parameters.Add(parameter);
                    parameter = word.Substring(1);
                }
                else if (parameter != null)
                {
                    command.Parameters.Add(parameter, word);
                    parameter = null;
                }
                else
                    throw new ArgumentException(string.Format("A positional parameter cannot be found that accepts argument '{0}'.", word));
            }
            if (command == null)
                throw new ArgumentException("No command in the script.");
            if (parameter != null)
                command.Parameters.Add(parameter);
            pipeline.Commands.Add(command);

            List<object> errorList = new List<object>();
            Collection<PSObject> output = new Collection<PSObject>(runspace.Shell.Run(command.CommandText, command.Parameters,
                input == null ? null : input.Cast<object>().Select(PSObject.AsPSObject).ToList(), errorList));
            errors = errorList;
            return output;
        }

        private static IEnumerable<string> Tokens(string script)
        {
            int i = 0;
            while (i < script.Length)
            {
                if (char.IsWhiteSpace(script[i]))
                {
                    i++;
                    continue;
                }
                char quote = script[i] == '"' || script[i] == '\'' ? script[i] : '\0';
                int start = quote != '\0' ? i + 1 : i;
                int end = quote != '\0' ? script.IndexOf(quote, start) : script.IndexOfAny(new[] { ' ', '\t' }, start);
                if (end < 0)
                    end = script.Length;
                yield return script.Substring(start, end - start);
                i = end + 1;
            }
        }

        public void Dispose()
        {
        }
    }
}
