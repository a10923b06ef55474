/*
 * Holds the information items shown in an overlay and lets the user copy them to the clipboard as
 * JSON. SetInformations merges incoming items into the bound collection under a one-slot
 * semaphore, so callers add their batches one at a time. Destroy releases and disposes that
 * semaphore. Entries are appended and never removed here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Windows.Controls.Interfaces;
using Lantedor.Resources;
using Newtonsoft.Json;
using Plugin.Clipboard;

namespace Lantedor.Mobile.Windows.Controls.Controls.ViewModels
{
    public class OverlayInformationControlViewModel : ViewModelBase, IOverlayInformationViewModel
    {
        private bool _isVisible;
        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public IList<IInformationItem> InformationItemsSource
        {
            get =>_informationItemsSource;
            private set => SetProperty(ref _informationItemsSource, value);
        }

        public ICommand CopyToClipboardCommand { get; }

        private SemaphoreSlim _informationsLock = new SemaphoreSlim(1, 1);

        private readonly IToastMessageService _toastService;

        private IList<IInformationItem> _informationItemsSource = new ObservableCollection<IInformationItem>();

        public OverlayInformationControlViewModel(IToastMessageService toastService)
        {
            _toastService = toastService;
            CopyToClipboardCommand = new ActionCommand(ExecuteCopyToClipboardCommand);
        }

        /// <summary>
        /// Blocks until the semaphore is free, then appends only the items the collection does not
        /// already contain, keeping the order of informations. For example, existing [X] plus
        /// incoming [X,Y] adds just Y.
        /// </summary>
        public void SetInformations(IList<IInformationItem> informations)
        {
            _informationsLock.Wait();
            var toAdd = new List<IInformationItem>();
            foreach (var informationItem in informations)
            {
                if (!InformationItemsSource.Contains(informationItem))
                {
                    toAdd.Add(informationItem);
                }
            }
            toAdd.ForEach(info => InformationItemsSource.Add(info));
            _informationsLock.Release();
        }

        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                // A count of zero means the semaphore is held, so it is released before being
                // disposed and set to null.
                if (_informationsLock?.CurrentCount == 0)
                {
                    _informationsLock?.Release();
                }
                _informationsLock?.Dispose();
                _informationsLock = null;
            }
            base.Destroy(destroying);
        }

        private void ExecuteCopyToClipboardCommand()
        {
            try
            {
                // The whole collection is serialized with Newtonsoft.Json. Any exception from
                // serializing, the clipboard or the toast is only written to the console.
                string infoToCopy = JsonConvert.SerializeObject(InformationItemsSource);
                CrossClipboard.Current.SetText(infoToCopy);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_COPIED_TO_CLIPBOARD"));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
