namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    using Lantedor.Mobile.MissionControl.Enums;

    /// <summary>
    /// Triggered when a step have been answered for a procedure incident.
    /// </summary>
    public class ProcedureStepAnsweredEvent : IncidentEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureStepAnsweredEvent"/> class.
        /// </summary>
        /// <param name="type">
        /// The type of event being triggered.
        /// </param>
        /// <param name="incidentId">
        /// The incidentId of the incident that triggered the event.
        /// </param>
        /// <param name="processTimeUtc">
        /// The Utc time at which the event was triggered.
        /// </param>
        /// <param name="instigatorId">
        /// The Id of the user that triggered the event.
        /// </param>
        /// <param name="actionType">
        /// The type of the selected action by the user.
        /// </param>
        /// <param name="optionId">
        /// The selected option id.
        /// </param>
        /// <param name="comment">
        /// The user's comment.
        /// </param>
        /// <param name="stepId">
        /// The id of the current answered step.
        /// </param>
        /// <param name="nextStepId">
        /// The id of the next procedure step.
        /// </param>
        public ProcedureStepAnsweredEvent(
            IncidentEventType type,
            Guid incidentId,
            DateTime processTimeUtc,
            Guid instigatorId,
            ProcedureStepActionType actionType,
            Guid? optionId,
            string comment,
            Guid stepId,
            Guid nextStepId)
            : base(type, incidentId, processTimeUtc, instigatorId)
        {
            // ActionType says how the step was handled; OptionId only carries a value when an
            // option was chosen.
            ActionType = actionType;
            // A null OptionId means no option was picked, for example when the step was skipped
            // rather than answered.
            OptionId = optionId;
            Comment = comment;
            StepId = stepId;
            // NextStepId is the step the incident moves to after this answer; compare it with
            // Incident.CurrentStepId.
            NextStepId = nextStepId;
        }

        /// <summary>
        /// Gets the type of the selected action by the user.
        /// </summary>
        public ProcedureStepActionType ActionType { get; }

        /// <summary>
        /// Gets the selected option id.
        /// </summary>
        public Guid? OptionId { get; }

        /// <summary>
        /// Gets the user's comment.
        /// </summary>
        public string Comment { get; }

        /// <summary>
        /// Gets the id of the current answered step.
        /// </summary>
        public Guid StepId { get; }

        /// <summary>
        /// Gets the id of the next procedure step.
        /// </summary>
        public Guid NextStepId { get; }
    }
}
