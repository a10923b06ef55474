/*
 * Builds an activity-feed entry for an answered procedure step: the base receives an empty string
 * as its fourth argument, and this class keeps the action type, chosen option, comment and the
 * current and next step names, all fixed at construction.
 */
using System;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    public class ProcedureStepAnsweredActivityItem : ActivityItem
    {
        public ProcedureStepActionType ActionType { get; }

        public string OptionName { get; }

        public string Comment { get; }

        public string CommentPrefix { get; }

        public string StepName { get; }

        public string NextStepName { get; }

        public ProcedureStepAnsweredActivityItem(ActivityType activityType, DateTime activityTime, string userName, ProcedureStepActionType actionType, string optionName, string comment, string stepName, string nextStepName,
            Thickness padding = default, bool isSingleItem = false) : base(activityType, activityTime, userName, string.Empty, padding, isSingleItem)
        {
            ActionType = actionType;
            OptionName = optionName;
            Comment = comment;
            // A null or empty comment gives an empty prefix; otherwise a Complete action uses
            // STE_LABEL_AND_COMMENT and every other action uses STE_LABEL_WITH_COMMENT.
            CommentPrefix = !string.IsNullOrEmpty(comment) ? ActionType == ProcedureStepActionType.Complete ? ResourcesProvider.GetString("STE_LABEL_AND_COMMENT") : ResourcesProvider.GetString("STE_LABEL_WITH_COMMENT") : string.Empty;
            StepName = stepName;
            NextStepName = nextStepName;
        }
    }
}
