// A stand-in for Xamarin.Essentials' Vibration on this machine: it has nothing to vibrate.
namespace Xamarin.Essentials
{
    public static class Vibration
    {
        public static void Vibrate(double duration)
        {
        }
    }
}
