/*
 * Holds a username and a password, with an event raised when the username changes.
 */
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Services
{
    public interface IMessageHandlerService
    {
        event EventHandler UsernameChanged;

        string Username { get; set; }
        string Password { get; set; }
    }
}
