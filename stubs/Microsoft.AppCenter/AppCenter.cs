// A plain stand-in for Microsoft.AppCenter: starting it starts nothing, and nothing is sent
// anywhere.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
