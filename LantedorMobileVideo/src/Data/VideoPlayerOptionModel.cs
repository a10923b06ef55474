/*
 * A bindable model for an extra video player option: its name, its icon, whether it is shown as a
 * control, whether it can be used, and the command it runs. Every setter goes through SetProperty.
 * Name is virtual, so subclasses can override it.
 */
using Lantedor.Resources;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using System.Windows.Input;

namespace Lantedor.Mobile.Video.Data
{
    public class VideoPlayerOptionModel : Bindable, IVideoPlayerExtraOptions
    {
        private string _name;
        private string _icon;
        private bool _showAsControl;
        private bool _canUse;
        private ICommand _command;

        public virtual string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public bool ShowAsControl
        {
            get => _showAsControl;
            set => SetProperty(ref _showAsControl, value);
        }
        public bool CanUse
        {
            get => _canUse;
            set => SetProperty(ref _canUse, value);
        }
        public ICommand Command
        {
            get => _command;
            set => SetProperty(ref _command, value);
        }
    }
}
