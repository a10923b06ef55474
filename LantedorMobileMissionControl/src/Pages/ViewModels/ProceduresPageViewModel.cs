/*
 * Drives the page that walks a user through the current step of an incident's procedure and sends
 * their answer. After navigation supplies an incident id, the incident is loaded and its property,
 * procedure-type and collection events are subscribed; relevant changes rerun SetDsop, which
 * fetches the procedure revision, finds the current step and refills the page fields, choice mode
 * and options. User commands build AnswerProcedureStepCommand values for complete, skip or
 * previous and send them without changing the page, which refreshes when the incident reports a
 * new CurrentStepId. Losing ownership, losing the incident or finding no usable step closes the
 * page, and Destroy removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Commands;
using static Lantedor.Mobile.MissionControl.Pages.Pages.Procedures;
using Lantedor.Mobile.MissionControl.Pages.Views;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    public sealed class ProceduresPageViewModel : PageViewModelBase
    {
        #region Public Properties

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Description
        {
            get => _description;
            private set => SetProperty(ref _description, value);
        }

        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }

        public bool ShowComment
        {
            get => _showComment;
            private set => SetProperty(ref _showComment, value);
        }

        public bool IsCommentRequired
        {
            get => _isCommentRequired;
            private set => SetProperty(ref _isCommentRequired, value);
        }

        public bool CanBeSkipped
        {
            get => _canBeSkipped;
            private set => SetProperty(ref _canBeSkipped, value);
        }

        public bool IsFirstStep
        {
            get => _isFirstStep;
            private set => SetProperty(ref _isFirstStep, value);
        }

        /// <summary>
        /// True when the comment box holds no text; CommentChangedCommand updates it with each new
        /// text, and every step load resets it to true.
        /// </summary>
        public bool IsCommentEmpty
        {
            get => _isCommentEmty;
            private set => SetProperty(ref _isCommentEmty, value);
        }

        public List<ProcedureStepOptionItem> Options
        {
            get => _options;
            private set => SetProperty(ref _options, value);
        }

        public bool CanConfirmChoice
        {
            get => _canConfirmChoice;
            private set => SetProperty(ref _canConfirmChoice, value);
        }

        /// <summary>
        /// Recomputed by GetChoiceMode from the current step's option ids each time a step loads.
        /// </summary>
        public ProcedureChoiceMode ProcedureChoiceMode
        {
            get => _procedureChoiceMode;
            private set => SetProperty(ref _procedureChoiceMode, value);
        }

        public string Subtitle
        {
            get => _subtitle;
            private set => SetProperty(ref _subtitle, value);
        }

        public ActionCommand NavigateBackCommand { get; }
        public ActionCommand AddCommentCommand { get; }
        public ActionCommand PreviousStepCommand { get; }
        public ActionCommand SkipStepCommand { get; }
        public ActionCommand YesChoiceCommand { get; }
        public ActionCommand NoChoiceCommand { get; }
        public ActionCommand DoneChoiceCommand { get; }
        public ActionCommand<string> CommentChangedCommand { get; }
        public ActionCommand<ProcedureStepOptionItem> SelectOptionCommand { get; }
        #endregion

        #region Private Fields
        private Guid _incidentId;
        /// <summary>
        /// Id of the step last shown; a CurrentStepId change to this same value does not reload the
        /// page.
        /// </summary>
        private Guid? _currentStepId;
        /// <summary>
        /// Null until SetIncident finds the incident; Destroy unsubscribes only when it is set,
        /// matching when the subscriptions were made.
        /// </summary>
        private IncidentItem _incidentItem;

        private readonly IIncidentProceduresService _incidentProceduresService;
        private readonly IIncidentProvider _incidentProvider;
        private readonly IMCIncidentApiService _incidentApiService;
        private readonly IPageDialogService _pageDialogService;
        /// <summary>
        /// The static _regexString is initialized before any instance exists, so this instance
        /// initializer can use it even though it is declared later.
        /// </summary>
        private readonly Regex _regex = new Regex(_regexString);
        /// <summary>
        /// Read once at construction and compared with the incident owner to detect that another
        /// user took the incident.
        /// </summary>
        private readonly Guid _loggedUserId;

        // choice mode done list
        private ProcedureStepOptionItem _selectedOption;

        // Page values
        private string _name;
        private string _description;
        private string _comment;
        private bool _showComment;
        private bool _isCommentRequired;
        private bool _canBeSkipped;
        private bool _isFirstStep;
        private bool _isCommentEmty;
        private List<ProcedureStepOptionItem> _options;
        private bool _canConfirmChoice;
        private ProcedureChoiceMode _procedureChoiceMode;
        private string _subtitle;

        /// <summary>
        /// A negated class that matches any single character outside the allowed set: letters,
        /// digits, currency symbols, the listed punctuation and brackets, slashes, hyphen, newline
        /// and space.
        /// </summary>
        private static readonly string _regexString = @"[^\p{L}\p{N}\p{Sc}!@&=+$#%?*:;_,.~""'`°^<>«»(){}[\]|\/\n\-\\ ]";
        /// <summary>
        /// Characters that may not start a comment: semicolon, equals, plus, hyphen, at sign and
        /// space.
        /// </summary>
        private static readonly string _regexInvalidFirstCharacters = "[;=+\\-@ ]";
        #endregion

        #region Constructor
        public ProceduresPageViewModel(INavigationService navigationService,
            IIncidentProceduresService incidentProceduresService,
            IIncidentProvider incidentProvider,
            IMCIncidentApiService incidentApiService,
            IPageDialogService pageDialogService,
            IWorkspaceSecurityCenterClient securityCenterClient)
            : base(navigationService)
        {
            _incidentProceduresService = incidentProceduresService;
            _incidentProvider = incidentProvider;
            _incidentApiService = incidentApiService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new ActionCommand(async () => await OnNavigationBackRequested(), "", false, true);
            AddCommentCommand = new ActionCommand(() => OnAddCommentRequested(), "", false, false);
            PreviousStepCommand = new ActionCommand(async () => await OnPreviousRequested(), "", false, true);
            SkipStepCommand = new ActionCommand(async () => await OnSkipStepRequested(), "", false, false);
            YesChoiceCommand = new ActionCommand(async () => await OnYesChoiceRequested(), "", false, true);
            NoChoiceCommand = new ActionCommand(async () => await OnNoChoiceRequested(), "", false, true);
            DoneChoiceCommand = new ActionCommand(async () => await OnDoneChoiceRequested(), "", false, true);
            CommentChangedCommand = new ActionCommand<string>(newText => OnCommentChanged(newText), "", false, false);
            _loggedUserId = securityCenterClient.IdentityClaims.UserId;

            SelectOptionCommand = new ActionCommand<ProcedureStepOptionItem>(OnSelectOptionCommandExecute, "", false, true);

            IsBusy = true; // default value before we get the data from incident card
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Removing the handlers stops the incident and the incident collection from calling into
        /// this view model, or holding it through their event lists, after the page closes.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                if (_incidentItem != null)
                {
                    _incidentItem.PropertyChanged -= OnIncidentPropertyChanged;
                    _incidentItem.ProcedureTypeChanged -= OnProcedureTypeChanged;
                    if (_incidentProvider != null) _incidentProvider.Incidents.CollectionChanged -= IncidentsCollectionChanged;
                }
            }
            base.Destroy(destroying);
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Only the page's own Parameters type carries an incident id; with any other
            // parameters nothing loads and IsBusy stays true from the constructor.
            if (parameters is Parameters param)
            {
                _incidentId = param.IncidentId;

                await _incidentProvider.Initialize(true);

                await SetIncident();
            }
        }

        public override bool OnAndroidBackButtonPressed()
        {
            // This override must return synchronously, so the back flow, including its
            // unsaved-comment prompt, runs fire-and-forget and exceptions are only traced.
            OnNavigationBackRequested().OnException(ex => Application.Current.Trace("Unable to navigate back", ex)).FireAndForget();
            return true;
        }

        #endregion

        #region Private methods

        private async Task SetIncident()
        {
            // A null result closes the page before any handler is attached, so Destroy then has
            // nothing to remove.
            _incidentItem = await _incidentProvider.Get(_incidentId);
            if (_incidentItem == null)
            {
                await NavigationService.GoBackAsync();
                return;
            }

            _incidentItem.PropertyChanged += OnIncidentPropertyChanged;
            _incidentItem.ProcedureTypeChanged += OnProcedureTypeChanged;
            _incidentProvider.Incidents.CollectionChanged += IncidentsCollectionChanged;
            // The handlers are attached before the first load, so a step change raised while
            // SetDsop awaits is still seen.
            await SetDsop();
        }

        //CollectionChanged doesn't allow async methods
        private void IncidentsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            //GoBack if incident has been deleted
            if (!_incidentProvider.Incidents.Any(i => i.Id == _incidentId))
            {
                GoBack();
            }
        }

        private void OnIncidentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PropertyChanged handlers are synchronous, so the async work runs fire-and-forget and
            // failures are only traced.
            HandleIncidentPropertyChanged(e).OnException(ex => Application.Current.Trace("Unable to Handle IncidentPropertyChanged", ex)).FireAndForget();
        }

        private async Task HandleIncidentPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires only when the owner becomes a real user other than the logged one; a cleared
            // owner, null or Guid.Empty, keeps the page open.
            if (e.PropertyName == nameof(IncidentItem.OwnerId) && _incidentItem.OwnerId != null && _incidentItem.OwnerId != Guid.Empty && _incidentItem.OwnerId != _loggedUserId)
            {
                // The alert and the navigation are both queued on the main thread, the alert
                // first.
                Device.BeginInvokeOnMainThread(async () =>
                    await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STE_LABEL_INCIDENT_OWNERSHIP_CHANGED"), ResourcesProvider.GetString("STE_MESSAGE_INFO_LOST_OWNERSHIP"), ResourcesProvider.GetString("STR_OK")));

                GoBack();
            }

            // Checked independently of the ownership branch; a CurrentStepId equal to the step
            // already shown is ignored.
            if (e.PropertyName == nameof(IncidentItem.CurrentStepId) && _incidentItem.CurrentStepId != _currentStepId)
            {
                await SetDsop();
            }
        }

        private void OnProcedureTypeChanged(object sender, EventArgs e)
        {
            SetDsop().OnException(ex => Application.Current.Trace("Unable to set dsop after the incident type has changed", ex)).FireAndForget();
        }

        private void GoBack()
        {
            // Navigation is marshalled to the main thread and any failure is traced, because the
            // callers are event handlers and load paths that do not await it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await NavigationService.GoBackAsync();
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Information", "An error has occurred while closing sop page", ex, this);
                }
            });
        }

        private async Task SetDsop()
        {
            try
            {
                // The finally block clears IsBusy on every exit, including the early GoBack
                // returns and exceptions.
                IsBusy = true;
                // Both the procedure id and its revision are needed to fetch the exact procedure
                // version the incident uses.
                if (!_incidentItem.ProcedureId.HasValue || !_incidentItem.ProcedureRevision.HasValue)
                {
                    GoBack();
                    return;
                }

                // For example, name "Gas leak" with display id 42 gives "Gas leak (42)".
                Subtitle = $"{_incidentItem.Name} ({_incidentItem.DisplayId})";
                var procedure = await _incidentProceduresService.Get(_incidentItem.ProcedureId.Value, _incidentItem.ProcedureRevision.Value);

                if (procedure == null)
                {
                    GoBack();
                    return;
                }

                var currentStep = procedure.Steps.FirstOrDefault(s => s.Id == _incidentItem.CurrentStepId);

                // A step with null or empty Options has nothing to answer, so the page closes.
                if (currentStep == null || currentStep.Options?.Any() != true)
                {
                    GoBack();
                    return;
                }

                // Recorded before the fields are filled, so HandleIncidentPropertyChanged can tell
                // a new step from the one shown.
                _currentStepId = _incidentItem.CurrentStepId;
                Name = currentStep.Name;
                Description = currentStep.Instructions;
                IsCommentRequired = currentStep.IsCommentRequired;
                // The comment box starts visible only when a comment is required;
                // AddCommentCommand reveals it otherwise.
                ShowComment = IsCommentRequired;
                CanBeSkipped = currentStep.IsSkippable;
                IsFirstStep = currentStep.IsFirstStep;

                // Options keep the step's order and the last one is flagged IsLast; the new list
                // replaces the old one and the selection is dropped, so an answer never carries an
                // option from an earlier step.
                Options = currentStep.Options.Select(s => new ProcedureStepOptionItem(s.Id, s.Name)).ToList();
                if(Options.Any())
                    Options.Last().IsLast = true;
                _selectedOption = null;

                // Choice mode
                ProcedureChoiceMode = GetChoiceMode(currentStep);
                // DoneList waits for OnSelectOptionCommandExecute to enable confirmation, while
                // YesNo and DoneAlone can answer at once.
                CanConfirmChoice = ProcedureChoiceMode != ProcedureChoiceMode.DoneList;
                // Clearing the comment on each load keeps text typed for one step from being sent
                // with the next.
                Comment = string.Empty;
                IsCommentEmpty = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Examples: one option with OptionDoneId gives DoneAlone; one option with any other id
        /// gives DoneList; exactly the Yes and No ids gives YesNo; two options Yes and Done give
        /// DoneList, as do three or more.
        /// </summary>
        private ProcedureChoiceMode GetChoiceMode(ProcedureStep step)
        {
            // Choice mode
            if (step.Options.Count() == 1 && step.Options.First().Id == ProcedureChoiceGuids.OptionDoneId) // Done alone mode
            {
                return ProcedureChoiceMode.DoneAlone;
            }
            else if (step.Options.Count() == 2 && step.Options.FirstOrDefault(c => c.Id == ProcedureChoiceGuids.OptionYesId) != null && step.Options.FirstOrDefault(c => c.Id == ProcedureChoiceGuids.OptionNoId) != null) // Yes no mode (2 options)
            {
                return ProcedureChoiceMode.YesNo;
            }
            else // Done list mode (more than 2)
            {
                return ProcedureChoiceMode.DoneList;
            }
        }

        /// <summary>
        /// The prompt appears only when a comment has been typed; the dialog's boolean becomes
        /// canGoBack, with Discard as the accept button, so Cancel keeps the page.
        /// </summary>
        private async Task OnNavigationBackRequested()
        {
            var canGoBack = true;

            if (!string.IsNullOrEmpty(Comment))
            {
                canGoBack = await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STE_LABEL_UNSAVED_CHANGES"), ResourcesProvider.GetString("STE_MESSAGE_INFO_PAGE_UNSAVED") + "\n\n" + ResourcesProvider.GetString("STE_ACTION_DISCARD_CHANGES"), ResourcesProvider.GetString("STE_LABEL_DISCARD"), ResourcesProvider.GetString("STR_CANCEL"));
            }

            if (canGoBack)
            {
                await NavigationService.GoBackAsync();
            }
        }

        private async Task OnSkipStepRequested()
        {
            var comment = Comment;
            if (string.IsNullOrEmpty(comment))
            {
                // With no typed comment, an input page asks for a skip reason and its awaited text
                // becomes the comment.
                var result = await NavigationService.NavigateAsyncWithResult<string>(InputTextPageParameters.Id, new Views.InputTextPageParameters.Parameters { OkText = ResourcesProvider.GetString("STE_LABEL_SKIP"), Description = ResourcesProvider.GetString("STE_MESSAGE_INFO_REASON_SKIP") });
                comment = result.Result;
            }
            // An empty reason sends nothing, so a skip always carries a comment.
            if (!string.IsNullOrEmpty(comment))
            {
                // Skip passes Guid.Empty as the option id; the page refreshes once the incident
                // reports the new step.
                var command = new AnswerProcedureStepCommand(_incidentId, ProcedureStepActionType.Skip, Guid.Empty, comment);
                await _incidentApiService.SendIncidentCommand(command);
            }
        }

        private async Task OnPreviousRequested()
        {
            // Previous sends no option and no comment; like the other answers it leaves the page
            // as is until CurrentStepId changes.
            var command = new AnswerProcedureStepCommand(_incidentId, ProcedureStepActionType.Previous, Guid.Empty, string.Empty);
            await _incidentApiService.SendIncidentCommand(command);
        }

        private void OnAddCommentRequested()
        {
            ShowComment = true;
        }

        private async Task OnNoChoiceRequested()
        {
            // In YesNo mode there are exactly two options, the Yes and the No option.
            var lastOption = _options.First(o => o.Id == ProcedureChoiceGuids.OptionNoId);
            await SendOptionRequest(lastOption.Id);
        }

        private async Task OnYesChoiceRequested()
        {
            // First throws if the option is absent; YesNo mode has both, because GetChoiceMode
            // requires both ids.
            var firstOption = _options.First(o => o.Id == ProcedureChoiceGuids.OptionYesId);
            await SendOptionRequest(firstOption.Id);
        }

        private async Task OnDoneChoiceRequested()
        {
            // A single option is sent without a selection, covering DoneAlone and a lone option of
            // any other id.
            if (Options.Count() == 1)
            {
                await SendOptionRequest(Options.First().Id);
                return;
            }

            // With several options nothing is sent until a selection exists; a selected option
            // whose id is Guid.Empty is ignored too.
            if (_selectedOption?.Id != null && _selectedOption.Id != Guid.Empty)
            {
                await SendOptionRequest(_selectedOption.Id);
            }
        }

        private async Task SendOptionRequest(Guid choiceId)
        {
            // A required comment that is empty returns silently, with no message and no command.
            if (IsCommentRequired && string.IsNullOrEmpty(Comment)) return;

            // Validation runs here, only for completion answers, and shows its own alert on
            // failure.
            if (!await ValidateInputString(Comment)) return;
            var command = new AnswerProcedureStepCommand(_incidentId, ProcedureStepActionType.Complete, choiceId, Comment);
            await _incidentApiService.SendIncidentCommand(command);
        }

        private void OnCommentChanged(string newComment)
        {
            // Only the emptiness flag is tracked here; the Comment property itself is what
            // SendOptionRequest sends.
            IsCommentEmpty = string.IsNullOrEmpty(newComment);
        }

        private void OnSelectOptionCommandExecute(ProcedureStepOptionItem obj)
        {
            // Selecting option B after A clears A's flag and sets B's; passing null only clears
            // the previous flag.
            if (_selectedOption != null)
                _selectedOption.IsSelected = false;    //In case of restoration of the previous selection, we remove the status of selected

            if (obj != null)
            {
                _selectedOption = obj;
                _selectedOption.IsSelected = true;
            }

            // Once true, CanConfirmChoice is not reset here; SetDsop resets it when the next step
            // loads.
            if (_selectedOption != null)
            {
                CanConfirmChoice = true;
            }
        }

        private async Task<bool> ValidateInputString(string stringInput)
        {
            if (!string.IsNullOrEmpty(stringInput))
            {
                // The first character alone is matched against the forbidden leading set; for
                // example "=total" fails and the alert lists '='.
                var firstChar = stringInput[0].ToString();
                var invalidFirstChar = Regex.Matches(firstChar, _regexInvalidFirstCharacters);
                if (invalidFirstChar.Count > 0)
                {
                    await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STE_MESSAGE_INFO_INVALID_COMMENT"), string.Format(ResourcesProvider.GetString("STE_MESSAGE_INFO_FIRST_CHARACTER_CANNOT_BE"), string.Join(",", invalidFirstChar.Cast<Match>().Select(m => $"'{m}'"))), ResourcesProvider.GetString("STR_OK"));
                    return false;
                }
                // Every character outside the allowed set is then reported; for example "a\tb"
                // matches the tab, since only newline and space are allowed as whitespace.
                var matches = _regex.Matches(stringInput);
                if (matches.Count > 0)
                {
                    await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STE_MESSAGE_INFO_INVALID_COMMENT"), string.Format(ResourcesProvider.GetString("STE_MESSAGE_INFO_CANNOT_BE_USED"), string.Join(",", matches.Cast<Match>().Select(m => $"'{m}'"))), ResourcesProvider.GetString("STR_OK"));
                    return false;
                }
            }

            // Null or empty input passes, so an optional comment may be left blank.
            return true;
        }

        #endregion
    }
}
