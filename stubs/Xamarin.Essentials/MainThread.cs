// A stand-in for Xamarin.Essentials' MainThread on this machine: work goes to the main thread
// through Xamarin.Forms' Device.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }
}
