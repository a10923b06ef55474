using System.Threading.Tasks;
using System.Windows.Input;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Interfaces.ViewModels;

namespace Lantedor.Mobile.Video.Controls.ViewModels
{
    internal class PtzControlViewModel : ViewModelBase<IPtzControlModel>, IPtzControlViewModel
    {
        private bool _showAdvancedControls;
        /// <summary>
        /// Indicated whether we should show the advanced ptz controls.
        /// </summary>
        public bool ShowAdvancedControls
        {
            get => _showAdvancedControls;
            set => this.SetProperty(ref _showAdvancedControls, value);
        }

        private bool _show;
        /// <summary>
        /// Indicates whether we should show the PTZ Control.
        /// </summary>
        public bool Show
        {
            get => _show;
            set => this.SetProperty(ref _show, value);
        }

        /// <summary>
        /// Indicates whether we can use focus.
        /// </summary>
        public bool CanUseFocus => Model?.CanUseFocus ?? false;

        /// <summary>
        /// Indicates wheter we can use IRIS.
        /// </summary>
        public bool CanUseIris => Model?.CanUseIris ?? false;

        /// <summary>
        /// Indicates whether we can use pan and til.
        /// </summary>
        public bool CanUsePanTilt => Model?.CanUsePanTilt ?? false;

        /// <summary>
        /// Indicates whether we can use zoom.
        /// </summary>
        public bool CanUseZoom => Model?.CanUseZoom ?? false;

        /// <summary>
        /// Indicates whether we can use presets.
        /// </summary>
        public bool CanUsePresets => Model?.CanUsePresets ?? false;

        /// <summary>
        /// Indicates whether we can use Ptz commands.
        /// </summary>
        public bool CanUsePtz => Model?.CanUsePtz ?? false;

        /// <summary>
        /// Start index of presets.
        /// </summary>
        public int PresetBase => Model?.PresetBase ?? 0;

        /// <summary>
        /// Indicates whether we can use advanced controls.
        /// </summary>
        public bool CanUseAdvancedControls => CanUsePtz && CanUseZoom && (CanUseFocus || CanUseIris);

        /// <summary>
        /// Indicates wheather we can use focus or iris.
        /// </summary>
        public bool CanOnlyFocusAndIris => (CanUseFocus || CanUseIris) && !CanUseZoom && !CanUsePanTilt && !CanUsePresets;

        /// <summary>
        /// Execute PTZ command.
        /// </summary>
        /// <value>
        /// The ptz command.
        /// </value>
        public ICommand PTZControlCommand { get; }

        /// <summary>
        /// Execute preset
        /// </summary>
        public ICommand PresetCommand { get; }

        /// <summary>
        /// Command to hide PTZ Control.
        /// </summary>
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Commnad to toggle advanced controls.
        /// </summary>
        public ICommand ShowAdvancedCommand { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="PtzControlViewModel"/>.
        /// </summary>
        public PtzControlViewModel()
        {
            // The preset command re-evaluates whenever PresetBase changes, because the lowest
            // allowed preset number depends on it.
            PresetCommand = new ActionCommand<string>(ExecutePresetCommand, CanExecutePresetCommand).ObservesProperty(() => PresetBase);
            PTZControlCommand = new ActionCommand<PTZCommand?>(ExecutePTZCommand);
            CloseCommand = new ActionCommand(ExecuteCloseCommand);
            ShowAdvancedCommand = new ActionCommand(ExecuteShowAdvancedCommand);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Advanced controls open by default only for PTZ cameras with focus or iris but no
            // zoom, so those controls are visible without a toggle.
            ShowAdvancedControls = CanUsePtz && !CanUseZoom && (CanUseFocus || CanUseIris);
        }

        public void SetPTZControllable(IPTZControl ptzControl)
        {
            Model.SetPTZControllable(ptzControl);
        }

        public void SetPTZSupport(IPTZSupport ptzSupport)
        {
            Model.SetPTZSupport(ptzSupport);
        }

        protected override void OnModelPropertyChanged(string propertyName)
        {
            base.OnModelPropertyChanged(propertyName);

            // The combined flags derive from these capabilities, so the view gets notified for
            // them whenever any one of them changes.
            if (propertyName == nameof(IPtzControlModel.CanUseFocus) || 
                propertyName == nameof(IPtzControlModel.CanUseIris) ||
                propertyName == nameof(IPtzControlModel.CanUsePanTilt) ||
                propertyName == nameof(IPtzControlModel.CanUsePresets) ||
                propertyName == nameof(IPtzControlModel.CanUseZoom) ||
                propertyName == nameof(IPtzControlModel.CanUsePtz))
            {
                RaisePropertyChanged(nameof(CanOnlyFocusAndIris));
                RaisePropertyChanged(nameof(CanUseAdvancedControls));
            }
        }

        private void ExecuteShowAdvancedCommand()
        {
            ShowAdvancedControls = !ShowAdvancedControls;
        }

        private void ExecuteCloseCommand()
        {
            Show = false;
        }

        /// <summary>
        /// Numbers below PresetBase are disabled; e.g. with a base of 1, preset "0" is refused.
        /// Text that is not a number stays enabled but does nothing when executed.
        /// </summary>
        private bool CanExecutePresetCommand(string parameter)
        {
            if (int.TryParse(parameter, out int preset))
            {
                return preset >= PresetBase;
            }

            return true;
        }

        private void ExecutePresetCommand(string parameter)
        {
            if (int.TryParse(parameter, out int preset))
            {
                Model.GoToPreset(preset);
            }
        }

        /// <summary>
        /// A null command is ignored, so a binding that has no command value sends nothing to the
        /// camera.
        /// </summary>
        private void ExecutePTZCommand(PTZCommand? ptzCommand)
        {
            if (ptzCommand.HasValue)
            {
                Model.HandlePTZCommand(ptzCommand.Value);
            }
        }
    }
}
