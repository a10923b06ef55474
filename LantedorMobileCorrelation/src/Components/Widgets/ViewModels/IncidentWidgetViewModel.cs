/*
 * Presents an incident map object in the drawer widget. SetManagedItem extracts the incident, and
 * setting Incident refreshes the header, title and description from the incident's title and note.
 * The widget offers no action: ExecuteAction always returns false and PreSlide always allows
 * sliding.
 */
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Components.Widgets.ViewModels
{
    public sealed class IncidentWidgetViewModel : WidgetViewModel
    {
        #region Fields

        private IIncident _incident;
        private IncidentMapObject _mapObject;
        private string _description;
        private ImageSource _icon;
        private string _title;

        #endregion

        #region Properties

        public override bool CanExecuteAction => false;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public ImageSource Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public IIncident Incident
        {
            get => _incident;
            set => SetProperty(ref _incident, value, OnIncidentChanged);
        }

        public override bool IsFullScreenSupported => true;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        #endregion

        #region Constructors

        public IncidentWidgetViewModel(IWorkspaceSecurityCenterClient scClient, Core.Services.IPageDialogService pageDialogService, Core.Services.IExternalModuleActionService externalModuleActionService) : base(scClient, pageDialogService, externalModuleActionService)
        {
        }

        #endregion

        #region Methods

        public override bool ExecuteAction()
        {
            var canRunAction = false;
            return canRunAction;
        }

        public override bool PreSlide(DrawerState neededState)
        {
            return true;
        }

        public override System.Threading.Tasks.Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            // A null item clears Incident; a non-null item of any other type makes the cast throw.
            _mapObject = (IncidentMapObject)managedItem;
            // Assigning through the property rather than the field is what runs the change
            // callback and so Refresh.
            Incident = _mapObject?.Incident;
            return base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }

        private void OnIncidentChanged()
        {
            Refresh();
        }

        /// <summary>
        /// A null incident changes nothing, so earlier text stays in place. Otherwise Header and
        /// Title both receive the incident title, and the note becomes the description.
        /// </summary>
        private void Refresh()
        {
            if(_incident != null)
            {
                Header = Title = _incident.Title;
                Description = _incident.Note;
            }
        }
        #endregion
    }
}
