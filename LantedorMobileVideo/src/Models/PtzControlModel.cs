using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Video.Interfaces.Models;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Video.Models
{
    /// <summary>
    /// Class to deliver PTZ elements needed for a video stream tile.
    /// </summary>
    public class PtzControlModel : ModelBase, IPtzControlModel
    {
        /// <summary>
        /// Both dependencies are optional. Without _ptzSupport every capability reads false and
        /// PresetBase reads 0; without _ptzControl the commands do nothing useful.
        /// </summary>
        private IPTZSupport _ptzSupport;
        private IPTZControl _ptzControl;

        /// <summary>
        /// Can focus.
        /// </summary>
        public bool CanUseFocus => _ptzSupport?.CanUseFocus ?? false;

        /// <summary>
        /// Can use iris.
        /// </summary>
        public bool CanUseIris => _ptzSupport?.CanUseIris ?? false;
        
        /// <summary>
        /// Can use pan tilt.
        /// </summary>
        public bool CanUsePanTilt => _ptzSupport?.CanUsePanTilt ?? false;
        
        /// <summary>
        /// Can use zoom.
        /// </summary>
        public bool CanUseZoom => _ptzSupport?.CanUseZoom ?? false;

        /// <summary>
        /// Can use preset.
        /// </summary>
        public bool CanUsePresets => _ptzSupport?.CanUsePresets ?? false;
        
        /// <summary>
        /// Preset base.
        /// </summary>
        public int PresetBase => _ptzSupport?.PresetBase ?? 0;

        /// <summary>
        /// Can use PTZ.
        /// </summary>
        public bool CanUsePtz => CanUseFocus || CanUseIris || CanUseZoom || CanUsePanTilt || CanUsePresets;

        /// <summary>
        /// Handle PTZ command.
        /// </summary>
        /// <param name="ptzCommand"></param>
        /// <returns></returns>
        public async Task HandlePTZCommand(PTZCommand ptzCommand)
        {
            // When no control has been set, the call completes without doing anything.
            await (_ptzControl?.HandlePTZCommand(ptzCommand) ?? Task.CompletedTask);
        }

        /// <summary>
        /// Go to preset.
        /// </summary>
        /// <param name="number">Number of the preset.</param>
        /// <returns></returns>
        public async Task GoToPreset(int number)
        {
            await (_ptzControl?.GoToPreset(number) ?? Task.CompletedTask);
        }

        /// <summary>
        /// Set PTZ control instance.
        /// </summary>
        /// <param name="ptzControl"></param>
        public void SetPTZControllable(IPTZControl ptzControl)
        {
            _ptzControl = ptzControl;
        }

        /// <summary>
        /// Set PTZ support instance.
        /// </summary>
        /// <param name="ptzSupport"></param>
        public void SetPTZSupport(IPTZSupport ptzSupport)
        {
            // As in CameraTileModel, a second call subscribes to the new support object without
            // unsubscribing from the old one.
            _ptzSupport = ptzSupport;

            // Changes are forwarded under the support object's own property names, so those names
            // have to match this model's properties for bindings to update.
            _ptzSupport.PropertyChanged += OnPTZSupportPropertyChanged;

            RaiseAllProperties();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (_ptzSupport != null)
            {
                _ptzSupport.PropertyChanged += OnPTZSupportPropertyChanged;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (_ptzSupport != null)
            {
                _ptzSupport.PropertyChanged -= OnPTZSupportPropertyChanged;
            }
        }

        public override void RaiseAllProperties()
        {
            base.RaiseAllProperties();

            RaisePropertyChanged(nameof(CanUseFocus));
            RaisePropertyChanged(nameof(CanUseIris));
            RaisePropertyChanged(nameof(CanUsePanTilt));
            RaisePropertyChanged(nameof(CanUseZoom));
            RaisePropertyChanged(nameof(CanUsePresets));
            // CanUsePtz is raised explicitly because it has no event of its own when the
            // individual flags change.
            RaisePropertyChanged(nameof(CanUsePtz));
            RaisePropertyChanged(nameof(PresetBase));
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The PropertyChanged handler is not removed here, only the references are
                // cleared.
                _ptzControl = null;
                _ptzSupport = null;
            }

            base.Dispose(disposing);
        }

        private void OnPTZSupportPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // CanUsePtz depends on the individual flags, so it is raised along with them.
            RaisePropertyChanged(args.PropertyName);
            RaisePropertyChanged(nameof(CanUsePtz));
        }
    }
}
