using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Drives the explorer as a user would: the window runs on an STA thread, and modal dialogs are
    /// answered from a timer on that thread while they wait.
    /// </summary>
    internal static class Ui
    {
        static Thread sta;
        static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();

        /// <summary>
        /// Runs the action on the one STA thread all windows of this process share: Mono's
        /// WinForms posts every BackgroundWorker completion to the first UI thread, so that thread
        /// must outlive each window and keep pumping.
        /// </summary>
        public static void RunSta(Action action)
        {
            lock (work)
            {
                if (sta == null)
                {
                    sta = new Thread(() =>
                    {
                        while (true)
                        {
                            Action next;
                            if (work.TryTake(out next, 20)) next();
                            else Application.DoEvents();
                        }
                    }) { IsBackground = true };
                    sta.SetApartmentState(ApartmentState.STA);
                    sta.Start();
                }
            }
            Exception failure = null;
            using (var done = new ManualResetEvent(false))
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { failure = e; }
                    finally { done.Set(); }
                });
                done.WaitOne();
            }
            if (failure != null)
            {
                throw new Exception("UI thread failed: " + failure.Message, failure);
            }
        }

        /// <summary> Lets the window work until the condition holds (or the time is up). </summary>
        public static bool PumpUntil(Func<bool> done, int milliseconds)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done())
            {
                if (DateTime.Now > until) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static void Pump(int milliseconds)
        {
            PumpUntil(() => false, milliseconds);
        }

        /// <summary> Answers the next shown form that matches, once (disposing the timer returned withdraws the answer). </summary>
        public static System.Windows.Forms.Timer Answer(Func<Form, bool> match, Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.Visible && match(form))
                    {
                        timer.Stop();
                        timer.Dispose();
                        answer(form);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary> Answers the next form of the given name, filling the named edits first. </summary>
        public static System.Windows.Forms.Timer Answer(string formName, DialogResult result, params string[] editAndText)
        {
            return Answer(f => f.Name == formName, f =>
            {
                for (int i = 0; i < editAndText.Length; i += 2)
                {
                    f.Controls.Find(editAndText[i], true)[0].Text = editAndText[i + 1];
                }
                f.DialogResult = result;
            });
        }

        /// <summary> Closes a progress dialog still open after the time is up (a failed job waits for the user). </summary>
        public static System.Windows.Forms.Timer CloseIfStuck(int milliseconds)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            return Answer(f => f.Name == "AsyncProcessDialog" && DateTime.Now > until, f => f.Close());
        }

        /// <summary> Answers the next message box. </summary>
        public static void AnswerMessageBox(DialogResult result)
        {
            Answer(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = result);
        }

        public static object Call(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length);
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }
    }
}
