/*
 * Exchange explorer plug-in that reads its resources from the Exchange resource set and creates
 * the "Exchange Stores" navigation control with the mail_earth image from those resources.
 */
using System.Windows.Forms;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions.Common;


namespace ReplayManagerExplorer.Extensions.Exchange
{
    internal class RMSExchangePlugin : StandardExplorerPlugin
    {
        public RMSExchangePlugin()
            : base("ReplayManagerExplorer.Resources.ExchangeResource")
        {
        }

        /// <summary>
        /// Lets a subclass supply a different resource set name.
        /// </summary>
        protected RMSExchangePlugin(string resourceName)
            : base(resourceName)
        {
        }

        protected override NavExplorerControl CreateNavigationControl()
        {
            return new ExchangeNavExplorerControl("Exchange Stores", (System.Drawing.Image)resources.GetObject("mail_earth"));
        }
    }
}
