/*
 * Backs a view that shows one correlated datum: its title, description, icon and field values,
 * plus commands that act on a single value. Initialize fills the state in one call after
 * construction. The commands, built in the constructor, copy a value to the clipboard, open it as
 * a web page, play it as audio, or open an image full screen. The navigating commands share
 * RetrieveTitle for the page heading, and errors are traced and reported through a short toast
 * rather than passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using FieldValue = Lantedor.Mobile.Interfaces.Data.FieldValue;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Resources;
using DryIoc;
using Plugin.Clipboard;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Controls.ViewModels
{
    public sealed class DatumViewerViewModel : ViewModelBase, IDatumViewModel
    {
        #region Fields

        private CorrelatedDatum _datum;

        private string _description;

        private List<KeyValuePair<string, string>> _fields;

        private ImageSource _icon;

        private string _title;

        private bool _showDescription;

        private bool _showTitle;

        private IList<FieldValue> _values;

        private readonly IToastMessageService _toastService;

        private readonly INavigationService _navigationService;

        #endregion

        #region Properties

        public IContainer Container { get; }

        public ActionCommand<FieldValue> CopyClipboardCommand { get; private set; }

        public CorrelatedDatum Datum
        {
            get
            {
                return _datum;
            }

            set
            {
                SetProperty(ref _datum, value);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                SetProperty(ref _description, value);
            }
        }

        public ImageSource Icon
        {
            get
            {
                return _icon;
            }

            set
            {
                SetProperty(ref _icon, value);
            }
        }

        public List<KeyValuePair<string, string>> Fields
        {
            get
            {
                return _fields;
            }

            set
            {
                SetProperty(ref _fields, value);
            }
        }

        public ActionCommand<FieldValue> OpenLinkCommand { get; private set; }

        public ActionCommand<FieldValue> PlayCommand { get; private set; }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                SetProperty(ref _title, value);
            }
        }

        public bool ShowDescription
        {
            get
            {
                return _showDescription;
            }

            set
            {
                SetProperty(ref _showDescription, value);
            }
        }

        public bool ShowTitle
        {
            get
            {
                return _showTitle;
            }

            set
            {
                SetProperty(ref _showTitle, value);
            }
        }

        public IList<FieldValue> Values
        {
            get
            {
                return _values;
            }

            set
            {
                SetProperty(ref _values, value);
            }
        }

        /// <summary>
        /// Takes the ImageSource directly, unlike the other commands, which take a FieldValue.
        /// </summary>
        public ActionCommand<ImageSource> ViewBarcodeCommand { get; private set; }

        public ActionCommand<FieldValue> ViewImageCommand { get; private set; }

        #endregion

        #region Constructor

        public DatumViewerViewModel(IContainer container, IToastMessageService toastService, INavigationService navigationService)
        {
            Container = container;
            _toastService = toastService;
            _navigationService = navigationService;

            // Commands are created before the view model is handed out, so bindings find them set;
            // their properties raise no change notification, so assigning them later would not
            // reach the view.
            CreateCommands();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Writes the backing fields directly rather than through the property setters, so no
        /// change notifications are raised for these values; Fields and the two Show flags are left
        /// untouched.
        /// </summary>
        public void Initialize(CorrelatedDatum datum, string title, string description, ImageSource icon, IList<FieldValue> values)
        {
            _datum = datum;
            _title = title;
            _description = description;
            _icon = icon;
            _values = values;
        }

        #endregion

        private void CreateCommands()
        {
            CopyClipboardCommand = new ActionCommand<FieldValue>(OnCommandCopyClipboardExecute, "", false, true);
            OpenLinkCommand = new ActionCommand<FieldValue>(OnCommandOpenLinkExecute, "", false, true);
            PlayCommand = new ActionCommand<FieldValue>(OnCommandPlayExecute, "", false, true);
            ViewBarcodeCommand = new ActionCommand<ImageSource>(OnCommandViewBarcodeExecute, "", false, true);
            ViewImageCommand = new ActionCommand<FieldValue>(OnCommandViewImageExecute, "", false, true);
        }

        #region Launch (full-screen) views method

        /// <summary>
        /// Opens the given URL in the web page, headed by the same title that RetrieveTitle gives
        /// the image views.
        /// </summary>
        private async Task LaunchFullscreenWeb(string url)
        {
            var pageParameters = new Web.Parameters
            {
                Title = RetrieveTitle(),
                Url = url
            };

            await _navigationService.NavigateAsync(Web.Id, pageParameters, null, true);
        }

        /// <summary>
        /// Prefers Description and falls back to Title when Description is null or empty; for
        /// example, Description "" with Title "Gate 2" yields "Gate 2". If both are null the title
        /// is null.
        /// </summary>
        private string RetrieveTitle()
        {
            string title = Description;

            if (string.IsNullOrEmpty(title))
            {
                title = Title;
            }

            return title;
        }
        #endregion


        #region Commands

        private void OnCommandCopyClipboardExecute(FieldValue field)
        {
            // Any value type is accepted through ToString; null or empty text is ignored, so the
            // clipboard keeps its current content.
            string value = (field?.Value?.ToString());
            if (!string.IsNullOrEmpty(value))
            {
                CrossClipboard.Current.SetText(value);
            }
        }

        private void OnCommandOpenLinkExecute(FieldValue field)
        {
            string value = (field?.Value?.ToString());
            if (!string.IsNullOrEmpty(value))
            {
                // The navigation task is started without awaiting, so the command returns at once.
                LaunchFullscreenWeb(value).FireAndForget();
            }
        }

        private void OnCommandPlayExecute(FieldValue field)
        {
            // When no audio service is registered, the command does nothing.
            IAudioService audioService = Xamarin.Forms.DependencyService.Get<IAudioService>();

            if (audioService != null)
            {
                try
                {
                    // Only non-empty string values are played; other value types fall through
                    // without effect.
                    if (field?.Value is string rawData &&
                        !string.IsNullOrEmpty(rawData))
                    {
                        string type = field?.DatumFieldValue?.ExtendedKey;
                        // A non-empty ExtendedKey marks the string as Base64-encoded audio bytes;
                        // without it, the string is handed to the service as it is.
                        if (!string.IsNullOrEmpty(type))
                        {
                            byte[] rawAudio = Convert.FromBase64String(rawData);

                            audioService.Init(rawAudio);
                            audioService.Play();
                        }
                        else
                        {
                            // Try to play as audio link
                            audioService.Init(rawData);
                            audioService.Play();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Malformed Base64 ends up here as a FormatException, as do errors thrown by
                    // the audio service, and the user sees a toast instead.
                    Application.Current.Trace("An error has occurred while playing raw audio data", ex, this);
                    _toastService.DisplayShortToast("Unable to play audio file");
                }
            }
        }

        private async void OnCommandViewBarcodeExecute(ImageSource imageSource)
        {
            // success records only that there was something to show: it is set before navigating,
            // so a navigation failure is traced without a toast, and the toast appears only when
            // imageSource is null.
            bool success = false;

            try
            {
                if (imageSource != null)
                {
                    success = true;

                    var parameters = new FullscreenImage.Parameters
                    {
                        Image = imageSource,
                        Title = RetrieveTitle()
                    };

                    // The page path is the navigation page followed by the full-screen image page.
                    await _navigationService.NavigateAsync(Navigation.Id + "/" + FullscreenImage.Id, parameters, true, true);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while opening the barcode image", ex, this);
            }

            if (!success)
            {
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        private async void OnCommandViewImageExecute(FieldValue field)
        {
            bool success = false;

            try
            {
                // A null field throws here, is traced by the catch and ends in the error toast,
                // since success is still false; a value that is not an ImageSource also gets the
                // toast.
                if (field.Value is ImageSource imageSource)
                {
                    success = true;

                    var parameters = new FullscreenImage.Parameters
                    {
                        Image = imageSource,
                        Title = RetrieveTitle()
                    };

                    await _navigationService.NavigateAsync(Navigation.Id + "/" + FullscreenImage.Id, parameters, true, true);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while opening the image", ex, this);
            }

            if (!success)
            {
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        #endregion
    }
}
