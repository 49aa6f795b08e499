using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace UpdateServer
{
    /// <summary>
    /// The wizard that AppIcon opens to install, update, repair or make an offline package. When it
    /// loads it builds one InputArgs dictionary from app, gives it to every step of the
    /// installation type, and shows the steps one at a time in stepP.
    /// </summary>
    public partial class Installer : Form
    {
        #region Objects
        public AppIcon app;
        public Control PackageExplorerForm;

        Dictionary<string, string> InputArgs = new Dictionary<string, string>();
        List<WizardStep> steps;
        int current = -1;
        #endregion
        #region Constructors
        public Installer()
        {
            InitializeComponent();
        }
        #endregion
        #region Steps
        /// <summary>
        /// The steps of an installation type in the order they are shown. Repair is an Update from
        /// version 0; any type other than Update and MakePackage is an Install.
        /// </summary>
        public static List<WizardStep> getSteps(string installationType)
        {
            if (installationType == Nouns.InstallationType_Update)
                return new List<WizardStep> { new About_to_install(), new AdminInstallerClient(),
                    new ExecutableOptionsStep(), new InstallationCompleteStep() };
            if (installationType == Nouns.InstallationType_MakePackage)
                return new List<WizardStep> { new About_to_install(), new InstallationLocation(),
                    new AdminInstallerClient(), new ExecutableOptionsStep(), new InstallationCompleteStep() };
            return new List<WizardStep> { new About_to_install(), new InstallationType(), new InstallationLocation(),
                new AdminInstallerClient(), new ExecutableOptionsStep(), new InstallationCompleteStep() };
        }

        /// <summary>
        /// Puts step index in the panel. Adding it runs the step's ParentChanged, which may record
        /// ChangeGoToNext; the buttons are then set from what the step recorded.
        /// </summary>
        void showStep(int index)
        {
            current = index;
            CommonFunctions.Log("Installer", CommonFunctions.LogType.Debug, "Showing step " + steps[index].GetType().Name);
            stepP.Controls.Clear();
            // A step starts its workers when it is added, and Mono runs their Invoke calls on the
            // worker itself until the step has a handle: the handle comes first.
            steps[index].CreateControl();
            stepP.Controls.Add(steps[index]);
            updateButtons();
        }

        void updateButtons()
        {
            WizardStep step = steps[current];
            backB.Enabled = current > 0 && step.CanGoBack;
            // The last page never calls ChangeGoToNext: Finish is always there.
            nextB.Enabled = step.CanGoToNext || current == steps.Count - 1;
            nextB.Text = current == steps.Count - 1 ? "Finish" : "Next";
            cancelB.Enabled = step.CanAbort();
        }

        void goNext()
        {
            WizardStep step = steps[current];
            if (step is ExecutableOptionsStep)
                ((ExecutableOptionsStep)step).ExecuteChecked();

            if (current == steps.Count - 1)
            {
                step.Abort();
                Close();
            }
            else
                showStep(current + 1);
        }
        #endregion
        #region Events
        private void Installer_Load(object sender, EventArgs e)
        {
            Text = app.Title + " Setup";

            InputArgs[Args.ProjectRoot] = app.projectRoot;
            InputArgs[Args.CurrentVersion] = app.curVersion.ToString();
            InputArgs[Args.LatestVersion] = app.latestVersion.ToString();
            InputArgs[Args.ApplicationTitle] = app.Title;
            InputArgs[Args.AppID] = app.AppID;
            InputArgs[Args.InstallationType] = app.InstallationType;
            InputArgs["externalprocessmode"] = app.externalProcessMode;
            InputArgs[Args.UserAccess] = Nouns.UserAccess_Single;
            InputArgs[Args.ExecutionComs] = "";
            // Read by the last page when the installation server never reported an outcome.
            InputArgs[Args.InstallationResult] = "The installation did not finish";
            if (app.InstallationType == Nouns.InstallationType_Update)
            {
                InputArgs[Args.InstallationRoot] = app.updateRoot;
                if (app.InstalledByAdmin)
                    InputArgs[Args.UserAccess] = Nouns.UserAccess_Multiple;
            }

            steps = getSteps(app.InstallationType);
            foreach (WizardStep step in steps)
            {
                // InstallationType wrote the default user access to its own dictionary in its
                // constructor; the shared one already holds it.
                step.InputArgs = InputArgs;
                step.Dock = DockStyle.Fill;
                step.GoToNextChanged += Step_GoToNextChanged;
                step.NextStepForced += Step_NextStepForced;
            }
            showStep(0);
        }

        /// <summary>
        /// Steps call ChangeGoToNext from worker threads too; the buttons are set on the UI thread
        /// from the values the shown step recorded.
        /// </summary>
        private void Step_GoToNextChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(updateButtons));
            else
                updateButtons();
        }

        /// <summary>
        /// A step may force the next one from inside its ParentChanged or from inside an Invoke, so
        /// the move is queued rather than made at once, and made only if that step is still shown.
        /// </summary>
        private void Step_NextStepForced(object sender, EventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                if (sender == steps[current] && current < steps.Count - 1)
                    showStep(current + 1);
            }));
        }

        private void backB_Click(object sender, EventArgs e)
        {
            showStep(current - 1);
        }

        private void nextB_Click(object sender, EventArgs e)
        {
            goNext();
        }

        private void cancelB_Click(object sender, EventArgs e)
        {
            steps[current].Abort();
            Close();
        }

        private void Installer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (steps != null && !steps[current].CanAbort())
                e.Cancel = true;
        }
        #endregion
    }
}
