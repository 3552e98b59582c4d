/*
 * Drives the tool's main window in the test process as a user would: starts it as Main does,
 * reads and sets its controls, clicks its buttons and links, and answers the modal dialogs it
 * opens. Each dialog is handed to the next answer given to Answer; a message box's text is kept
 * in Messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QBConnectivityToolUI;

namespace QBConnectivityTool.Tests
{
    /// <summary>
    /// The instance owns the form and the dialog timer; using blocks dispose both, even when the
    /// form has already closed itself.
    /// </summary>
    internal class ToolWindow : IDisposable
    {
        /// <summary>
        /// Lets Get, Call and Click reach MainForm's private fields and methods and Control's
        /// protected event raisers.
        /// </summary>
        private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public readonly MainForm Form;
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Answers are used first in, first out, one for each new modal dialog, and are taken by
        /// AnswerDialogs.
        /// </summary>
        private readonly Queue<Action<Form>> m_Answers = new Queue<Action<Form>>();
        /// <summary>
        /// Dialogs already handled, so a dialog that stays open across ticks is not recorded or
        /// answered twice.
        /// </summary>
        private readonly List<Form> m_Answered = new List<Form>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread's message loop, and that loop also runs
        /// while a modal dialog blocks in ShowDialog. This lets the timer answer dialogs that the
        /// window's own code is waiting on.
        /// </summary>
        private readonly Timer m_DialogTimer = new Timer();

        private ToolWindow()
        {
            // The timer starts before the form is built and shown, so message boxes raised while
            // the form loads are answered too. DoEvents then runs the Load handler.
            m_DialogTimer.Interval = 50;
            m_DialogTimer.Tick += AnswerDialogs;
            m_DialogTimer.Start();
            Form = new MainForm();
            Form.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Starts the window in StandIn.Work; message boxes of the start are answered with OK.
        /// </summary>
        public static ToolWindow Start()
        {
            // The window reads and writes QBHistory.ini and QBConnectivity.ini in the current
            // folder, which the tests look for in Work.
            Directory.SetCurrentDirectory(StandIn.Work);
            return new ToolWindow();
        }

        public T Get<T>(string name)
        {
            // GetField returns null for an unknown name, so a misspelt control name ends in a
            // NullReferenceException.
            return (T)typeof(MainForm).GetField(name, MEMBERS).GetValue(Form);
        }

        public string Text(string name)
        {
            return Get<Control>(name).Text;
        }

        public bool Shown(string name)
        {
            return Get<Control>(name).Visible;
        }

        public object Call(string method, params object[] arguments)
        {
            return typeof(MainForm).GetMethod(method, MEMBERS).Invoke(Form, arguments);
        }

        public void Type(string textBox, string text)
        {
            Get<TextBox>(textBox).Text = text;
        }

        public void Click(string control)
        {
            Control clicked = Get<Control>(control);
            // Only a visible, enabled control is clicked, as a user could. Anything else throws
            // instead of running the handler.
            Assert(clicked.Visible && clicked.Enabled, control + " can be clicked");
            // Raising the protected OnClick runs the Click handlers without a mouse event.
            // DoEvents then lets any posted work finish.
            typeof(Control).GetMethod("OnClick", MEMBERS).Invoke(clicked, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        public void ClickLink(string linkLabel, int link = 0)
        {
            LinkLabel control = Get<LinkLabel>(linkLabel);
            Assert(control.Visible, linkLabel + " is shown");
            // The first link is clicked by default. No DoEvents follows, so the opened.txt checks
            // wait through Opened.
            typeof(LinkLabel).GetMethod("OnLinkClicked", MEMBERS).Invoke(control,
                new object[] { new LinkLabelLinkClickedEventArgs(control.Links[link]) });
        }

        public void SelectTab(string tabPage)
        {
            // The tab is selected and DoEvents lets its handlers run before the next read.
            Get<TabControl>("MainTabControl").SelectedTab = Get<TabPage>(tabPage);
            Application.DoEvents();
        }

        /// <summary>
        /// Answers the next dialog the window opens with the given result.
        /// </summary>
        public ToolWindow Answer(DialogResult result)
        {
            return Answer(dialog => dialog.DialogResult = result);
        }

        public ToolWindow Answer(Action<Form> answer)
        {
            m_Answers.Enqueue(answer);
            return this;
        }

        public void Close()
        {
            Form.Close();
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The timer is stopped before the form is disposed, so no tick looks at a form that is
            // going away.
            m_DialogTimer.Dispose();
            // A window that refused to start has already disposed its form.
            if (!Form.IsDisposed)
            {
                Form.Dispose();
            }
        }

        private void AnswerDialogs(object sender, EventArgs e)
        {
            // At most one new dialog is handled per tick. Later dialogs wait for the following
            // ticks, 50 ms apart.
            foreach (Form dialog in Application.OpenForms)
            {
                if (dialog.Modal && !m_Answered.Contains(dialog))
                {
                    m_Answered.Add(dialog);
                    // Message boxes have a private msgbox_text field that holds their text. Other
                    // dialogs, such as the file dialog, have none, so nothing is added to Messages
                    // for them.
                    FieldInfo messageText = dialog.GetType().GetField("msgbox_text", MEMBERS);
                    if (messageText != null)
                    {
                        Messages.Add((string)messageText.GetValue(dialog));
                    }
                    // When no answer is queued, the dialog gets OK.
                    Action<Form> answer = m_Answers.Count > 0 ? m_Answers.Dequeue() : (d => d.DialogResult = DialogResult.OK);
                    // BeginInvoke posts the answer to run on the dialog's message loop after this
                    // tick returns. Setting DialogResult there ends the modal loop.
                    dialog.BeginInvoke(answer, dialog);
                    return;
                }
            }
        }

        private static void Assert(bool condition, string what)
        {
            if (!condition)
            {
                throw new InvalidOperationException("Expected: " + what);
            }
        }
    }
}
