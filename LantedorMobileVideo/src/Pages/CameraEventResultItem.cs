using System;
using System.Diagnostics;
using System.Windows.Input;

using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Windows.Controls.Services;

using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Pages
{
    /// <summary>
    /// Represents a single item displayed in view all camera and audio events.
    /// </summary>
    [DebuggerDisplay("{Timestamp.ToString} - {CameraName}")]
    public sealed class CameraEventResultItem : BindableObject
    {
        #region Fields

        private readonly ICommand _infoCommand;

        #endregion Fields

        #region Properties

        /// <summary>
        ///     Gets the identifier that represents the camera.
        /// </summary>
        /// <value>
        ///     A <see cref="Guid" /> that represents the camera which triggered the events.
        /// </value>
        public Guid CameraId { get; }

        /// <summary>
        ///     Gets the name of the camera.
        /// </summary>
        /// <value>
        ///     A <see cref="string" /> that represents the name of the camera.
        /// </value>
        public string CameraName { get; }

        /// <summary>
        ///     Gets or sets the width of the item.
        /// </summary>
        /// <value>
        ///     The width of the item.
        /// </value>
        public double ItemWidth { get; internal set; }

        /// <summary>
        ///     Gets the event message.
        /// </summary>
        /// <value>
        ///     A <see cref="string" /> that represents the message associated to the event.
        /// </value>
        public string Message { get; }

        /// <summary>
        ///     Gets or sets the thumbnail.
        /// </summary>
        /// <value>
        ///     The thumbnail.
        /// </value>
        public ImageSource Thumbnail
        {
            get { return (ImageSource)GetValue(ThumbnailProperty); }
            internal set { SetValue(ThumbnailProperty, value); }
        }

        /// <summary>
        ///     Gets the timestamp.
        /// </summary>
        /// <value>
        ///     A <see cref="DateTime" /> that represents the time when the event was triggered.
        /// </value>
        public DateTime Timestamp { get; }
        /// <summary>
        /// Stored as given and never applied to Timestamp. TimestampString formats the raw
        /// timestamp.
        /// </summary>
        public string Timezone { get; }

        /// <summary>
        ///     Gets a string that represents the <see cref="Timestamp" />.
        /// </summary>
        /// <value>
        ///     A <see cref="string" /> that represents the timestamp in a human readable format.
        /// </value>
        public string TimestampString { get; }

        /// <summary>
        ///     Gets a string that represents the type of the event.
        /// </summary>
        /// <value>
        ///     A <see cref="string" /> that represents the event type.
        /// </value>
        public string EventType { get; }

        /// <summary>
        ///     Gets the origin.
        /// </summary>
        /// <value>
        ///     A <see cref="string" /> that represents the origin of the event.
        /// </value>
        public string Origin { get; }

        /// <summary>
        /// Gets the command associated to the information button
        /// </summary>
        public ActionCommand InfoCommand { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="CameraEventResultItem" /> class.
        /// </summary>
        /// <param name="cameraId">The camera identifier.</param>
        /// <param name="cameraName">Name of the camera.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="timezone">The time zone of the timestamp.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="origin">Origin of the event.</param>
        /// <param name="infoCommand">Command triggered when the information button is pressed.</param>
        /// <param name="timeFormatService">Service used to format the timestamp.</param>
        public CameraEventResultItem(Guid cameraId, string cameraName, DateTime timestamp, string timezone, string message, string eventType, string origin, ICommand infoCommand, ITimeFormatService timeFormatService)
        {
            _infoCommand = infoCommand;
            CameraId = cameraId;
            CameraName = cameraName;
            Timestamp = timestamp;
            Timezone = timezone;
            Message = message;
            EventType = eventType;
            // The string is computed once here. A later change to the time format is not
            // reflected, and timeFormatService must not be null.
            TimestampString = timeFormatService.ToTimeString(timestamp);
            Origin = origin;
            // Wraps the caller's command so it always receives this item as its parameter,
            // whatever the view binds.
            InfoCommand = new ActionCommand(ExecuteInfoCommand);
        }

        #endregion Constructors

        #region Bindable Properties

        public static readonly BindableProperty ThumbnailProperty =
            BindableProperty.Create("Thumbnail", typeof(ImageSource), typeof(CameraEventResultItem));
        #endregion Bindable Properties

        #region Methods

        /// <summary>
        /// Executes the information command.
        /// </summary>
        private void ExecuteInfoCommand()
        {
            // This throws if no infoCommand was supplied to the constructor.
            _infoCommand.Execute(this);
        }

        #endregion Methods
    }
}
