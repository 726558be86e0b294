using System.Globalization;
using System.Reflection;
using System.Resources;

namespace ReplayManagerCommon.LocaleText
{
    /// <summary>
    /// Looks up the user-visible texts of a part in the resources of its assembly, for the
    /// current UI culture. A key with no text comes back as the key itself.
    /// </summary>
    public class LocaleManager
    {
        private readonly ResourceManager resourceManager;

        public LocaleManager(string resourceBaseName, Assembly assembly)
        {
            resourceManager = new ResourceManager(resourceBaseName, assembly);
        }

        public string GetString(string key, params object[] args)
        {
            string text = null;
            try
            {
                text = resourceManager.GetString(key, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
            }

            if (text == null)
                text = key;

            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }
    }
}
