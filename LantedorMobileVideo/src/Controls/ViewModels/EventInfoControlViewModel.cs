/*
 * Holds the text shown in an event info panel. SetEventInfo fills the message, entity name and
 * timestamp, and turns an origin that parses as a Guid into an entity name through the client. The
 * close command and Hide only clear IsVisible.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Video.Controls.ViewModels
{
    public class EventInfoControlViewModel : ViewModelBase
    {
        private bool _isVisible;
        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        private string _message;
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        private string _entityName;
        public string EntityName
        {
            get => _entityName;
            set => SetProperty(ref _entityName, value);
        }

        private string _eventTimestamp;
        public string EventTimestamp
        {
            get => _eventTimestamp;
            set => SetProperty(ref _eventTimestamp, value);
        }

        private string _origin;
        public string Origin
        {
            get => _origin;
            set => SetProperty(ref _origin, value);
        }

        public ActionCommand CloseCommand { get; set; }

        public EventInfoControlViewModel()
        {
            CloseCommand = new ActionCommand(ExecuteCloseCommand);
        }

        /// <summary>
        /// The three plain fields are set before the await, so they update even if the entity
        /// lookup is slow or throws.
        /// </summary>
        public async Task SetEventInfo(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, string message, string origin, string timestamp, string entityName)
        {
            Message = message;
            EntityName = entityName;
            EventTimestamp = timestamp;

            // A Guid string is looked up and replaced by the entity's name. Any other text, such
            // as a plain name, is shown as it is.
            if (Guid.TryParse(origin, out Guid originId))
            {
                var entity = await workspaceSecurityCenterClient.GetEntityAsync<Entity>(originId);
                // If no entity is returned, Origin keeps its previous value instead of being
                // cleared.
                if (entity != null)
                    Origin = entity.Name;
            }
            else
            {
                Origin = origin;
            }
        }

        /// <summary>
        /// Closing only hides the panel. The fields keep their values until the next SetEventInfo
        /// call.
        /// </summary>
        private void ExecuteCloseCommand()
        {
            Hide();
        }

        public void Hide()
        {
            IsVisible = false;
        }
    }
}
