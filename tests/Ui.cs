using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolConnect.Tests
{
    /// <summary>
    /// Runs Windows Forms code as the program does: on one STA thread with a message loop. Modal
    /// dialogs that pop up meanwhile (message boxes, the program's own dialogs) are answered by
    /// the test's handler, so that nothing blocks under Xvfb.
    /// </summary>
    public static class Ui
    {
        /// <summary>Texts of the message boxes answered so far in this run.</summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>Called with each modal dialog that opens; the default closes it.</summary>
        public static Action<Form> OnDialog = dialog => dialog.Close();

        private static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();
        private static Thread thread;

        /// <summary>
        /// Runs the action on the one UI thread of the test run: Mono's Windows Forms marshals
        /// background workers' completions to the thread that first used them, so every test
        /// shares that thread.
        /// </summary>
        public static void Run(Action action)
        {
            if (thread == null) {
                thread = new Thread(() => {
                    // The pointer waits in a corner where no window opens: Mono's hover timer is
                    // shared by all threads and breaks when the pointer lies under a message box
                    // that a worker thread shows.
                    Cursor.Position = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
                    System.Windows.Forms.Timer watcher = new System.Windows.Forms.Timer { Interval = 50 };
                    watcher.Tick += (s, e) => AnswerDialogs();
                    watcher.Start();
                    while (true) {
                        Action next;
                        if (work.TryTake(out next, 10))
                            next();
                        Application.DoEvents();
                    }
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            Exception failure = null;
            ManualResetEvent done = new ManualResetEvent(false);
            work.Add(() => {
                Messages.Clear();
                OnDialog = dialog => dialog.Close();
                try { action(); } catch (Exception ex) { failure = ex; }
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Dispose();
                done.Set();
            });
            if (!done.WaitOne(TimeSpan.FromMinutes(3)))
                throw new TimeoutException("the window did not finish; messages: " + string.Join(" | ", Messages));
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        private static void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) {
                if (!form.Visible || !form.Modal)
                    continue;
                if (form.GetType().Name == "MessageBoxForm") {
                    string text = string.Join(" ", Controls(form).Select(c => c.Text));
                    Messages.Add(text + " " + (string)Get(form, "msgbox_text"));
                    form.DialogResult = DialogResult.OK;
                    form.Close();
                } else
                    OnDialog(form);
            }
        }

        public static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls) {
                yield return c;
                foreach (Control child in Controls(c))
                    yield return child;
            }
        }

        /// <summary>Pumps messages until the condition holds; fails after the timeout.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition()) {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Pumps messages for a while.</summary>
        public static void Pump(int milliseconds = 200)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end) {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>A field of an object, private ones too.</summary>
        public static object Get(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return field.GetValue(target);
            }
            return null;
        }

        public static T Get<T>(object target, string name) { return (T)Get(target, name); }

        /// <summary>Calls a method of an object, private ones too.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null)
                ?? target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method.Invoke(target, args);
        }

        /// <summary>
        /// The main window with a Results folder laid out as Selection Completed leaves it: one
        /// experiment, one block, the given sets; the fields the analysis windows read are set.
        /// </summary>
        public static Form_main StartWithResults(string results, params string[] sets)
        {
            Form_main main = Start();
            string experiment = System.IO.Path.Combine(results, "exp1");
            string last = System.IO.Path.Combine(experiment, "block1", sets.Last());
            main.textBox1.Text = System.IO.Path.Combine(experiment, "block1", sets[0]);
            main.textBox2.Text = last;
            main.textBox4.Text = System.IO.Directory.GetFiles(last).Length.ToString();
            main.correct_folder_selected = 1;
            main.number_experiments = 1;
            main.experiments2 = new[] { experiment };
            return main;
        }

        /// <summary>Opens an analysis window from the main window's menu, as the user does.</summary>
        public static T Open<T>(Form_main main, string menuItem) where T : Form
        {
            Get<ToolStripMenuItem>(main, menuItem).PerformClick();
            Pump();
            return main.MdiChildren.OfType<T>().Single();
        }

        /// <summary>Presses the window's button1 (COMPUTE) and waits for its worker.</summary>
        public static void Compute(Form window)
        {
            System.ComponentModel.BackgroundWorker worker = Get<System.ComponentModel.BackgroundWorker>(window, "backgroundWorker1");
            System.ComponentModel.RunWorkerCompletedEventHandler failed = (s, e) => { if (e.Error != null) Messages.Add("worker failed: " + e.Error); };
            worker.RunWorkerCompleted += failed;
            Get<Button>(window, "button1").PerformClick();
            WaitFor(() => !worker.IsBusy, 300);
            Pump();
            worker.RunWorkerCompleted -= failed;
        }

        /// <summary>The main window, shown as the program starts it.</summary>
        public static Form_main Start()
        {
            Form_main main = new Form_main();
            main.Show();
            Pump();
            return main;
        }
    }
}
