// Stand-in for DevExpress LookAndFeel and Skins (not served by any registry): the skin name and look-and-feel
// switches the code sets are kept but change nothing; controls draw as plain System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();

        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        public string SkinName { get; set; } = "";
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;

        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
            Style = LookAndFeelStyle.Skin;
        }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container.Add(this); }

        public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
    }
}

namespace DevExpress.Skins
{
    /// <summary>Keeps the names of the registered skins; a skin draws nothing here.</summary>
    public class SkinManager
    {
        private static readonly SkinManager defaultManager = new SkinManager();
        private readonly List<string> skins = new List<string>();

        public static SkinManager Default { get { return defaultManager; } }

        /// <summary>Registers the skins a skin assembly describes: each public type's string[] SkinInfo* property
        /// holds the display name first.</summary>
        public void RegisterAssembly(Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes())
                foreach (PropertyInfo info in type.GetProperties())
                    if (info.Name.StartsWith("SkinInfo") && info.PropertyType == typeof(string[]))
                    {
                        string[] skinInfo = (string[])info.GetValue(Activator.CreateInstance(type), null);
                        if (skinInfo.Length > 0 && !skins.Contains(skinInfo[0]))
                            skins.Add(skinInfo[0]);
                    }
        }

        public IList<string> Skins { get { return skins.AsReadOnly(); } }
    }
}
