// A stand-in for Plugin.Clipboard on this machine: the clipboard is kept in the process.
namespace Plugin.Clipboard
{
    public static class CrossClipboard
    {
        public static Clipboard Current { get; } = new Clipboard();
    }

    public class Clipboard
    {
        string _text;

        public void SetText(string text) => _text = text;

        public string GetText() => _text;
    }
}
