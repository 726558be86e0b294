/*
 * Base class for one wizard step. A subclass supplies the step's name, title, validation and a
 * UserControl, which ContentPanel hands out docked to fill its host.
 */
using System.Windows.Forms;
using ReplayManagerCommon.LocaleText;

namespace ReplayManagerCommon.UI
{
    public abstract class WizardPanel
    {
        protected LocaleManager lm;
        
        protected UserControl panel;
        
        public abstract string PanelName { get; }
        
        public abstract string PanelTitle { get; }
        
        public WizardPanel(LocaleManager localeManager)
        {
            lm = localeManager;
        }
        
        public UserControl ContentPanel 
        { 
            get
            {
                // Subclasses must assign panel before this is read. Docking is reapplied on every
                // read.
                panel.Dock = DockStyle.Fill;
                return panel;
            }
        }

        public abstract bool Validate();

    }
}
