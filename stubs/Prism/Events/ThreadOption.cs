// A stand-in for Prism.Core on this machine: the thread a subscriber is called on.
namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }
}
