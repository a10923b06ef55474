/*
 * Runs JavaScript by method name with zero, one or many parameters, or as raw script text. Each
 * call can take a callback that receives a string result and an extra scriptAfter string. The
 * handler also exposes its bridge and converts an image object to base64 text.
 */
using System;
using System.Collections.Generic;

using Lantedor.Mobile.Core.Logging;

using Newtonsoft.Json;

using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{
    public interface IJSHandler
    {
        IJSBridge Bridge { get; }
        string ConvertImageToBase64(object image);
        void ExecuteJavascript(string methodName, IEnumerable<object> parameters, Action<string> callback = null, string scriptAfter = null);
        void ExecuteJavascript(string methodName, Action<string> callback = null, string scriptAfter = null);
        void ExecuteJavascript(string methodName, object parameter = null, Action<string> callback = null, string scriptAfter = null);
        void ExecuteRawJavascript(string content, Action<string> callback = null, string scriptAfter = null);
    }
}
