using System.Drawing;
using DevExpress.Skins;

namespace NormeNia.Util
{
    /// <summary>
    /// Fonts, colours and the skin shared by the project's forms.
    /// </summary>
    public static class GalnorenUIConstants
    {
        public static readonly Font FontMainTitle = new Font("Tahoma", 12F, FontStyle.Bold);

        public static readonly Color ColorBlue = Color.FromArgb(0, 70, 150);

        /// <summary>
        /// Registers the ObriNor skin (DevExpressUserSkins) so the forms can use it by name.
        /// </summary>
        public static void RegisterSkin()
        {
            SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.ObriNor).Assembly);
        }
    }
}
