/*
 * Wizard step that lists installation commands as checkboxes and later runs the checked ones. When
 * the step is attached to a parent, ParentChanged parses the command lines from InputArgs. It
 * builds one checkbox per installation-type ExecuteFileCommand and sizes each box by measuring
 * word-wrapped text. ExecuteChecked then runs the checked commands one by one, showing progress
 * through the box fonts. If the input holds no commands the step skips itself at once, and if it
 * yields no boxes it skips after a one-second delay. The weAreDone flag stops the list from being
 * rebuilt or run twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace UpdateServer
{
    public partial class ExecutableOptionsStep : WizardStep
    {
        public override bool CanGoBack => false;

        /// <summary>
        /// Pairs each checkbox with the command it runs. ExecuteChecked walks these entries by
        /// index.
        /// </summary>
        Dictionary<CheckBox, ExecuteFileCommand> cbs = new Dictionary<CheckBox, ExecuteFileCommand>();

        /// <summary>
        /// Set once ExecuteChecked finishes. After that, re-attaching the step neither rebuilds the
        /// list nor reruns commands.
        /// </summary>
        bool weAreDone = false;

        public ExecutableOptionsStep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Characters Explode breaks on. Whitespace becomes a separate part, while a dash stays
        /// attached to the word before it.
        /// </summary>
        static char[] splitChars = { ' ', '-', '\t' };

        private void ExecutableOptionsStep_ParentChanged(object sender, EventArgs e)
        {
            // ParentChanged also fires when the step is removed, so the handler only acts while
            // the step is attached.
            if (Parent == null) return;
            if (weAreDone) return;
            if (!InputArgs.ContainsKey(Args.ExecutionComs))
            {
                ChangeGoToNext(true);
                ForceNextStep();
                return;
            }
            // Each non-empty line is parsed against the installation root, and lines that Parse
            // turns into null are dropped.
            string[] comStrs = InputArgs[Args.ExecutionComs].Split(new string[] { Nouns.LineBreak }, StringSplitOptions.RemoveEmptyEntries);
            var commands = comStrs.Select(str => UpdateCommand.Parse(str, InputArgs[Args.InstallationRoot]))
                .ToList().FindAll(c => c != null);
            var exeCom = commands.FindAll(com => com is ExecuteFileCommand)
                .FindAll(com => (com as ExecuteFileCommand).ExecutionType == ExecuteFileCommand.ExeType.Installation);
            foreach (ExecuteFileCommand com in exeCom)
            {
                // This box is stored in cbs but never added to listFLP, so it stays hidden, stays
                // checked, and its command still runs.
                if (com.OptionText == "") // No option text -> assume no option
                {
                    cbs.Add(new CheckBox { Checked = true, Text = "" }, com);
                }
                else
                {
                    CheckBox cb = new CheckBox();
                    cb.Text = (com.OptionText + "\r\n" + com.OptionDetail).Trim();
                    cb.AutoSize = false;
                    cb.Font = label7.Font;
                    cb.Checked = true;
                    // Mandatory commands get a disabled box that stays checked.
                    cb.Enabled = com.IsOptional;
                    cb.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
                    cbs.Add(cb, com);
                    cb.Width = listFLP.Width - 10;
                    // The height fits the wrapped text: 15 px is left for the check glyph and 10
                    // px of padding is added.
                    using (Graphics g = cb.CreateGraphics())
                        cb.Height = (int)g.MeasureString(WordWrap(cb.Text, cb.Width - 15, g, cb.Font), cb.Font).Height + 10;
                    listFLP.Controls.Add(cb);
                }
            }

            listFLP.SizeChanged += ListFLP_SizeChanged;
            ChangeGoToNext(true);
            // This happens only when there are no installation commands at all. The delayed jump
            // runs on a worker thread and goes back to the UI thread through Invoke.
            if (cbs.Count == 0) // We just skip this step
            {
                new Thread(() =>
                {
                    Thread.Sleep(1000);
                    Invoke((MethodInvoker)ForceNextStep);
                }).Start();
            }
        }

        /// <summary>
        /// Refits every box, hidden ones included, to the new panel width.
        /// </summary>
        private void ListFLP_SizeChanged(object sender, EventArgs e)
        {
            foreach (var cb in cbs.Keys)
            {
                cb.Width = listFLP.Width - 10;
                using (Graphics g = cb.CreateGraphics())
                    cb.Height = (int)g.MeasureString(WordWrap(cb.Text, cb.Width - 15, g, cb.Font), cb.Font).Height + 10;
            }
        }

        /// <summary>
        /// Text containing newlines is wrapped one line at a time, with "\r\n" after each line.
        /// Otherwise parts are added greedily, and a part starts a new line only when the width
        /// would be exceeded and the current line isn't empty. An overlong single part therefore
        /// still gets a line of its own.
        /// </summary>
        public static string WordWrap(string str, float width, Graphics g, Font f)
        {
            if (str.Contains("\n"))
            {
                StringBuilder ret = new StringBuilder();
                string[] lines = str.Split(new char[] { '\n' });
                foreach (string line in lines)
                {
                    ret.Append(WordWrap(line, width, g, f) + "\r\n");
                }
                return ret.ToString();
            }

            var split = Explode(str, splitChars);
            List<string> wrappedLines = new List<string>();
            wrappedLines.Add("");
            for (int i = 0; i < split.Length; i++)
            {
                string line = wrappedLines.Last() + split[i];
                if (g.MeasureString(line, f).Width > width && wrappedLines.Last() != "")
                    wrappedLines.Add(split[i]);
                else
                    wrappedLines[wrappedLines.Count - 1] = line;
            }
            return string.Join("\n", wrappedLines);
        }

        /// <summary>
        /// For example, "ab-cd ef" splits into "ab-", "cd", " " and "ef". Joining the parts gives
        /// back the input, and back-to-back separators produce empty parts.
        /// </summary>
        private static string[] Explode(string str, char[] splitChars)
        {
            List<string> parts = new List<string>();
            int startIndex = 0;
            while (true)
            {
                int index = str.IndexOfAny(splitChars, startIndex);

                if (index == -1)
                {
                    parts.Add(str.Substring(startIndex));
                    return parts.ToArray();
                }

                string word = str.Substring(startIndex, index - startIndex);
                char nextChar = str.Substring(index, 1)[0];
                // Dashes and the likes should stick to the word occuring before it. Whitespace doesn't have to.
                if (char.IsWhiteSpace(nextChar))
                {
                    parts.Add(word);
                    parts.Add(nextChar.ToString());
                }
                else
                {
                    parts.Add(word + nextChar.ToString());
                }

                startIndex = index + 1;
            }
        }

        /// <summary>
        /// Locks navigation and all boxes first. Each entry is then bolded while it runs, executed
        /// only if checked, and struck out afterward, all on the calling thread.
        /// </summary>
        internal void ExecuteChecked()
        {
            if (weAreDone) return;
            ChangeGoToNext(false);
            for (int i = 0; i < cbs.Count; i++)
                cbs.ElementAt(i).Key.Enabled = false;
            for (int i = 0; i < cbs.Count; i++)
            {
                try
                {
                    // Setting the scroll value can throw if Top is outside the scroll range, and
                    // such failures are ignored.
                    listFLP.VerticalScroll.Value = cbs.ElementAt(i).Key.Top;
                }
                catch { }
                cbs.ElementAt(i).Key.Font = new Font(cbs.ElementAt(i).Key.Font, FontStyle.Bold);
                if (cbs.ElementAt(i).Key.Checked)
                    cbs.ElementAt(i).Value.ExecuteUpdate(InputArgs[Args.ProjectRoot], InputArgs[Args.InstallationRoot]);
                cbs.ElementAt(i).Key.Font = new Font(cbs.ElementAt(i).Key.Font, FontStyle.Bold | FontStyle.Strikeout);
            }
            weAreDone = true;
            ChangeGoToNext(true);
        }
    }
}
