using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using EzStamp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EzStamp.Tests
{
    /// <summary>
    /// Runs Setup1 as Program.Main does, from a given setup folder, and plays a script: each step
    /// waits until it can act. Every EzMessage box is recorded as "caption: text" and answered by
    /// Answer (true is Yes/OK).
    /// </summary>
    public class Wizard
    {
        public readonly Setup1 Form = new Setup1();
        public readonly List<string> Messages = new List<string>();
        public Func<string, bool> Answer = m => true;
        private readonly Queue<KeyValuePair<Func<bool>, Action>> steps = new Queue<KeyValuePair<Func<bool>, Action>>();

        public Wizard(string setupDir)
        {
            Get<AppSettings>("app").DirApplication = setupDir;
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Setup1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public string Step
        {
            get { return Get<object>("currentStep").ToString(); }
        }

        /// <summary>Queues a step that acts once the wizard is on the named page.</summary>
        public Wizard On(string step, Action act)
        {
            return When(() => Step == step, act);
        }

        public Wizard When(Func<bool> ready, Action act)
        {
            steps.Enqueue(new KeyValuePair<Func<bool>, Action>(ready, act));
            return this;
        }

        public void Click(string button)
        {
            Get<Button>(button).PerformClick();
        }

        /// <summary>Licence accepted, Welcome passed, the path typed and Next pressed.</summary>
        public Wizard ToPath(string installPath)
        {
            On("License", () => { Get<RadioButton>("rbAccept").Checked = true; Click("btnNext"); });
            On("Welcome", () => Click("btnNext"));
            return On("SelectPath", () => { Get<TextBox>("txtPath").Text = installPath; Click("btnNext"); });
        }

        /// <summary>A new install of every country to target, ended with Done.</summary>
        public static Wizard Install(string setupDir, string target)
        {
            return new Wizard(setupDir).ToPath(target).Finish("FinalInstall");
        }

        /// <summary>Every country, the job of the final page, then Done, and runs. The ReadMe box
        /// is cleared, as Debian's Mono can't open a document through the shell.</summary>
        public Wizard Finish(string final)
        {
            On("CountrySelect", () => Click("btnNext"));
            On(final, () => Click("btnNext"));
            return On("Done", () => { Get<CheckBox>("chkReadme").Checked = false; Click("btnNext"); }).Run();
        }

        /// <summary>Runs until the form closes; fails after two minutes.</summary>
        public Wizard Run()
        {
            DateTime end = DateTime.Now.AddMinutes(2);
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                if (DateTime.Now > end)
                {
                    timer.Stop();
                    Messages.Add("TIMEOUT on " + Step);
                    typeof(Setup1).GetField("installing", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, false);
                    Form.Close();
                    return;
                }
                foreach (Form f in Application.OpenForms)
                {
                    if (f is EzMessage && f.Visible && f.DialogResult == DialogResult.None)
                    {
                        string text = f.Text + ": " + f.Controls[1].Text;
                        Messages.Add(text);
                        f.DialogResult = Answer(text) ? DialogResult.OK : DialogResult.Cancel;
                        return;
                    }
                }
                // A step runs outside the tick, as Mono's timer doesn't tick again while its
                // handler waits in a dialog.
                if (steps.Count > 0 && steps.Peek().Key())
                    Form.BeginInvoke(steps.Dequeue().Value);
            };
            timer.Start();
            System.Threading.ThreadExceptionEventHandler fault = (s, e) => Messages.Add("TIMEOUT after " + e.Exception);
            Application.ThreadException += fault;
            Application.Run(Form);
            Application.ThreadException -= fault;
            timer.Dispose();
            Assert.DoesNotContain(Messages, m => m.StartsWith("TIMEOUT"));
            return this;
        }
    }
}
