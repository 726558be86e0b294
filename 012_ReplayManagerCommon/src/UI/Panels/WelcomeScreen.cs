/*
 * A wizard step that hosts a WelcomePanel, reads its name and title from the locale manager, and
 * never blocks the wizard, because Validate always returns true.
 */
using ReplayManagerCommon.LocaleText;
using ReplayManagerCommon.UI.Panels;

namespace ReplayManagerCommon.UI.Panels
{
	public class WelcomeScreen : WizardPanel
	{
		//
		// Constructors
		//

		public WelcomeScreen(LocaleManager localeManager)
			: base(localeManager)
		{
            WelcomeScreen welcomeScreen = this;
            // Fills the panel field inherited from WizardPanel with the welcome content.
            welcomeScreen.panel = new WelcomePanel(localeManager);
		}

		//
		// Properties
		//

		public override string PanelName
		{
			get
			{
                return lm.GetString("Welcome_PanelName");
			}
		}

		public override string PanelTitle
		{
			get
			{
                return lm.GetString("Welcome_PanelTitle");
			}
		}

		//
		// Methods
		//

		public override bool Validate()
		{
			return true;
		}
	}
}
