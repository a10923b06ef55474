/*
 * Shows a macro as a widget whose header is the macro's name and whose command runs it.
 * SetManagedItem pulls the macro entity out of the managed item, sets the header, records the run
 * privilege in CanRunMacro, and then hands the item to the base class. RunMacroCommand runs the
 * extracted macro, closes the widget, shows a short toast and traces success, or traces the error
 * and shows a long toast.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Components.Widgets.ViewModels
{
    /// <summary>
    /// The macro widget ViewModel
    /// </summary>
    [Workspace.Attributes.PrivilegeUsage("{ca2a41e8-1d56-4172-95a8-261fb897c988}")]
    public class MacroWidgetViewModel : WidgetViewModel
    {
        /// <summary>
        /// Null until SetManagedItem extracts a macro; while null, the run command does nothing.
        /// </summary>
        private MacroEntity _macro;

        private readonly IToastMessageService _toastService;

        private bool _canRunMacro;

        /// <summary>
        /// Gets the command for running a macro
        /// </summary>
        public ActionCommand RunMacroCommand { get; private set; }


        #region Mobile source life cycle

        /// <summary>
        /// Default constructor
        /// </summary>
        public MacroWidgetViewModel(
            IWorkspaceSecurityCenterClient scClient,
            IToastMessageService toastService,
            IPageDialogService pageDialogService,
            IExternalModuleActionService externalModuleActionService
        ) : base(scClient, pageDialogService, externalModuleActionService)
        {
            _toastService = toastService;

            // The command is exposed as RunMacroCommand and also added to the inherited _commands
            // list.
            _commands.Add(RunMacroCommand = new ActionCommand(OnCommandRunMacroExecuted, OnCommandRunMacroCanExecute));
        }

        #endregion

        /// <summary>
        /// Gets whether the current user can run the current macro.
        /// </summary>
        public bool CanRunMacro
        {
            get => _canRunMacro;
            set => SetProperty(ref _canRunMacro, value);
        }

        /// <inheritdoc/>
        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            // Extract the current macro and notify the code inherited
            _macro = await ExtractEntityAsync<MacroEntity>(managedItem);

            // Set the new header
            if (_macro != null)
            {
                Header = _macro.Name;

                // Checks the same privilege id that the class's PrivilegeUsage attribute declares.
                CanRunMacro = await _macro?.HasPrivilegesAsync(new List<Guid> { new Guid("{ca2a41e8-1d56-4172-95a8-261fb897c988}") });
            }

            // The base call comes after the header and privilege are set, and it always passes
            // false for isCompact, whatever the caller gave.
            await base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }


        #region Private methods


        /// <summary>
        /// Defines if the command <see cref="RunMacroCommand"/> can be executed
        /// </summary>
        /// <returns></returns>
        private bool OnCommandRunMacroCanExecute()
        {
            // Always true, so the command stays executable whether or not a macro or the privilege
            // is present.
            return true;
        }

        /// <summary>
        /// Executes the command <see cref="RunMacroCommand"/>
        /// </summary>
        private async void OnCommandRunMacroExecuted()
        {
            // If no macro has been extracted, the command returns without a toast or a trace.
            if (_macro != null)
            {
                try
                {
                    await _macro.ExecuteAsync();

                    // Reached only if ExecuteAsync finished without throwing, so a failed run
                    // leaves the widget open.
                    OnCloseRequested(false);

                    _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_MESSAGE_MACRO_STARTED"));

                    Application.Current.Trace(TraceLevels.Information, "Macro started", $"Macro: {_macro.Name} ({_macro.Id})");
                }
                catch (Exception ex)
                {
                    // Catches exceptions from the run, the close, the toast or the trace, and logs
                    // them with the macro's name.
                    Application.Current.Trace(TraceLevels.Error, $"Unable to run macro {_macro.Name}", ex);

                    _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
                }
            }
        }

        #endregion
    }
}
