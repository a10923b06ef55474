/*
 * Runs the element selection page view model against a local web server that each test starts on a
 * free port, reached through a client logged on to it, with the test app and the light theme set
 * up on that client. Each test opens the page on two alarm ids with some entries chosen beforehand
 * and waits for the list to load. It then drives the page's commands and checks what the page
 * answers through the parameters' task completion. The cases covered are apply, cancel, a single
 * tap when no type can be multi-selected, and a caller's handler that holds the answer back until
 * it accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Services.ViewModels;
using Lantedor.Mobile.Windows.Controls.Themes;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Tests.AutoVu;
using Lantedor.Tests.MobileCore;
using Lantedor.Tests.Workspace;
using Microsoft.AspNetCore.Builder;
using Moq;
using Xunit;
using static Lantedor.Mobile.Interfaces.Pages;

namespace Lantedor.Tests.WindowsControls
{
    /// <summary>
    /// The element selection page on the alarms of the server stand-in, as the alarm report filter
    /// opens it.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class ElementSelectionTests : IAsyncLifetime
    {
        /// <summary>
        /// The ids given to the selection delegate. The asserts expect them back as the alarms
        /// named Door forced and Intrusion.
        /// </summary>
        private static readonly Guid DoorForcedId = new Guid("30000000-0000-4000-8000-000000000001");
        private static readonly Guid IntrusionId = new Guid("30000000-0000-4000-8000-000000000002");
        private WebApplication _server;
        private AutoVuClient _client;

        public async Task InitializeAsync()
        {
            // Port 0 lets the system pick a free port. The chosen address is read back from Urls
            // for the logon.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new AutoVuClient(WorkspaceTestApp.Licence(new { }));
            // The logon gets twenty seconds before its token cancels.
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            WorkspaceTestApp.StartOn(_client).Resources.MergedDictionaries.Add(new ThemeLight());
        }

        public async Task DisposeAsync()
        {
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        /// <summary>
        /// Creates the page with a mocked navigation service and initializes it. The list may still
        /// be loading when this returns, so callers wait through NamesAsync.
        /// </summary>
        private static async Task<ElementSelectionPageViewModel> OpenAsync(EntitySelection.Parameters parameters)
        {
            var page = new ElementSelectionPageViewModel(Mock.Of<INavigationService>());
            await page.InitializeAsync(parameters);
            return page;
        }

        /// <summary>
        /// Parameters whose handler searches the two alarm ids with paging on. chosen holds the
        /// preselected entries and multiSelectable the types that can be ticked together. The
        /// second test passes null there and gets single selection.
        /// </summary>
        private static EntitySelection.Parameters Alarms(IList<object> chosen, IList<Type> multiSelectable) => new EntitySelection.Parameters
        {
            ElementSelectionHandler = new EntitiesSelectionPageDelegate(new[] { DoorForcedId, IntrusionId }, chosen, multiSelectable) { PagingEnabled = true }
        };

        /// <summary>
        /// Polls every 50 ms while the page reports loading, for at most 100 tries, then reads the
        /// listed entity names in display order.
        /// </summary>
        private static async Task<string[]> NamesAsync(ElementSelectionPageViewModel page)
        {
            for (int i = 0; i < 100 && page.LoadingElements; i++)
                await Task.Delay(50);
            return page.Elements.Select(x => ((Entity)x.Element).Name).ToArray();
        }

        [Fact]
        public async Task AlarmsAreSearchedAndApplyAnswersTheTickedOnesWithThoseChosenBeforeWhileCancelAnswersNone()
        {
            // Intrusion is chosen before opening, so the one group shows a partial selection of
            // its two rows.
            var parameters = Alarms(new List<object> { IntrusionId }, new List<Type> { typeof(AlarmEntity) });
            var page = await OpenAsync(parameters);
            Assert.Equal(new[] { "Door forced", "Intrusion" }, await NamesAsync(page));
            Assert.True(page.GroupedElements.Single().IsSelectPartial);

            // Setting the search string on its own changes the list, and NamesAsync waits for the
            // reload.
            page.SearchString = "door";
            Assert.Equal(new[] { "Door forced" }, await NamesAsync(page));
            ((EntitySelectionView)page.Elements.Single()).SelectItemCommand.Execute();
            // Ticking Door forced adds to the preselected Intrusion, which makes two.
            Assert.EndsWith("(2)", page.SelectedCountText);
            page.ApplyCommand.Execute();
            // Both entities are answered. The ids are sorted so the check does not depend on the
            // order of the answer.
            Assert.Equal(new[] { DoorForcedId, IntrusionId }, (await parameters.TaskCompletion.Task).Cast<Entity>().Select(x => x.Id).OrderBy(x => x));

            // Cancel completes the task with null rather than an empty list, even when nothing was
            // preselected.
            var cancelled = Alarms(null, new List<Type> { typeof(AlarmEntity) });
            (await OpenAsync(cancelled)).CancelCommand.Execute();
            Assert.Null(await cancelled.TaskCompletion.Task);
        }

        [Fact]
        public async Task ARowThatCannotBeMultiSelectedIsAnsweredAsSoonAsItIsTapped()
        {
            // No multi-selectable types, so Apply is unavailable and tapping a row answers at
            // once.
            var parameters = Alarms(new List<object> { DoorForcedId }, null);
            var page = await OpenAsync(parameters);
            Assert.Equal(new[] { "Door forced", "Intrusion" }, await NamesAsync(page));
            Assert.False(page.CanApply);

            ((EntitySelectionView)page.Elements[1]).SelectItemCommand.Execute();

            // Only the tapped row is answered, not the preselected Door forced.
            Assert.Equal(IntrusionId, ((Entity)Assert.Single(await parameters.TaskCompletion.Task)).Id);
        }

        [Fact]
        public async Task TheTickedRowsGoToTheCallersHandlerFirstAndAreAnsweredOnlyOnceItHandledThem()
        {
            // Decides what the caller's handler returns, so the test can refuse the first apply
            // and accept the second.
            var handled = false;
            List<IElementView> given = null;
            var parameters = Alarms(new List<object> { DoorForcedId }, new List<Type> { typeof(AlarmEntity) });
            // The handler gets the ticked rows and the available ones. While it returns false, the
            // page does not answer.
            parameters.ElementSelectionHandler.MultiSelectionHandler = (rows, available) => { given = rows; return Task.FromResult(handled); };
            var page = await OpenAsync(parameters);
            await NamesAsync(page);

            page.ApplyCommand.Execute();
            // The handler refused, so the task is still pending.
            Assert.False(parameters.TaskCompletion.Task.IsCompleted);
            Assert.Equal(DoorForcedId, ((Entity)Assert.Single(given).Element).Id);

            handled = true;
            page.ApplyCommand.Execute();
            // The handler accepts this time, so the same ticked row is answered.
            Assert.Equal(DoorForcedId, ((Entity)Assert.Single(await parameters.TaskCompletion.Task)).Id);
        }
    }
}
