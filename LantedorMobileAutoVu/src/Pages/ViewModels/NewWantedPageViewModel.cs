/*
 * Builds the form for adding a plate to an editable hotlist. On construction it loads the hotlists
 * whose SupportsEditor flag is set, sorts them by name and selects the first one. Selecting a rule
 * fetches that hotlist's attributes and builds one row per attribute: a date row when the
 * attribute has a date format, otherwise a text row. Assigning the rows subscribes to each row's
 * Modified event and applies any plate number and state passed through navigation, whichever of
 * the two arrives first. Validation gates AddCommand, which sends each row's text keyed by
 * attribute and reports the outcome through a toast and a trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Queries;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Pages.ViewModels
{
    /// <summary>
    /// View model dedicated to the NewWantedPage
    /// </summary>
    public sealed class NewWantedPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Attribute keys are lowercased with ToLowerInvariant before comparison, so these
        /// lowercase values match keys such as "PlateNumber" or "PLATENUMBER".
        /// </summary>
        private const string PlateNumberKey = "platenumber";
        private const string PlateStateKey = "platestate";

        /// <summary>
        /// The add command
        /// </summary>
        public ActionCommand AddCommand { get; private set; }

        /// <summary>
        /// The select rule command
        /// </summary>
        public ActionCommand SelectRuleCommand { get; private set; }

        /// <summary>
        /// The cancel command
        /// </summary>
        public ActionCommand CancelCommand { get; private set; }

        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IToastMessageService _toastService;

        /// <summary>
        /// Set after a successful add so that Validate keeps IsValid false and the same plate
        /// cannot be submitted twice; a row edit or a rule change clears it.
        /// </summary>
        private bool _plateAlreadyAdded;
        /// <summary>
        /// Pre-filled values from the navigation parameters are kept here because they can arrive
        /// before the attribute rows exist.
        /// </summary>
        private string _preFilledPlateNumber;
        private string _preFilledPlateState;

        private IList<ISectionRow> _attributes;

        /// <summary>
        /// The form attributes definition
        /// </summary>
        public IList<ISectionRow> Attributes
        {
            get => _attributes;
            // OnAttributesChanged is passed to SetProperty; it hooks each new row's Modified event
            // and applies the pre-filled plate values.
            set => SetProperty(ref _attributes, value, OnAttributesChanged);
        }

        private bool _isQuerying;

        /// <summary>
        /// Indicates whether a query is currently running
        /// </summary>
        public bool IsQuerying
        {
            get => _isQuerying;
            set => SetProperty(ref _isQuerying, value);
        }

        private bool _isValid;

        /// <summary>
        /// Indicates whether the form is valid
        /// </summary>
        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }

        private List<Entity> _rules;
        
        /// <summary>
        /// The available rules
        /// </summary>
        public List<Entity> Rules
        {
            get => _rules;
            set => SetProperty(ref _rules, value);
        }

        private Entity _selectedRule;
        
        /// <summary>
        /// The selected rule
        /// </summary>
        public Entity SelectedRule
        {
            get => _selectedRule;
            // OnSelectedRuleChanged is passed to SetProperty; it rebuilds the attribute rows for
            // the newly selected hotlist.
            set => SetProperty(ref _selectedRule, value, OnSelectedRuleChanged);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="client">Entity getter to access rest client</param>
        /// <param name="navigationService">The navigation service</param>
        /// <param name="toastService">Toast service to display messages</param>
        public NewWantedPageViewModel(IWorkspaceSecurityCenterClient client, INavigationService navigationService, IToastMessageService toastService) : base(navigationService)
        {
            _client = client;
            _toastService = toastService;
            
            CreateCommands();

            // The rule query is not awaited, so the page can appear before Rules is filled;
            // IsQuerying stays true while the query runs.
            RetrieveRulesAsync().FireAndForget();
        }

        /// <inheritdoc />
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Only NewWanted.Parameters carry a plate, and a blank value does not overwrite one
            // stored earlier.
            if (parameters is NewWanted.Parameters newWantedParams)
            {
                if (!string.IsNullOrWhiteSpace(newWantedParams.PlateNumber))
                {
                    _preFilledPlateNumber = newWantedParams.PlateNumber;
                }

                if (!string.IsNullOrWhiteSpace(newWantedParams.PlateState))
                {
                    _preFilledPlateState = newWantedParams.PlateState;
                }

                // If the rows are already loaded, the values are applied now; otherwise
                // OnAttributesChanged applies them once the rows are assigned.
                if (Attributes != null)
                {
                    SetPreFilledAttributeValues();
                }
            }
        }

        private void CreateCommands()
        {
            // AddCommand's can-execute state is tied to IsValid, and its handler also requires a
            // selected rule.
            AddCommand = new ActionCommand(OnCommandAddExecute, OnCommandAddCanExecute).ObservesCanExecute(() => IsValid);
            SelectRuleCommand = new ActionCommand(OnCommandSelectRuleExecute, OnCommandSelectRuleCanExecute);
            CancelCommand = new ActionCommand(OnCommandCancelExecute);
        }

        private async Task RetrieveRulesAsync()
        {
            try
            {
                IsQuerying = true;

                // Asks for hotlist entities with their SupportsEditor field, with the federated
                // state set to "Off".
                var query = new EntityQuery
                {
                    EntityTypes =
                    {
                        "Hotlists"
                    },
                    FederatedState = "Off",
                    Fields =
                    {
                        "SupportsEditor"
                    }
                };

                var results =
                    await _client.GetEntitiesAsync<Entity>(query);

                if (results != null)
                {
                    // Sorting happens before filtering, so Rules stays alphabetical. For example,
                    // with "B" editable, "A" not editable and "C" editable, Rules becomes [B, C]
                    // and B is selected.
                    var ordered = results.OrderBy((x) => x.Name);
                    
                    var rules = new List<Entity>();
                    foreach (var entity in ordered)
                    {
                        if (entity is HotlistEntity hotlist
                            && hotlist.SupportsEditor)
                        {
                            rules.Add(entity);
                        }
                    }

                    Rules = rules;
                    // When no hotlist supports the editor, FirstOrDefault yields null.
                    SelectedRule = Rules.FirstOrDefault();
                }
            }
            catch (Exception exception)
            {
                // On failure Rules keeps its previous value, null on the first load, and the
                // finally block still clears IsQuerying.
                Application.Current.Trace("Unable to retrieve rules entities", exception);
            }
            finally
            {
                IsQuerying = false;
            }
        }

        /// <summary>
        /// Returns an empty list rather than null when the attribute fetch fails. A non-empty
        /// DateFormat selects a date row; every other attribute becomes a text row.
        /// </summary>
        private async Task<List<IAttributeRow>> RetrieveRuleAttributesAsync(HotlistEntity entity)
        {
            var result = new List<IAttributeRow>();

            try
            {
                var attributes = await entity.GetAttributesAsync();
                if (attributes != null)
                {
                    foreach (IRuleAttribute attr in attributes)
                    {
                        if (!string.IsNullOrEmpty(attr.DateFormat))
                        {
                            result.Add(new DateAttributeEntryRow(attr));
                        }
                        else
                        {
                            result.Add(new TextAttributeEntryRow(attr));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Unable to retrieve hotlist attributes", e);
            }

            return result;
        }

        private void SetPreFilledAttributeValues()
        {
            if (Attributes != null)
            {
                if (!string.IsNullOrWhiteSpace(_preFilledPlateNumber))
                {
                    // Only text rows are searched, so an attribute keyed "platenumber" that has a
                    // date format is not pre-filled. The key comparison ignores case, and the
                    // first match wins.
                    var plateNumberRow = Attributes.OfType<TextAttributeEntryRow>().FirstOrDefault(x => x.Key.ToLowerInvariant() == PlateNumberKey);
                    if (plateNumberRow != null) plateNumberRow.Value = _preFilledPlateNumber;
                }

                if (!string.IsNullOrWhiteSpace(_preFilledPlateState))
                {
                    var plateStateRow = Attributes.OfType<TextAttributeEntryRow>().FirstOrDefault(x => x.Key.ToLowerInvariant() == PlateStateKey);
                    if (plateStateRow != null) plateStateRow.Value = _preFilledPlateState;
                }
            }
        }

        /// <summary>
        /// A single mandatory row with blank text makes the form invalid, and the loop stops there.
        /// A plate already added also forces IsValid to false, even when every row is filled.
        /// </summary>
        private void Validate()
        {
            var valid = true;
            
            foreach (var row in Attributes)
            {
                if (row is IAttributeRow attributeRow
                    && attributeRow.IsMandatory)
                {
                    var value = attributeRow.GetValueAsText();
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        valid = false;
                        break;
                    }
                }
            }

            IsValid = (valid && !_plateAlreadyAdded);
        }

        private bool OnCommandAddCanExecute()
        {
            // Both a selected rule and a valid form are required.
            var result = (SelectedRule != null && IsValid);
            return result;
        }

        /// <summary>
        /// This is an async void command handler, so every failure must be caught here and surfaced
        /// as a trace and a toast.
        /// </summary>
        private async void OnCommandAddExecute()
        {
            try
            {
                if (SelectedRule is HotlistEntity hotlist)
                {
                    var attributes = new FieldObject();
                    string platenumber = null;
                    string platestate = null;

                    foreach (ISectionRow sectionRow in Attributes)
                    {
                        if (sectionRow is IAttributeRow attributeRow)
                        {
                            string text = attributeRow.GetValueAsText();
                            // Each attribute row's text is sent under its original key, including
                            // empty values from optional rows.
                            attributes.SetField(attributeRow.Key, (Newtonsoft.Json.Linq.JToken)text);

                            // The key is lowercased only to pick out the plate number and state
                            // for the confirmation message.
                            var key = attributeRow.Key.ToLowerInvariant();
                            if (key == PlateNumberKey)
                            {
                                platenumber = text;
                            }
                            else if (key == PlateStateKey)
                            {
                                platestate = text;
                            }
                        }
                    }
                    
                    var response = await hotlist.AddPlateAsync(attributes);
                    // Only 200 OK and 201 Created count as success; any other status takes the
                    // error path.
                    if (response.StatusCode is System.Net.HttpStatusCode.OK
                        || response.StatusCode is System.Net.HttpStatusCode.Created)
                    {
                        // For example, number "ABC123" with state "QC" gives "ABC123 QC", and with
                        // no state it stays "ABC123".
                        var plate = platenumber;
                        if (!string.IsNullOrEmpty(platestate))
                        {
                            plate += $" {platestate}";
                        }

                        _toastService.DisplayShortToast(string.Format(Resources.ResourcesProvider.GetString("STR_MESSAGE_PLATEXADDED"), plate));
                        Application.Current.Trace("Information", "Plate added to hotlist", $"Plate {plate} added to hotlist {SelectedRule?.Name} ({SelectedRule?.Id})");

                        // Validate now sets IsValid to false, which disables AddCommand until a
                        // row is edited or the rule changes.
                        _plateAlreadyAdded = true;
                        Validate();
                    }
                    else
                    {
                        var noRole = false;
                        // When the response carries a NoRole flag, a true value is traced
                        // directly; a false value leads to reading the Exceptions list and tracing
                        // its entries one per line.
                        if (response.TryGetFieldFromResponse<bool>("NoRole", out noRole))
                        {
                            if (noRole)
                            {
                                Application.Current.Trace("Error", $"An error has occurred while adding plate to hotlist {SelectedRule?.Name} ({SelectedRule?.Id})", "No roles associateed with this hotlist", this);
                            }
                            else
                            {
                                List<string> errors = null;
                                if (response.TryGetFieldFromResponse<List<string>>("Exceptions", out errors))
                                {
                                    Application.Current.Trace("Error", $"One or more errors occurred while adding plate to hotlist {SelectedRule?.Name} ({SelectedRule?.Id})", string.Join(Environment.NewLine, errors), this);
                                }
                            }
                        }

                        // The same generic error toast is shown whether or not any details were
                        // found in the response.
                        _toastService.DisplayLongToast(Resources.ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error", $"An error has occurred while adding plate to hotlist {SelectedRule?.Name} ({SelectedRule?.Id})", e, this);
                _toastService.DisplayLongToast(Resources.ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
            }
        }

        private bool OnCommandSelectRuleCanExecute() => !IsQuerying;

        private async void OnCommandSelectRuleExecute()
        {
            // The picker is limited to the editable hotlists already loaded; Rules stays null when
            // the query failed, so there is nothing to pick from. OnCommandSelectRuleCanExecute
            // blocks the command while the query runs.
            if (Rules == null)
            {
                return;
            }

            // The picker offers only the editable hotlists already loaded, with the current rule
            // preselected when there is one.
            var ruleIds = Rules.Select((item) => item.Id).ToList();

            var parameters = new EntitySelection.Parameters
            {
                ElementSelectionHandler = new EntitiesSelectionPageDelegate(ruleIds, SelectedRule != null
                    ? new List<object> { SelectedRule.Id }
                    : new List<object>(), null)
                {
                    PagingEnabled = true
                }
            };

            var result = await NavigationService.NavigateAsyncWithResult<List<object>>(EntitySelection.Id, parameters);
            // Results that are not Entity are dropped. A null result leaves the selection
            // unchanged, while an empty list sets SelectedRule to null.
            var selectedRules = result.Result?.OfType<Entity>().ToList();
            if (selectedRules != null)
            {
                SelectedRule = selectedRules.FirstOrDefault();
            }
        }

        private async void OnCommandCancelExecute()
        {
            try
            {
                // The page is closed with modal back navigation.
                await NavigationService.GoBackAsync(useModalNavigation: true);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating back", e, this);
            }
        }

        private void OnAttributesChanged()
        {
            // Every attribute row reports its edits to OnRowModified, which drives revalidation.
            foreach (var sectionRow in Attributes)
            {
                if (sectionRow is IAttributeRow attributeRow)
                {
                    attributeRow.Modified += OnRowModified;
                }
            }

            // This applies plate values that arrived from navigation before these rows existed.
            if (!string.IsNullOrWhiteSpace(_preFilledPlateNumber) || !string.IsNullOrWhiteSpace(_preFilledPlateState))
            {
                SetPreFilledAttributeValues();
            }
        }

        private void OnRowModified(object sender, EventArgs e)
        {
            // Any edit clears the added flag, so an edited plate can be submitted again.
            _plateAlreadyAdded = false;
            Validate();
        }

        /// <summary>
        /// This is an async void callback, so fetch errors are traced here. When the selection is
        /// null or not a hotlist, the form is cleared to an empty row list.
        /// </summary>
        private async void OnSelectedRuleChanged()
        {
            try
            {
                var attributes = new List<ISectionRow>();
                if (SelectedRule is HotlistEntity hotlist)
                {
                    var ruleAttributes = await RetrieveRuleAttributesAsync(hotlist);
                    if (ruleAttributes != null)
                    {
                        attributes.AddRange(ruleAttributes);
                    }
                }

                // The rows are assigned before Validate runs so that validation checks the new
                // rule's attributes. With no rows the form counts as valid, yet AddCommand still
                // needs a selected rule.
                Attributes = attributes;
                _plateAlreadyAdded = false;
                Validate();
            }
            catch (Exception e)
            {
                Application.Current.Trace($"An error has occurred while retrieving rule attributes for hotlist {SelectedRule?.Name} ({SelectedRule?.Id})", e, this);
            }
        }

        /// <summary>
        /// A text row whose label is the attribute key, seeded with the attribute's default value
        /// and aligned to the end; Reset restores that default.
        /// </summary>
        private sealed class TextAttributeEntryRow : EntryRow, IAttributeRow
        {
            private readonly IRuleAttribute _attr;

            public bool IsMandatory => _attr.IsMandatory;
            public string Key => _attr.Key;

            public TextAttributeEntryRow(IRuleAttribute attr) : base(attr.Key, attr.DefaultValue, default)
            {
                TextAlignment = Xamarin.Forms.TextAlignment.End;
                _attr = attr;
            }

            public string GetValueAsText()
            {
                return Value;
            }

            public void Reset()
            {
                Value = _attr.DefaultValue;
            }
        }

        /// <summary>
        /// A date row whose default is parsed from the attribute's default text, falling back to
        /// the current time when parsing fails.
        /// </summary>
        private sealed class DateAttributeEntryRow : DateTimeRow, IAttributeRow
        {
            private readonly IRuleAttribute _attr;
            private readonly DateTime _defaultValue;

            public bool IsMandatory => _attr.IsMandatory;
            public string Key => _attr.Key;

            public DateAttributeEntryRow(IRuleAttribute attr) : base(attr.Key, DateTime.Now)
            {
                _attr = attr;

                // DateTime.TryParse uses the current culture, so the same default text can parse
                // differently on devices with different regional settings.
                if (!DateTime.TryParse(attr.DefaultValue, out var defaultValue))
                {
                    defaultValue = DateTime.Now;
                }

                _defaultValue = defaultValue;
                Value = defaultValue;
            }

            public string GetValueAsText()
            {
                // The "yyyy-MM-dd" fallback is used only when the attribute has no DateFormat.
                // Rows built here always have one, since that is how a date row gets chosen.
                var dateFormat = "yyyy-MM-dd";
                if (!string.IsNullOrEmpty(_attr.DateFormat))
                {
                    dateFormat = _attr.DateFormat;
                }

                return Value.ToString(dateFormat);
            }

            public void Reset()
            {
                Value = _defaultValue;
            }
        }

        /// <summary>
        /// The contract shared by both row kinds: Validate uses IsMandatory and GetValueAsText, and
        /// the add handler sends GetValueAsText under Key.
        /// </summary>
        public interface IAttributeRow : IValueSectionRow
        {
            bool IsMandatory { get; }
            string Key { get; }
            string GetValueAsText();
            void Reset();
        }
    }
}
