/*
 * Checks CompNumberTextBox, whose Text setter normalizes input according to ValidateFor (trimming
 * integers, blanking invalid text, padding version parts) and whose key handling filters typed
 * characters. TypingBox exposes the protected OnKeyPress and returns true when the box left the
 * key unhandled, that is, accepted it. Casting to TextBox reads or sets the raw base text, which
 * can differ from the box's own Text: blanked raw text reads back as "0".
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using NormeNia.CompControls;
using Xunit;

namespace NormeNia.Tests
{
    public class CompNumberTextBoxTests
    {
        private class TypingBox : CompNumberTextBox
        {
            public bool Type(char key)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                OnKeyPress(e);
                return !e.Handled;
            }
        }

        [Fact]
        public void IntegerBoxKeepsLongTextBlanksTheRestAndAcceptsOnlyDigitsAndLeadingMinus()
        {
            TypingBox box = new TypingBox { ValidateFor = ValidationType.Integer, AllowNegitive = true };
            box.Text = " 12345678901 ";
            Assert.Equal("12345678901", box.Text);
            // 12345678901 exceeds int.MaxValue (2147483647), so LongValue carries it while
            // IntValue falls back to 0.
            Assert.Equal(12345678901L, box.LongValue);
            Assert.Equal(0, box.IntValue);          // beyond int

            box.Text = "12a";
            Assert.Equal("", ((TextBox)box).Text);
            Assert.Equal("0", box.Text);

            Assert.True(box.Type('-'));
            Assert.True(box.Type('7'));
            Assert.False(box.Type('x'));
            box.SetValue(5);
            Assert.False(box.Type('-'));            // minus only on an empty box
            box.AllowNegitive = false;
            // Value and raw text are both cleared so the box is empty and only AllowNegitive
            // decides whether the minus is accepted.
            box.SetValue(0); ((TextBox)box).Text = "";
            Assert.False(box.Type('-'));
        }

        [Fact]
        public void DecimalBoxParsesInCurrentCultureAndLimitsDigitsAfterThePoint()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // Parsing follows the current culture, so the invariant culture pins "." as the
            // decimal point; the saved culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                TypingBox box = new TypingBox { ValidateFor = ValidationType.Decimal, MaxNumberAfterDecimals = 2 };
                box.Text = "2.5";
                Assert.Equal(2.5, box.DoubleValue);
                // A second point makes the text unparsable, so the raw text is blanked.
                box.Text = "1.2.3";
                Assert.Equal("", ((TextBox)box).Text);

                ((TextBox)box).Text = "3.1";
                // "3.1" has one digit after the point, under MaxNumberAfterDecimals of 2, so '4'
                // is accepted; at "3.14" a third decimal and a second point are refused, but
                // backspace still passes.
                Assert.True(box.Type('4'));
                ((TextBox)box).Text = "3.14";
                Assert.False(box.Type('1'));
                Assert.False(box.Type('.'));
                Assert.True(box.Type('\b'));
            }
            finally { Thread.CurrentThread.CurrentCulture = saved; }
        }

        [Fact]
        public void DecimalBoxTakesALeadingPointAsTheDecimalPoint()
        {
            TypingBox box = new TypingBox { ValidateFor = ValidationType.Decimal, MaxNumberAfterDecimals = 2 };
            ((TextBox)box).Text = ".";
            Assert.True(box.Type('1'));
            Assert.False(box.Type('.'));
            ((TextBox)box).Text = ".14";
            Assert.False(box.Type('1'));
        }

        [Fact]
        public void VersionBoxesPadPartsAndAllowAtMostThreePeriods()
        {
            TypingBox box = new TypingBox { ValidateFor = ValidationType.Version };
            box.Text = "1.2.3";
            // The first three parts are padded to two digits and the fourth to three, with a
            // missing fourth part filled as "000"; raw and reported text agree.
            Assert.Equal("01.02.03.000", ((TextBox)box).Text);
            Assert.Equal("01.02.03.000", box.Text);

            box.ValidateFor = ValidationType.VersionEx;
            box.Text = "4.5";
            // VersionEx marks missing parts with X instead: "4.5" becomes "04.05.XX.XXX".
            Assert.Equal("04.05.XX.XXX", box.VersionString);

            ((TextBox)box).Text = "1.2.3";
            // With three periods present a fourth is refused.
            Assert.True(box.Type('.'));
            ((TextBox)box).Text = "1.2.3.4";
            Assert.False(box.Type('.'));
        }

        [Fact]
        public void GenerateVersionStringPadsEachPartAndMarksMissingOnes()
        {
            // Worked example: 5 becomes "05" and 7 in the fourth part becomes "007", while 10 and
            // 123 already fill their widths.
            Assert.Equal("10.05.123.007", CompNumberTextBox.GenerateVersionString("10.5.123.7", false));
            Assert.Equal("01.02.03.045", CompNumberTextBox.GenerateVersionString("1.2.3.45", true));
            Assert.Equal("01.02.03.175", CompNumberTextBox.GenerateVersionString("1.2.3.175", true));
            // The flag picks how unreadable or missing parts appear: false gives zeros, true gives
            // X marks after the readable first part.
            Assert.Equal("00.00.00.000", CompNumberTextBox.GenerateVersionString("a.b", false));
            Assert.Equal("07.XX.XX.XXX", CompNumberTextBox.GenerateVersionString("7.x", true));
        }
    }
}
