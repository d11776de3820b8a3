using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SendTo.Tests
{
    /// <summary>
    /// Answers the dialogs that open on the test's thread, as a user would: each visible form with a window is handed to the
    /// answer until it returns true; after two minutes every form is closed, so that a test fails instead of hanging.
    /// Needs a display (the tests run under xvfb-run).
    /// </summary>
    public sealed class DialogDriver : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 150 };
        private readonly HashSet<Form> answered = new HashSet<Form>();

        public DialogDriver(Func<Form, bool> answer)
        {
            DateTime deadline = DateTime.Now.AddMinutes(2);
            timer.Tick += (sender, e) =>
            {
                List<Form> forms;
                try
                {
                    forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.IsHandleCreated && !answered.Contains(f)).ToList();
                }
                catch (InvalidOperationException)
                {
                    // a form opened or closed on another thread meanwhile; the next tick sees it
                    return;
                }

                foreach (Form form in forms)
                {
                    if (DateTime.Now > deadline)
                    {
                        form.BeginInvoke((Action)(() => form.DialogResult = DialogResult.Cancel));
                        form.Close();
                    }
                    else if (answer(form))
                    {
                        answered.Add(form);
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers every message box with the answer; Yes is OK where the box has only that button.
        /// </summary>
        public static DialogDriver AnswerMessageBoxes(DialogResult answer)
        {
            return new DialogDriver(form =>
            {
                if (!form.GetType().Name.Contains("MessageBox"))
                {
                    return false;
                }

                form.BeginInvoke((Action)(() => form.DialogResult = answer == DialogResult.Yes && form.Controls.Count == 1 ? DialogResult.OK : answer));
                return true;
            });
        }

        public static T Control<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        /// <summary>
        /// Chooses a folder in the BrowseDialog: expands the first server and the dataroom, selects the folder, OK.
        /// </summary>
        public static bool ChooseFolder(Form browseDialog, string dataroom, string folder)
        {
            var tree = browseDialog.Controls.OfType<TreeView>().Single();
            tree.Nodes[0].Expand();
            TreeNode dataroomNode = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == dataroom);
            dataroomNode.Expand();
            tree.SelectedNode = dataroomNode.Nodes.Cast<TreeNode>().Single(n => n.Text == folder);
            browseDialog.Controls.OfType<Panel>().Single().Controls.OfType<Button>().First().PerformClick();
            return true;
        }

        public static object Call(Type type, string method, params object[] arguments)
        {
            return type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, arguments);
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
