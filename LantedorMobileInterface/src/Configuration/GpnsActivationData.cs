namespace Lantedor.Mobile.Interface.Configuration
{
    /// <summary>
    /// Container for the activation data we receive from the portal at the end of the activation process
    /// </summary>
    public class GpnsActivationData
    {
        /// <summary>
        /// System id provide by CI.System.Id
        /// </summary>
        public string SystemId { get; set; }

        /// <summary>
        /// Activation code
        /// </summary>
        public string ActivationCode { get; set; }

        /// <summary>
        /// Public/Private key
        /// </summary>
        public string PublicPrivateKeys { get; set; }

        /// <summary>
        /// Gpns server used to generate those data.
        /// </summary>
        public string GpnsServerUsed { get; set; }

        /// <summary>Returns true if equals to other</summary>
        /// <param name="other"></param>
        /// <returns>boolean</returns>
        public bool Equals(GpnsActivationData other)
        {
            // A null argument is never equal; the check also prevents a NullReferenceException on
            // the field reads below.
            if (other == null) return false;
            // All four fields must match, using ordinal string equality. This overload does not
            // override object.Equals or GetHashCode, so collections and dictionaries do not use
            // it.
            return other.ActivationCode == ActivationCode && other.PublicPrivateKeys == PublicPrivateKeys && other.SystemId == SystemId && other.GpnsServerUsed == GpnsServerUsed;
        }
    }
}
