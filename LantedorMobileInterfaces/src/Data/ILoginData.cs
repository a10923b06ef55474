/*
 * Read-only sign-in values: directory, user credentials, and a disposable certificate context.
 */
using System;

namespace Lantedor.Mobile.Interfaces.Data
{
    public interface ILoginData
    {
        string Directory { get; }
        string Username { get; }
        string Password { get; }
        IDisposable CertificateContext { get; }
    }
}
