using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Modules;
using Lantedor.Mobile.Core.Services;
using Prism.Common;
using Prism.Mvvm;
using System;
using Xamarin.Forms;

namespace Plugin.Toasts
{
    /// <summary>
    /// Options for Windows UWP
    /// </summary>
    public class WindowsOptions : IWindowsOptions
    {
        /// <summary>
        /// Deprecated as of 3.0. The Uri as string. This may be an absolute uri (RFC 3986) or a package uri (ms-appx:/// or ms-resource:///) 
        /// E.g. app logo uri (48x48)
        /// </summary>
        public string LogoUri { get; set; }
    }
}
