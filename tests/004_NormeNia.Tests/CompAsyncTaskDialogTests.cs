/*
 * Checks the dialogs built by CompAsyncTaskDialog's factory methods, which run on their own UI
 * thread. The dialog's methods are called from the test thread, while every read of a control's
 * state goes through Invoke onto the dialog's thread. Find walks the control tree depth first for
 * the first control of a given type.
 */
using System;
using System.Windows.Forms;
using NormeNia.Dialog;
using Xunit;

// Mono's WinForms hangs when two test classes build controls on two threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NormeNia.Tests
{
    public class CompAsyncTaskDialogTests
    {
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                // The child itself is tried first, then its subtree, so a nested control is found
                // at any depth; null comes back when nothing matches.
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static TResult OnDialogThread<TResult>(Control dialog, Func<TResult> read)
        {
            // Invoke runs read on the dialog's thread and returns its result as object, hence the
            // cast.
            return (TResult)dialog.Invoke(read);
        }

        [Fact]
        public void NumberProgressBarStepsClampsAndShowsMessagesOnItsOwnThread()
        {
            CompAsyncTaskDialog dialog = CompAsyncTaskDialog.CreateNumberProgressBar("Copying", 3);
            try
            {
                // InvokeRequired being true shows the dialog lives on a thread other than the
                // test's.
                Assert.True(dialog.InvokeRequired);
                ProgressBar bar = OnDialogThread(dialog, () => Find<ProgressBar>(dialog));
                Label label = OnDialogThread(dialog, () => Find<Label>(dialog));
                Assert.Equal("Copying", OnDialogThread(dialog, () => label.Text));
                Assert.Equal(ProgressBarStyle.Blocks, OnDialogThread(dialog, () => bar.Style));

                dialog.IncreaseCurrent();
                dialog.IncreaseCurrent();
                Assert.Equal(2, OnDialogThread(dialog, () => bar.Value));

                dialog.SetValue(10);                       // above Maximum: clamped
                Assert.Equal(3, OnDialogThread(dialog, () => bar.Value));
                Exception error = Record.Exception(() => dialog.IncreaseCurrent());   // not clamped
                // Checking the innermost exception accepts the out-of-range error whether it
                // arrives bare or wrapped after crossing from the dialog's thread.
                Assert.IsType<ArgumentOutOfRangeException>(error.GetBaseException());

                // Lowering the maximum to 1 while the value is 3 must pull the value down to 1.
                dialog.SetMaxium(1);
                Assert.Equal(1, OnDialogThread(dialog, () => bar.Value));
                dialog.SetMessage("Done");
                Assert.Equal("Done", OnDialogThread(dialog, () => label.Text));
            }
            finally
            {
                dialog.Dispose();
            }
            // IsDisposed is read from the test thread once disposal has finished.
            Assert.True(dialog.IsDisposed);
        }

        [Fact]
        public void SplashScreenShowsTheLogoAndAMarqueeAndStartsHalfTransparent()
        {
            CompAsyncTaskDialog dialog = CompAsyncTaskDialog.CreateSplashScreen("Loading");
            try
            {
                Assert.True(OnDialogThread(dialog, () => Find<PictureBox>(dialog).Visible));
                Assert.Equal(ProgressBarStyle.Marquee, OnDialogThread(dialog, () => Find<ProgressBar>(dialog).Style));
                Assert.Equal(0.5, OnDialogThread(dialog, () => dialog.Opacity), 2);      // faded in by the caller's timer
            }
            finally
            {
                dialog.Dispose();
            }
        }
    }
}
