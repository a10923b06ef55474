// A stand-in for Plugin.CurrentActivity: it holds the activity on show, which on this machine
// is whatever object the host puts there.
namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static CurrentActivity Current { get; } = new CurrentActivity();
    }

    public class CurrentActivity
    {
        public object Activity { get; set; }
    }
}
