namespace Lantedor.Mobile.Application.Pages.Login
{
    using System;
    using Lantedor.Mobile.Interfaces.Data;

    /// <summary>
    /// Data needed to login.
    /// </summary>
    public class LoginData : ILoginData
    {
        /// <summary>
        /// Gets or sets the directory.
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password { get; set; }

        /// <inheritdoc/>
        public IDisposable CertificateContext { get; set; }
    }
}
