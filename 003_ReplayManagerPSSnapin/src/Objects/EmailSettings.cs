/*
 * Holds the notification e-mail settings: the server, sender, recipient and subject, plus three
 * flags choosing which outcomes send mail. All seven values come in through the internal
 * constructor and have private setters, so an instance cannot change after it is built.
 */
namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class defines an Replay Manager Email Settins within a PowerShell context.
	/// </summary>
	public class EmailSettings
	{
		#region Constructors

		internal EmailSettings(string server, string from, string to, 
			string emailSubject, bool emailSuccess, bool emailFailure, bool emailExchVerificationFailure)
		{
			this.SMTPServer = server;
			this.FromAddress = from;
			this.ToAddress = to;
			this.Subject = emailSubject;
			this.NotifyOnSuccess = emailSuccess;
			this.NotifyOnFailure = emailFailure;
			// The parameter says verification and the property says validation, but they carry the
			// same flag.
			this.NotifyOnExchValidationFailure = emailExchVerificationFailure;
		}

		#endregion

		#region Properties

		public string SMTPServer { get; private set; }

		public string FromAddress { get; private set; }

		public string ToAddress { get; private set; }
		
		public string Subject { get; private set; }

		public bool NotifyOnSuccess { get; private set; }
		
		public bool NotifyOnFailure { get; private set; }

		public bool NotifyOnExchValidationFailure { get; private set; }

		#endregion
	}
}
