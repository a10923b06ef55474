namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// Represents the outcome of a certificate validation check.
    /// </summary>
    public enum ValidationOutcome
    {
        /// <summary>
        /// Validation check is positive.
        /// </summary>
        Ok,
        /// <summary>
        /// No permission to inspect the certificate.
        /// </summary>
        CertificateNeedsPermission,
        /// <summary>
        /// Device is not rooted.
        /// </summary>
        NotRooted,
       /// <summary>
       /// If time from device is not valid throw an exception it should be check
       /// </summary>
        TimeNotValid
    }
}
