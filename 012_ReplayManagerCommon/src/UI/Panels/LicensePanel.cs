using System.Windows.Forms;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Licensing;
using ReplayManagerCommon.LocaleText;

namespace ReplayManagerCommon.UI.Panels
{
	/// <summary>
	/// Content of the wizard's licence page: the product's licence state. Verified is true only
	/// when an activated licence of the product is stored on this machine.
	/// </summary>
	public class LicensePanel : UserControl
	{
		private readonly LicenseInfo licenseInfo;

		public LicensePanel(LicenseInfo productLicenseInfo, LocaleManager localeManager)
		{
			licenseInfo = productLicenseInfo;
			Label text = new Label();
			text.Dock = DockStyle.Fill;
			text.Text = localeManager.GetString(Verified ? "License_Activated" : "License_NotActivated", licenseInfo.LicenseDescription);
			this.Controls.Add(text);
		}

		public bool Verified
		{
			get { return LicenseChecker.CheckLicense(licenseInfo.LicenseCode); }
		}
	}
}
