/*
 * Models a "Files" entity whose three properties read and write their values through the inherited
 * Entity field accessors rather than backing fields, so the state lives in the base class.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("Files", typeof(IFileEntity), typeof(FileEntity))]
    public class FileEntity : Entity, IFileEntity
    {
        #region Properties
        [Field("CacheGuid")]
        public Guid CacheGuid
        {
            // The generic overload returns the field as a Guid, whereas the string properties use
            // the untyped GetField.
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        [Field("FileCategory")]
        public String FileCategory
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field("XmlInfo")]
        public String XmlInfo
        {
            get { return GetField(); }
            set { SetField(value); }
        }
        #endregion
        #region Constructor & Destructor
        /// <summary>
        /// The "Files" name passed here matches the EntityType attribute.
        /// </summary>
        public FileEntity()
            : base("Files")
        {
        }

        /// <summary>
        /// Builds the entity from an existing IEntity through the base constructor.
        /// </summary>
        public FileEntity(IEntity source)
            : base(source)
        {
        }
        #endregion
    }
}
