using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace UpdateServer
{
    /// <summary>
    /// The base of the wizard's steps. The Installer gives every step one shared InputArgs
    /// dictionary, listens to GoToNextChanged and NextStepForced, and reads CanGoToNext when it
    /// shows a step.
    /// </summary>
    public class WizardStep : UserControl
    {
        public Dictionary<string, string> InputArgs = new Dictionary<string, string>();

        public bool CanGoToNext { get; private set; } = false;

        public event EventHandler GoToNextChanged;
        public event EventHandler NextStepForced;

        /// <summary>
        /// Records whether Next may be pressed and tells the Installer. May be called from any thread.
        /// </summary>
        public void ChangeGoToNext(bool canGoNext)
        {
            CanGoToNext = canGoNext;
            GoToNextChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Asks the Installer to move on to the next step.
        /// </summary>
        public void ForceNextStep()
        {
            NextStepForced?.Invoke(this, new EventArgs());
        }

        public virtual bool CanGoBack { get { return true; } }

        public virtual bool CanAbort() { return true; }

        public virtual void Abort() { }
    }
}
