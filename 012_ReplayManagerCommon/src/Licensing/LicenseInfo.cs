using System;
using System.Globalization;

namespace ReplayManagerCommon.Licensing
{
    /// <summary>
    /// A product as the licence code knows it: its description and the code that opens its
    /// serial numbers (the first group of "CODE-nnn-FEAT-HHHHHHHHHHHH"). The code also names the
    /// product's trial record in the settings.
    /// </summary>
    public class LicenseInfo
    {
        private const int SerialLength = 27;

        public LicenseInfo(string licenseDescription, string licenseCode)
        {
            LicenseDescription = licenseDescription;
            LicenseCode = licenseCode;
        }

        public string LicenseDescription { get; private set; }

        public string LicenseCode { get; private set; }

        /// <summary>
        /// Tells whether the text has the form of a serial number of this product. It says
        /// nothing of whether the serial number is licensed or activated.
        /// </summary>
        public bool IsValidLicense(string productSN)
        {
            if (string.IsNullOrEmpty(productSN) || productSN.Length != SerialLength)
                return false;

            string[] groups = productSN.Split('-');
            if (groups.Length != 4 || string.Compare(groups[0], LicenseCode, StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            long value;
            return groups[1].Length > 0 && groups[2].Length > 0 &&
                long.TryParse(groups[3], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
        }
    }
}
