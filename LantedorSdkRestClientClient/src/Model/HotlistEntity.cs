/*
 * Models a hotlist as a content-file entity registered under the type name Hotlists. It adds
 * display, notification, transfer, priority and matching settings that are stored as named fields,
 * the same way ContentFileEntity stores its own. It inherits the Path, credential, attribute,
 * plate and role operations from ContentFileEntity.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;


namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Registers the Hotlists type name with the interface and the concrete class, so that entities
    /// of this type can be matched to HotlistEntity.
    /// </summary>
    [EntityType("Hotlists", typeof(IHotlistEntity), typeof(HotlistEntity))]
    public class HotlistEntity : ContentFileEntity, IHotlistEntity
    {
        [Field("Color")]
        public string Color
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("DownloadOnlyAtLogon")]
        public bool DownloadOnlyAtLogon
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("EmailNotificationAddress")]
        public string EmailNotificationAddress
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("ExpeditiveTransfer")]
        public bool ExpeditiveTransfer
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        /// HitPriority is unsigned, so negative priorities cannot be stored.
        /// </summary>
        [Field("HitPriority")]
        public uint HitPriority
        {
            get
            {
                return GetField<uint>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("IsCovert")]
        public bool IsCovert
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("OverridePrivacy")]
        public bool OverridePrivacy
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("SoundFile")]
        public string SoundFile
        {
            get
            {
                return GetField();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("UseWildcards")]
        public bool UseWildcards
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        /// The name passed to the base must match the Hotlists name in EntityType, or a new hotlist
        /// would be created under a different type.
        /// </summary>
        public HotlistEntity() : base("Hotlists")
        {

        }

        /// <summary>
        /// Wraps an existing entity as a hotlist without creating a new one.
        /// </summary>
        public HotlistEntity(IEntity source) : base(source)
        {

        }
    }
}
