/*
 * Client-side model for entities of type "LprUnits". It extends the unit model with two read-only
 * text fields, ExtendedInfo and LprUnitType, both read through the inherited GetField with no
 * setter offered.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("LprUnits", typeof(ILprUnitEntity), typeof(LprUnitEntity))]
    public class LprUnitEntity : UnitEntity, ILprUnitEntity
    {
        public LprUnitEntity() : base("LprUnits") { }
        public LprUnitEntity(IEntity source) : base(source) { }

        [Field("ExtendedInfo")]
        public string ExtendedInfo
        {
            get { return GetField<string>(); }
        }

        [Field("LprUnitType")]
        public string LprUnitType
        {
            get { return GetField<string>(); }
        }
    }
}
