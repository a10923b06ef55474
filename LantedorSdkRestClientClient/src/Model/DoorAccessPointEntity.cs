/*
 * Adds Device and Door Guid fields to the access point entity through the inherited GetField and
 * SetField; Door has no setter, and this class declares no EntityType attribute.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class DoorAccessPointEntity : AccessPointEntity, IDoorAccessPointEntity
    {
        #region Public properties

        [Field("Device")]
        public Guid Device
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("Door")]
        public Guid Door
        {
            get => GetField<Guid>();
        }

        #endregion

        public DoorAccessPointEntity() { }

        public DoorAccessPointEntity(IEntity source) : base(source) { }
    }
}
