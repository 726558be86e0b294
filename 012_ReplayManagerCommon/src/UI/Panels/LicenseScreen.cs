/*
 * A wizard step that shows a LicensePanel built from the given license info and takes its name and
 * title from locale strings. It lets the wizard move past an unverified license only when the user
 * answers Yes to a localized prompt.
 */
using ReplayManagerCommon.LocaleText;
using ReplayManagerCommon.UI.Panels;

namespace ReplayManagerCommon.UI.Panels
{
	using System.Windows.Forms;

	using ReplayManagerCommon.Licensing;

	public class LicenseScreen : WizardPanel
	{
		public LicenseScreen(LicenseInfo productLicenseInfo, LocaleManager localeManager)
			: base(localeManager)
		{
            LicenseScreen licenseScreen = this;
            licenseScreen.panel = new LicensePanel(productLicenseInfo, localeManager);
		}

		//
		// Properties
		//

		public override string PanelName
		{
			get
			{
                LocaleManager lm = this.lm;
                
                return lm.GetString("License_PanelName");
			}
		}

		public override string PanelTitle
		{
			get
			{
                LocaleManager num = lm;
                
                return num.GetString("License_PanelTitle");
			}
		}

		//
		// Methods
		//

		public override bool Validate()
		{
			// When the panel reports Verified, short-circuit evaluation skips the message box;
			// otherwise any answer other than Yes blocks the step.
			if (!((LicensePanel)panel).Verified && (MessageBox.Show(lm.GetString("License_ValidationMessage"), lm.GetString("License_ValidationTitle"), MessageBoxButtons.YesNo) != DialogResult.Yes))
			{
				return false;
			}

			return true;
		}
	}
}
