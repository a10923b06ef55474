using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Represents information about a threat level modifier.
    /// </summary>
    public sealed class ThreatLevelModel : BindableObject
    {
        /// <summary>
        /// Shared sentinel using the defaults: name "None", black color, empty Id.
        /// </summary>
        public static readonly ThreatLevelModel None = new ThreatLevelModel();

        /// <summary>
        /// Shared across instances to parse server color strings.
        /// </summary>
        private static readonly ColorTypeConverter s_converter = new ColorTypeConverter();

        #region Bindable Property

        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
            nameof(Color),
            typeof(Color),
            typeof(ThreatLevelModel),
            Color.Black );

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
            nameof(IsSelected),
            typeof(bool),
            typeof(ThreatLevelModel),
            false );

        public static readonly BindableProperty NameProperty = BindableProperty.Create(
            nameof(Name),
            typeof(string),
            typeof(ThreatLevelModel),
            "None" );

        #endregion

        /// <summary>
        /// Display color.
        /// </summary>
        public Color Color
        {
            get { return (Color)GetValue( ColorProperty ); }
            private set { SetValue( ColorProperty, value ); }
        }

        /// <summary>
        /// Entity id.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// True if this is the actual selected threat level, false otherwise.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue( IsSelectedProperty ); }
            set { SetValue( IsSelectedProperty, value ); }
        }

        /// <summary>
        /// Display name.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue( NameProperty ); }
            private set { SetValue( NameProperty, value ); }
        }

        private ThreatLevelModel()
        {
        }

        /// <summary>
        /// Creates a modifier model object from a THreatLevelEntity object.
        /// </summary>
        /// <param name="threatLevel">The entity to use.</param>
        /// <return>The new modifier model object.</return>
        public static ThreatLevelModel Create( ThreatLevelEntity threatLevel )
        {
            // A null entity yields null, not None, so callers must check for null.
            if ( threatLevel == null )
                return null;

            var item = new ThreatLevelModel
            {
                Id = threatLevel.Id,
                Name = threatLevel.Name,
                Color = ConvertColor( threatLevel.Color )
            };

            return item;
        }

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        /// <return>The string representation.</return>
        public override string ToString()
        {
            return $"ThreatLevel: {Name} ({Id})";
        }

        /// <summary>
        /// Empty or unparsable strings fall back to defaultColor, or Color.Default, and never
        /// throw.
        /// </summary>
        private static Color ConvertColor( string value, Color? defaultColor = null )
        {
            Color colorFromServer = defaultColor ?? Color.Default;

            if ( !string.IsNullOrEmpty( value ) )
            {
                try
                {
                    // Parse errors are swallowed so that one bad color cannot stop model creation.
                    colorFromServer = (Color)s_converter.ConvertFromInvariantString( value );
                }
                catch
                {
                }
            }

            return colorFromServer;
        }
    }
}
