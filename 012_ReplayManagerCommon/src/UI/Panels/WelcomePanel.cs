using System.Windows.Forms;
using ReplayManagerCommon.LocaleText;

namespace ReplayManagerCommon.UI.Panels
{
	/// <summary>
	/// Content of the wizard's welcome page: the welcome text.
	/// </summary>
	public class WelcomePanel : UserControl
	{
		public WelcomePanel(LocaleManager localeManager)
		{
			Label text = new Label();
			text.Dock = DockStyle.Fill;
			text.Text = localeManager.GetString("Welcome_Text");
			this.Controls.Add(text);
		}
	}
}
