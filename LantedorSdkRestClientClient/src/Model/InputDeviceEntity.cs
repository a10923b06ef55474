/*
 * Adds a writable InputState field to DeviceEntity. It carries no EntityType attribute, and its
 * empty constructor chains to DeviceEntity(), which supplies "Devices".
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;


namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class InputDeviceEntity : DeviceEntity, IInputDeviceEntity
    {
        [Field("InputState")]
        [FieldValidFlags(0x1 << 10)]
        public string InputState
        {
            get => GetField();
            set => SetField(value);
        }

        public InputDeviceEntity()
        {
        }

        public InputDeviceEntity(IEntity source) : base(source)
        {
        }
    }
}
