using System;
using System.ComponentModel;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.MissionControl.Services;
using Lantedor.Tests.MobileCore;
using Moq;

namespace UnitTest
{
    /// <summary>
    /// The mocks a view model test of the first commit starts from: navigation, mission tracking,
    /// and the user's privileges, put where the view models look them up.
    /// </summary>
    public abstract class TestSetup
    {
        protected TestSetup()
        {
            FormsPlatform.Init();
            Xamarin.Forms.DependencyService.RegisterSingleton(PrivilegeService.Object);
        }

        protected Mock<INavigationService> NavigationService { get; } = new Mock<INavigationService>();

        protected Mock<IMissionTrackingManager> MissionTracking { get; } = new Mock<IMissionTrackingManager>();

        protected Mock<IPrivilegeService> PrivilegeService { get; } = new Mock<IPrivilegeService>();
    }

    public static class MonitorExtensions
    {
        /// <summary>
        /// Runs the action on the source and tells whether the source raised a property change
        /// meanwhile.
        /// </summary>
        public static bool ShouldMonitor<T>(this T source, Action<T> action) where T : INotifyPropertyChanged
        {
            var raised = false;
            PropertyChangedEventHandler handler = (sender, args) => raised = true;
            source.PropertyChanged += handler;
            try
            {
                action(source);
            }
            finally
            {
                source.PropertyChanged -= handler;
            }
            return raised;
        }
    }
}
