/*
 * Holds the navigation catalogue for the app's pages: each nested static class names one page by a
 * string Id and, where the page takes input or returns a value, defines the types passed with it.
 * Plain parameter classes derive from NavigationParameters. Pages that hand back a value derive
 * from TaskCompletionNavigationParameters, with the returned type as argument (LoginInfo, string,
 * or a nested Result). The diagnostics filter reuses the time-filter selection page's Parameters
 * and Result types and adds the filter context in both directions. No logic runs here beyond field
 * initializers and constructors that store their arguments.
 */
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Core.Geolocation;
using System.Collections.Generic;
using Lantedor.Mobile.Core;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Workspace.Components.Envelopes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Mobile.Application.Pages.ViewModels;

namespace Lantedor.Mobile.Application.Pages
{
    public static class Pages
    {
        #region GeneralSettings
        public static class GeneralSettings
        {
            /// <summary>
            /// Each Id is a public static string that is not readonly, so it can be reassigned at
            /// run time. Its text is kept exactly as written. The entries here mix braced,
            /// unbraced, upper-case and lower-case forms, so changing the case or the braces yields
            /// a different string.
            /// </summary>
            public static string Id = "{F58B24F1-596B-4319-B6AA-4A256023B0CA}";

            /// <summary>
            /// A plain NavigationParameters subclass carrying one flag; Offline is false unless a
            /// caller sets it.
            /// </summary>
            public class Parameters : NavigationParameters
            {
                public bool Offline { get; set; }
            }
        }
        #endregion

        #region ImprovementProgram
        public static class ImprovementProgram
        {
            public static string Id = "{3EC2D1B9-5D51-46D6-B1B4-B6C7CCE25DB4}";
        }
        #endregion

        #region AdvancedSettings
        public static class AdvancedSettings
        {
            public static string Id = "{2FF368D7-2805-47C1-831E-8A109C1C4591}";
        }
        #endregion

        #region About
        public static class About
        {
            public static string Id = "{2C47FBD6-3693-4DA1-9907-A68AEF5B680D}";
        }
        #endregion

        #region LicenseAgreement
        public static class LicenseAgreement
        {
            public static string Id = "{643b87f5-b998-4893-957e-88451342d3e5}";
        }
        #endregion

        #region ThirdParty
        public static class ThirdParty
        {
            public static string Id = "{42e716e2-d1bb-4e92-8cbb-005026d1b53b}";
        }
        #endregion

        #region PrivacyPolicy
        public static class PrivacyPolicy
        {
            public static string Id = "{be284bb4-0a05-453d-aaf5-443044a39774}";
        }
        #endregion

        #region Help
        public static class Help
        {
            public static string Id = "{BE69DD56-BB7C-4700-A2B9-26F72F3DD614}";
        }
        #endregion

        #region SecuritySettings
        public static class SecuritySettings
        {
            public static string Id = "{01EC1FB7-AE36-4F52-93EB-6A654D96FAB2}";
        }
        #endregion

        #region Support
        public static class Support
        {
            public static string Id = "{7BD6C5A6-5D46-43C5-969F-2F39FEAFC5DB}";
        }
        #endregion

        #region Server
        public static class Server
        {
            public static string Id = "{7FEC63DA-36EC-4240-A489-3744F26CE828}";

            /// <summary>
            /// Typed with LoginInfo as the TaskCompletionNavigationParameters argument, so the
            /// value this page completes with is a login.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<LoginInfo>
            {
                /// <summary>
                /// A public field, not a property, that starts as true; a caller must set it to
                /// false explicitly to change it.
                /// </summary>
                public bool EnableCurrentConnection = true;
            }
        }
        #endregion

        #region Inbox
        public static class Inbox
        {
            public static string Id = "{c78b986d-c970-499a-a8e7-bf4a6edc4161}";

            public class Parameters : NavigationParameters
            {
                public NotificationEnvelopeBase Envelope { get; set; }
            }
        }
        #endregion

        #region ChangePassword
        public static class ChangePassword
        {
            public static string Id = "{1FE45039-3369-4EF5-A4B2-11CDA56FE217}";

            /// <summary>
            /// Completes with a string result. The other members describe the account and the
            /// IPasswordConstraints the page is given; ManualRequest is false unless set.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<string>
            {
                public bool ManualRequest { get; set; }
                public string Username { get; set; }
                public string Directory { get; set; }
                public IPasswordConstraints PasswordConstraints { get; set; }
            }
        }
        #endregion

        #region NotificationSettings
        public static class NotificationSettings
        {
            public static string Id = "{05AD8140-3D71-4B2F-AFBA-9C305950569C}";
        }
        #endregion

        #region SideMenu
        public static class SideMenu
        {
            public static string Id = "{A7F276CF-F3B6-45C4-B2BC-7B5BDC328D59}";
        }
        #endregion

        #region UntrustedServer
        public static class UntrustedServer
        {
            public static string Id = "{C5D9C083-DED1-4189-85DD-D90E2347DAB7}";
        }
        #endregion

        #region Diagnostics
        public static class MainDiagnosticsPage
        {
            public static string Id = "{0BA40693-CADC-461C-9CDC-FB2DC5C81B95}";
        }

        public static class Diagnostic
        {
            public static string Id = "{98AA618B-C5FA-4323-A241-A90C6DF19B6B}";

            public class Parameters : NavigationParameters
            {
                public DiagnosticData DiagnosticData { get; set; }
                /// <summary>
                /// This is the only constructor and it takes the diagnostic record, so these
                /// parameters cannot be built without one; a null argument is stored as given.
                /// </summary>
                public Parameters(DiagnosticData data)
                {
                    DiagnosticData = data;
                }
            }
        }

        public static class DiagnosticsFilter
        {
            public static string Id = "C7AFCED2-53F9-4A99-94DA-EEE7EDCD6F3D";

            /// <summary>
            /// Extends the time-filter selection page's Result: the base constructor receives the
            /// chosen TimeFilter, and this class adds the DiagnosticFilterContext chosen alongside
            /// it.
            /// </summary>
            public class Result : Lantedor.Mobile.Windows.Controls.Pages.Pages.TimeFilterSelection.Result
            {
                public DiagnosticFilterContext NewFilterContext;

                public Result(DiagnosticFilterContext newFilterContext, Lantedor.Workspace.Data.TimeFilter filterResult) : base(filterResult)
                {
                    NewFilterContext = newFilterContext;
                }
            }

            /// <summary>
            /// Typed with the Result above, so navigating here with these parameters yields a
            /// Result carrying both the new filter context and the time filter. The incoming time
            /// filter goes to the base constructor, and the prior context is kept in
            /// PreviousFilterContext.
            /// </summary>
            public class Parameters : Lantedor.Mobile.Windows.Controls.Pages.Pages.TimeFilterSelection.Parameters<Result>
            {
                public DiagnosticFilterContext PreviousFilterContext;

                public Parameters(DiagnosticFilterContext previousFilterContext, Lantedor.Workspace.Data.TimeFilter timeFilter) : base(timeFilter)
                {
                    PreviousFilterContext = previousFilterContext;
                }
            }
        }

        public static class DiagnosticExport
        {
            public static string Id = "88F07359-1062-4941-8F44-FAA4ACF7EEF5";

            /// <summary>
            /// Completes with a string and carries the diagnostics to export, together with the
            /// filter context and time filter they were selected with. All three are public fields
            /// that stay null unless set.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<string>
            {
                public IEnumerable<DiagnosticData> Diagnostics;
                public DiagnosticFilterContext FilterContext;
                public Lantedor.Workspace.Data.TimeFilter TimeFilter;
            }
        }

        public static class TestNetwork
        {
            public static string Id = "{9595E6AE-D4C8-4C74-AD25-28E547E8EA7A}";

            /// <summary>
            /// Has no members of its own; it binds TaskCompletionNavigationParameters to the Result
            /// type below.
            /// </summary>
            public class ParametersForResult : TaskCompletionNavigationParameters<Result>
            {

            }

            /// <summary>
            /// Value the network test page returns. The unit of TimeBetweenTests is not fixed here,
            /// and NetworkTestLogs stays null if never assigned.
            /// </summary>
            public class Result
            {
                public string Directory;
                public int TimeBetweenTests;
                public IEnumerable<string> NetworkTestLogs;
            }
        }
        #endregion

        #region EntitySelection
        public static class EntitySelection
        {
            public static string Id = "{F9D26DC5-4195-490A-9B68-3046E4D7CFFB}";
        }
        #endregion

        #region Feedback
        public static class SendFeedback
        {
            public static string Id = "{7B246EB6-5931-4EB2-BE07-D88691DFB50C}";
            public class Parameters : NavigationParameters
            {
                /// <summary>
                /// The cancel button flag stays false unless a caller sets it to true.
                /// </summary>
                public bool ShowCancelButton { get; set; } = false;
            }
        }
        #endregion

        #region DevMode
        public static class DevMode
        {
            public static string Id = "{BD3EE7EA-CA49-4CDD-AA2B-EA50C0FD334A}";
        }
        #endregion

        #region DevModeMDMSettings
        public static class DevModeMDMSettings
        {
            public static string Id = "{CFC1C980-4BE5-43C4-A25C-06A569C85F5E}";
        }
        #endregion

        #region DevModeAdvancedSettings
        public static class DevModeAdvancedSettings
        {
            public static string Id = "{661C55A9-3595-40BD-B371-3EA8FCB24559}";
        }
        #endregion
    }
}
