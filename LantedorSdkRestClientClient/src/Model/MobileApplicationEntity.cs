using System;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
/// <summary>
/// Represents a Mobile Application Entity
/// </summary>
public class MobileApplicationEntity : ApplicationEntity, IMobileApplicationEntity
{
        
        /// <summary>
        /// Gets or sets the Altitude.
        /// </summary>
        /// <value>The Altitude.</value>
        [Field("Altitude"), FieldValidFlags((uint) (FieldValidFlags.IsRunning))]
        public double Altitude
        {
            // The string key must match the name given in the Field attribute above; renaming the
            // property must leave both strings unchanged, since the value is stored under that key
            // and not under the property name.
            get => GetField<double>("Altitude");
            set => SetField(value, "Altitude");
        }
        
        /// <summary>
        /// Gets or sets the Heading.
        /// </summary>
        /// <value>The Heading.</value>
        [Field("Heading"), FieldValidFlags((uint) (FieldValidFlags.IsRunning))]
        public double Heading
        {
            // Heading, like Altitude, Latitude, Longitude and Speed, is marked with the IsRunning
            // valid flag, while the remaining fields use IsValid; keep that split when adding
            // another position value.
            get => GetField<double>("Heading");
            set => SetField(value, "Heading");
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the IsBlackListed.
        /// </summary>
        /// <value>Flag indicating whether the IsBlackListed.</value>
        [Field("IsBlackListed"), FieldValidFlags((uint) (FieldValidFlags.IsValid))]
        public bool IsBlackListed
        {
            // The block-list flag is read through the typed getter as bool, so the stored value
            // must convert to bool.
            get => GetField<bool>("IsBlackListed");
            set => SetField(value, "IsBlackListed");
        }
        
        /// <summary>
        /// Gets or sets the Latitude.
        /// </summary>
        /// <value>The Latitude.</value>
        [Field("Latitude"), FieldValidFlags((uint) (FieldValidFlags.IsRunning))]
        public double Latitude
        {
            // Latitude and Longitude are separate fields; writing one does not touch the other.
            get => GetField<double>("Latitude");
            set => SetField(value, "Latitude");
        }
        
        /// <summary>
        /// Gets or sets the Longitude.
        /// </summary>
        /// <value>The Longitude.</value>
        [Field("Longitude"), FieldValidFlags((uint) (FieldValidFlags.IsRunning))]
        public double Longitude
        {
            get => GetField<double>("Longitude");
            set => SetField(value, "Longitude");
        }
        
        /// <summary>
        /// Gets or sets the MobileVideoUnitId.
        /// </summary>
        /// <value>The MobileVideoUnitId.</value>
        [Field("MobileVideoUnitId"), FieldValidFlags((uint) (FieldValidFlags.IsValid))]
        public Guid MobileVideoUnitId
        {
            // The linked video unit is kept as a Guid in the field store, not as a reference to
            // another entity object.
            get => GetField<Guid>("MobileVideoUnitId");
            set => SetField(value, "MobileVideoUnitId");
        }
        
        /// <summary>
        /// Gets or sets the OS.
        /// </summary>
        /// <value>The OS.</value>
        [Field("OS"), FieldValidFlags((uint) (FieldValidFlags.IsValid))]
        public String OS
        {
            // OS and TimeZoneId use the untyped getter, which here yields a String, unlike the
            // typed getters for the numeric, flag and Guid fields.
            get => GetField("OS");
            set => SetField(value, "OS");
        }
        
        /// <summary>
        /// Gets or sets the Speed.
        /// </summary>
        /// <value>The Speed.</value>
        [Field("Speed"), FieldValidFlags((uint) (FieldValidFlags.IsRunning))]
        public double Speed
        {
            // Speed carries no unit in this class; the unit is whatever the field store holds.
            get => GetField<double>("Speed");
            set => SetField(value, "Speed");
        }
        
        /// <summary>
        /// Gets or sets the TimeZoneId.
        /// </summary>
        /// <value>The TimeZoneId.</value>
        [Field("TimeZoneId"), FieldValidFlags((uint) (FieldValidFlags.IsValid))]
        public String TimeZoneId
        {
            get => GetField("TimeZoneId");
            set => SetField(value, "TimeZoneId");
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Lantedor.Sdk.Rest.Client.Client.Model.MobileApplicationEntity" /> class.
        /// </summary>
        public MobileApplicationEntity() : base()
        {
            
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Lantedor.Sdk.Rest.Client.Client.Model.MobileApplicationEntity" /> class.
        /// </summary>
        /// <param name="source">The source object from which to copy common properties.</param>
        public MobileApplicationEntity(IEntity source) : base(source)
        {
            
        }
    }
}
