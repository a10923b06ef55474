/*
 * Picks the layout for each entry in an activity list from the entry's activity type. The
 * constructor builds each template container once. OnSelectTemplate then looks up a DataTemplate
 * in the matching container by string key and casts it. It returns null for anything that is not
 * an ActivityItem and for types that have no case. Answered procedure steps share one container
 * with four layouts, and ProcedureStepAnsweredTemplateKey picks the key from the action type and
 * which names are set.
 */
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    sealed class ActivitiesTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The containers are created once in the constructor and reused for every item, so
        /// selecting a row's template does not build new ones.
        /// </summary>
        private readonly CommentAddedTemplate _commentAddedTemplate;
        private readonly CommentChangedTemplate _commentChangedTemplate;
        private readonly CommentDeletedTemplate _commentDeletedTemplate;
        private readonly IncidentCreatedTemplate _incidentCreatedTemplate;
        private readonly StateChangedTemplate _stateChangedTemplate;
        private readonly OwnershipChangedTemplate _ownershipChangedTemplate;
        private readonly PriorityChangedTemplate _priorityChangedTemplate;
        private readonly DescriptionChangedTemplate _descriptionChangedTemplate;
        private readonly NoteAddedTemplate _noteAddedTemplate;
        private readonly ProcedureStepAnsweredTemplate _procedureStepAnsweredTemplate;
        private readonly RecipientsAlteredTemplate _recipientsAlteredTemplate;
        
        public ActivitiesTemplateSelector()
        {
            _commentAddedTemplate = new CommentAddedTemplate();
            _commentChangedTemplate = new CommentChangedTemplate();
            _commentDeletedTemplate = new CommentDeletedTemplate();
            _incidentCreatedTemplate = new IncidentCreatedTemplate();
            _stateChangedTemplate = new StateChangedTemplate();
            _ownershipChangedTemplate = new OwnershipChangedTemplate();
            _priorityChangedTemplate = new PriorityChangedTemplate();
            _descriptionChangedTemplate = new DescriptionChangedTemplate();
            _noteAddedTemplate = new NoteAddedTemplate();
            _procedureStepAnsweredTemplate= new ProcedureStepAnsweredTemplate();
            _recipientsAlteredTemplate = new RecipientsAlteredTemplate();
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A null item, or one that is not an ActivityItem, fails this pattern test and gets no
            // template.
            if (!(item is ActivityItem activityItem)) return null;
            
            switch (activityItem.ActivityType)
            {
                case ActivityType.CommentAdded:
                    // The "as" cast yields null when the entry under the key is not a
                    // DataTemplate.
                    return _commentAddedTemplate["CommentAddedTemplate"] as DataTemplate;
                case ActivityType.CommentChanged:
                    return _commentChangedTemplate["CommentChangedTemplate"] as DataTemplate;
                case ActivityType.CommentDeleted:
                    return _commentDeletedTemplate["CommentDeletedTemplate"] as DataTemplate;
                case ActivityType.IncidentCreated:
                    return _incidentCreatedTemplate["IncidentCreatedTemplate"] as DataTemplate;
                case ActivityType.StateChanged:
                    return _stateChangedTemplate["StateChangedTemplate"] as DataTemplate;
                case ActivityType.OwnershipChanged:
                    return _ownershipChangedTemplate["OwnershipChangedTemplate"] as DataTemplate;
                case ActivityType.PriorityChanged:
                    return _priorityChangedTemplate["PriorityChangedTemplate"] as DataTemplate;
                case ActivityType.DescriptionChanged:
                    return _descriptionChangedTemplate["DescriptionChangedTemplate"] as DataTemplate;
                case ActivityType.NoteAdded:
                    return _noteAddedTemplate["NoteAddedTemplate"] as DataTemplate;
                case ActivityType.ProcedureStepAnswered:
                    // Items of this type must be ProcedureStepAnsweredActivityItem, because the
                    // direct cast throws InvalidCastException for any other class.
                    return _procedureStepAnsweredTemplate[ProcedureStepAnsweredTemplateKey((ProcedureStepAnsweredActivityItem)activityItem)] as DataTemplate;
                case ActivityType.ReceipientsAltered:
                    return _recipientsAlteredTemplate["RecipientsAlteredTemplate"] as DataTemplate;
                // Activity types without a case here get no template.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The layout for an answered step: a move to another step (previous, reset, resume) shows
        /// the step it went to, an answer with an option the step and the option, a skip the step,
        /// and an answer whose step the procedure no longer holds its comment alone.
        /// </summary>
        private static string ProcedureStepAnsweredTemplateKey(ProcedureStepAnsweredActivityItem item)
        {
            // Navigation actions are checked first, so they get the next-step layout even when
            // StepName is null.
            switch (item.ActionType)
            {
                case ProcedureStepActionType.Previous:
                case ProcedureStepActionType.SystemPrevious:
                case ProcedureStepActionType.Reset:
                case ProcedureStepActionType.Resume:
                    return "ProcedureStepAnsweredNextStepTemplate";
            }
            // For example, a non-navigation answer with a null StepName gets the comment layout
            // whatever OptionName holds.
            if (item.StepName == null)
                return "ProcedureStepAnsweredCommentTemplate";
            // StepName "X" with a null OptionName gives the step layout, and both set gives the
            // option layout.
            return item.OptionName != null ? "ProcedureStepAnsweredOptionTemplate" : "ProcedureStepAnsweredStepTemplate";
        }
    }
}
