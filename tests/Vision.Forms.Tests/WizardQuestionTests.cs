using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Vision.Forms.Wizard;
using Vision.Forms.Wizard.Controller;
using Vision.Forms.Wizard.View;
using Xunit;

namespace Vision.Forms.Tests
{
    /// <summary>
    /// The WinForms wizard (HelpFormWizard and its CtrlWizard) shown as the program shows it, its
    /// buttons pressed and its questions (Vision message boxes) answered as a user does.
    /// </summary>
    public class WizardQuestionTests
    {
        /// <summary>A one-page wizard whose page lets the user finish or cancel; what it was asked to do.</summary>
        private class OnePageWizard : WizardController<HelpFormWizard>
        {
            private readonly CtrlResultSummaryPage _page = new CtrlResultSummaryPage { EnabledFinish = true, EnabledCancel = true };
            public int Finished, Cancelled;
            public override IWizardStepView GetFirstStepView() { return _page; }
            public override IWizardStepView GetNextStepView() { return null; }
            public override void OnFinish() { Finished++; }
            public override void OnCancel() { Cancelled++; }
        }

        private static IEnumerable<Control> AllControls(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(AllControls));

        private static void Press(Form form, string button) => AllControls(form).OfType<Button>().Single(b => b.Name == button).PerformClick();

        /// <summary>While it runs, each message box that opens gets its <paramref name="answer"/> button pressed; its caption is kept.</summary>
        private static Timer Answer(DialogResult answer, List<string> asked)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (FrmMessageBox box in Application.OpenForms.OfType<FrmMessageBox>().Where(f => f.Visible && f.DialogResult == DialogResult.None).ToArray())
                {
                    asked.Add(box.Text);
                    AllControls(box).OfType<Button>().First(b => b.Visible && b.DialogResult == answer).PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        // The user presses Finish and answers No to the final question: the wizard stays open and nothing is finished.
        [Fact]
        public void Declined_final_question_keeps_the_wizard_open_and_unfinished()
        {
            var controller = new OnePageWizard();
            var asked = new List<string>();
            using (var form = new HelpFormWizard(controller))
            using (Answer(DialogResult.No, asked))
            {
                form.WizardControl.ShowFinalMessage = true;
                form.WizardControl.FinalMessage = "Share the model now?";
                form.Show();
                Application.DoEvents();

                Press(form, "uiBtnFinish");

                Assert.Equal(new[] { "Final" }, asked);
                Assert.Equal(0, controller.Finished);
                Assert.True(form.Visible);
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }

        // The user presses Cancel and answers Yes: the wizard's dialog ends as cancelled, not as OK.
        [Fact]
        public void Confirmed_cancel_question_ends_the_wizard_as_cancelled()
        {
            var controller = new OnePageWizard();
            using (var form = new HelpFormWizard(controller))
            using (Answer(DialogResult.Yes, new List<string>()))
            {
                form.WizardControl.ShowCancelMessage = true;
                form.WizardControl.CancelMessage = "Leave the wizard?";
                form.Shown += (s, e) => form.BeginInvoke((Action)(() => Press(form, "uiBtnCancel")));

                DialogResult result = form.ShowDialog();

                Assert.Equal(DialogResult.Cancel, result);
                Assert.Equal(1, controller.Cancelled);
            }
        }
    }
}
