/*
 * Undoable edit of a project's description: the constructor keeps a DescriptionSettings built from
 * the project's current setting as the backup. Do passes the new settings to the project's
 * existing DescriptionSetting.copyFrom, Undo passes the backup, and both return true.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRAVIA
{
    public class UpdateProjectSummaryAction : LORRAVIA.UndoableAction
    {
        public UpdateProjectSummaryAction(Project proj_, DescriptionSettings new_description_) : base("Project Summary")
        {
            proj = proj_;
            new_description = new_description_;
            // Built at construction, so Undo restores the state from when the action was created,
            // not from when Do first ran.
            back_up_description = new DescriptionSettings(proj.DescriptionSetting);
            proj.update_affects_flags_for_action(this);
        }

        public override bool Do()
        {
            UpdateDescription(new_description);
            return true;
        }

        public override bool Undo()
        {
            UpdateDescription(back_up_description);
            return true;
        }
        private void UpdateDescription(DescriptionSettings description)
        {
            proj.DescriptionSetting.copyFrom(description);
        }

        private Project proj;
        private DescriptionSettings back_up_description;
        private DescriptionSettings new_description;
    }
}
