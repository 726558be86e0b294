using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System;

namespace NormeNia.CompControls
{
    /// <summary>
    /// Type of number to validate for
    /// </summary>
    public enum ValidationType
    {
        Integer,    // Only allows valid integers (need not fit in the type!)
        Decimal,    // Only allows valid decimals
        Version,    // Only allows valid major.minor.build  (e.g. 0.0.1)
        VersionEx    // Only allows valid major.minor.build.revision/baseversion   (e.g. 0.0.1.175)
    };

    public class CompNumberTextBox : TextBox
    {
        private ValidationType validateFor;     // Type validating for
        private int maxNumberAfterDecimals;     // If validateFor is Decimal, max number of digits allowed to be after decimals
        private bool allowNegitive;             // Are negitive values allowed?
        private IContainer components;

        private static readonly char[] verSplits = { '.' };     // Used for splitting version

        public CompNumberTextBox()
        {
            InitializeComponent();

            // Attach to the key press/leave events to enforce necessary validation
            KeyPress += new KeyPressEventHandler(OnKeyPress);
            Leave += new EventHandler(OnLeave);
        }

        /// <summary>
        /// Type of number to be represented
        /// </summary>
        [Description("Type of number to be represented")]
        [Category("NumberAttributes")]
        public ValidationType ValidateFor
        {
            set
            {
                // Assign 
                this.validateFor = value;
            }
            get { return validateFor; }
        }

        /// <summary>
        /// Allow negitive values?
        /// </summary>
        [Description("Allow negitive values")]
        [Category("NumberAttributes")]
        public bool AllowNegitive
        {
            set
            {
                this.allowNegitive = value;    // Attach variable
            }
            get { return allowNegitive; }
        }

        /// <summary>
        /// Max number of character accepted after decimals (only for ValidationType.Decimal)
        /// </summary>
        [Description("Max number of values accepted after decimal point (only for ValidateFor of Decimal")]
        [DefaultValue("0")]
        [Category("NumberAttributes")]
        public int MaxNumberAfterDecimals
        {
            set
            {
                this.maxNumberAfterDecimals = value;
            }
            get { return maxNumberAfterDecimals; }
        }

        /// <summary>
        /// Hides TextBox.Text rather than overriding it, so only calls made through a
        /// CompNumberTextBox reference run this validation; base.Text and TextBox-typed references
        /// bypass it.
        /// </summary>
        public new string Text
        {
            set
            {
                // Check for valid values
                string sNewValue = value.Trim();    // Trim

                // If nothing, assign immediately & exit
                if (sNewValue.Length == 0)
                {
                    // The untrimmed value is stored, so whitespace-only input is kept as it is.
                    base.Text = value;      // Pass through to base
                    return;
                }

                // See what type of validation to perform
                switch (this.validateFor)
                {
                    case ValidationType.Integer:
                        // Only allow an integer
                        long dummyLong;
                        // Integer text only has to fit in a long. IntValue returns 0 for values
                        // outside the int range.
                        if (!long.TryParse(sNewValue, out dummyLong))
                            sNewValue = "";     // Blank since not valid
                        break;

                    case ValidationType.Decimal:
                        // Only allow a decimal
                        double dummyDouble;
                        // double.TryParse uses the current culture, so the accepted separators
                        // depend on the machine's regional settings.
                        if (!double.TryParse(sNewValue, out dummyDouble))
                            sNewValue = "";     // Blank since not valid
                        break;

                    case ValidationType.Version:
                    case ValidationType.VersionEx:
                        // Normalise the version
                        sNewValue = GenerateVersionString(sNewValue.Trim(), (this.validateFor == ValidationType.VersionEx)); // Convert version
                        break;
                }

                // Assign
                base.Text = sNewValue;
                this.Refresh();
            }

            // The getter never returns the raw text: an Integer box reads blank or unparsable text
            // as "0", and a version box always returns the padded four-part form.
            get
            {
                switch (this.validateFor)
                {
                    case ValidationType.Integer:
                        return LongValue.ToString();

                    case ValidationType.Decimal:
                        return DoubleValue.ToString();

                    case ValidationType.Version:
                    case ValidationType.VersionEx:
                        return VersionString;

                    default:
                        return base.Text;
                }
            }
        }

        /// <summary>
        /// Return the integer of this
        /// </summary>
        [Browsable(false)]
        public int IntValue
        {
            get
            {
                string sValue = base.Text.Trim();
                int iResult = 0;
                if (sValue.Length != 0)     // Check blank
                    if (int.TryParse(sValue, out iResult))   // Attempt conversion
                        return iResult;        // Return it
                // Blank or unparsable text reads as 0, so it cannot be told apart from a real
                // zero.
                return 0;                       // Do this otherwise
            }
        }

        /// <summary>
        /// Return the long of this
        /// </summary>
        [Browsable(false)]
        public long LongValue
        {
            get
            {
                string sValue = base.Text.Trim();
                long iResult = 0;
                if (sValue.Length != 0)     // Check blank
                    if (long.TryParse(sValue, out iResult))   // Attempt conversion
                        return iResult;        // Return it
                return 0;                       // Do this otherwise
            }
        }

        /// <summary>
        /// Return the double of this
        /// </summary>
        [Browsable(false)]
        public double DoubleValue
        {
            get
            {
                string sValue = base.Text.Trim();
                double dResult = 0;
                if (sValue.Length != 0)     // Check blank
                    if (double.TryParse(sValue, out dResult))   // Attempt conversion
                        return dResult;        // Return it
                return 0;                       // Do this otherwise
            }
        }

        /// <summary>
        /// Finally generates the version string in the correct format
        /// </summary>
        [Browsable(false)]
        public string VersionString
        {
            get
            {
                // Get and return it
                return GenerateVersionString(base.Text.Trim(), (this.validateFor != ValidationType.Version));
            }
        }


        // Set it via methods
        public void SetValue(int iValue)
        {
            // The SetValue overloads write base.Text directly and skip the Text setter's
            // validation.
            base.Text = iValue.ToString();
        }
        public void SetValue(long iValue)
        {
            base.Text = iValue.ToString();
        }
        public void SetValue(double iValue)
        {
            if (ValidateFor == ValidationType.Decimal)
            {
                base.Text = iValue.ToString();
            }
            else
                base.Text = ((long)iValue).ToString();
        }


        #region Common validation code

        /// <summary>
        /// Validate user Keypress
        /// </summary>
        private void OnKeyPress(object sender, KeyPressEventArgs kpe)
        {
            // Check backspace and exit
            if (kpe.KeyChar == 8)
                return;

            // Trim current Text and see what type of validation to perform
            string sCur = base.Text.Trim();
            // Any key not accepted below, including control keys other than backspace, is
            // swallowed by the Handled flag set after the switch.
            switch (this.validateFor)
            {
                case ValidationType.Integer:
                    {
                        // This is valid, do not handle
                        if (char.IsDigit(kpe.KeyChar))
                            return;

                        // Does current values allow negitive numbers, and is this a negitive sign?
                        if (this.allowNegitive && sCur.Length == 0 && kpe.KeyChar == '-')
                            return;

                        break;
                    }

                case ValidationType.Decimal:
                    {
                        // Check if we have valid decimal points yet
                        int iDecimalPos = sCur.IndexOf('.');
                        // Uses >= 0, so a leading period at index 0 is also seen as a decimal point.
                        if (iDecimalPos >= 0)       // Decimal already specified
                        {
                            // This is valid, do not handle as long as the digits after the decimal point stay within the limit
                            if (char.IsDigit(kpe.KeyChar) && (sCur.Length - iDecimalPos - 1) < maxNumberAfterDecimals)
                                return;
                        }
                        else
                        {
                            // This is valid, do not handle
                            if (char.IsDigit(kpe.KeyChar) || kpe.KeyChar == '.')
                                return;

                            // Does current values allow negitive numbers, and is this a negitive sign?
                            if (this.allowNegitive && sCur.Length == 0 && kpe.KeyChar == '-')
                                return;
                        }

                        break;
                    }
                case ValidationType.Version:
                case ValidationType.VersionEx:
                    {
                        // Digits are all valid, as well as up to 3 periods
                        if (char.IsDigit(kpe.KeyChar))
                            return;
                        // Splitting yields one more piece than there are periods, so fewer than 4
                        // pieces allows at most 3 periods in total.
                        if (kpe.KeyChar == '.' && sCur.Split(verSplits).Length < 4)
                            return;

                        break;
                    }
            
            }
            

            // Ignore everything else 
            kpe.Handled = true;
        }

        /// <summary>
        /// On leave, refresh
        /// </summary>
        private void OnLeave(object sender, EventArgs e)
        {
            // Clearing base.Text first and then assigning through the hidden Text setter makes the
            // setter rerun its validation and normalise the typed value on every focus loss.
            string val = base.Text;
            base.Text = "";      // Clean out
            Text = val;
        }

        public static string GenerateVersionString(string current, bool iExtended)
        {
            // Decompose
            string[] parts = current.Split(verSplits);

            // Build
            StringBuilder sbNew = new StringBuilder();

            // Parse integers
            int iMajor = -1, iMinor = -1, iBuild = -1, iRevision = -1;
            if (parts.Length >= 1 && (!int.TryParse(parts[0], out iMajor)))
                iMajor = -1;
            if (parts.Length >= 2 && (!int.TryParse(parts[1], out iMinor)))
                iMinor = -1;
            if (parts.Length >= 3 && (!int.TryParse(parts[2], out iBuild)))
                iBuild = -1;
            if (parts.Length >= 4 && (!int.TryParse(parts[3], out iRevision)))
                iRevision = -1;

            // Convert to strings
            string sMajor = iMajor.ToString();
            string sMinor = iMinor.ToString();
            string sBuild = iBuild.ToString();
            string sRevision = iRevision.ToString();


            // Major
            sbNew.Append((iMajor != -1) ? ((iMajor < 10) ? ("0" + sMajor) : sMajor) : ((iExtended) ? "XX" : "00")).Append(".");

            // Minor
            sbNew.Append((iMinor != -1) ? ((iMinor < 10) ? ("0" + sMinor) : sMinor) : ((iExtended) ? "XX" : "00")).Append(".");

            // Build
            sbNew.Append((iBuild != -1) ? ((iBuild < 10) ? ("0" + sBuild) : sBuild) : ((iExtended) ? "XX" : "00")).Append(".");

            // Revision
            sbNew.Append((iRevision != -1) ? ((iRevision < 10) ? ("00" + sRevision) : ((iRevision < 100) ? ("0" + sRevision) : sRevision)) : ((iExtended) ? "XXX" : "000"));


            // Return
            return sbNew.ToString();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

    }
}
