using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core.Notifications;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Envelopes;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Prism.Mvvm;

namespace Lantedor.Workspace.Components.Envelopes
{
    /// <summary>
    /// A notification of the server as the app shows it: as a local notification, and in the
    /// inbox, where opening it runs its default action.
    /// </summary>
    public abstract class NotificationEnvelopeBase : BindableBase, INotificationEnvelope
    {
        private bool _isRead;

        protected NotificationEnvelopeBase(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService,
            INavigationService navigationService, IEntity sourceEntity, Notification notification)
        {
            WorkspaceSecurityCenterClient = scClient;
            ToastService = toastService;
            NavigationService = navigationService;
            SourceEntity = sourceEntity;
            Notification = notification;
            SourceName = sourceEntity?.Name;
            Title = SourceName;
        }

        protected IWorkspaceSecurityCenterClient WorkspaceSecurityCenterClient { get; }

        protected IToastMessageService ToastService { get; }

        protected INavigationService NavigationService { get; }

        protected Notification Notification { get; }

        public List<Guid> AttachedEntities { get; protected set; } = new List<Guid>();

        public Guid UniqueId { get; } = Guid.NewGuid();

        public IEntity SourceEntity { get; }

        public Icons Icon { get; protected set; }

        public string SummaryMessage { get; protected set; }

        public string Title { get; protected set; }

        public string SourceName { get; protected set; }

        public DateTime CreatedTime { get; } = DateTime.Now;

        public virtual bool ProtectAgainstFlood => true;

        public virtual bool UseDefaultBehaviorWhenNotificationClicked => true;

        public bool IsRead
        {
            get => _isRead;
            private set
            {
                if (SetProperty(ref _isRead, value))
                    ReadStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ReadStateChanged;

        /// <summary>
        /// Runs the default action, opening its page at the root; the envelope is then read.
        /// </summary>
        public bool Execute(string actionId = null)
        {
            IsRead = true;
            ExecuteDefaultAction(new NotificationActionContext(NavigationService, true));
            return true;
        }

        /// <summary>
        /// Opens the envelope from the inbox: the envelope's own inbox action when it has one,
        /// its default action otherwise.
        /// </summary>
        public void ExecuteMailboxAction()
        {
            IsRead = true;
            if (!ExecuteMailboxActionInternal())
                ExecuteDefaultAction(new NotificationActionContext(NavigationService, false));
        }

        public virtual NotificationOptions GetNotificationOptions()
        {
            return new NotificationOptions(Title, SummaryMessage);
        }

        /// <summary>
        /// A clicked notification is read.
        /// </summary>
        public virtual Task OnNotificationResult(INavigationService navigationService, NotificationResult result)
        {
            if (result?.Action == NotificationAction.Clicked)
                IsRead = true;

            return Task.CompletedTask;
        }

        protected abstract void ExecuteDefaultAction(NotificationActionContext actionContext);

        /// <summary>
        /// The envelope's own inbox action; false when it has none.
        /// </summary>
        protected virtual bool ExecuteMailboxActionInternal() => false;

        public override string ToString() => $"{GetType().Name} {SourceName}: {SummaryMessage}";
    }
}
