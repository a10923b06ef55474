// A stand-in for the Android activity and the Forms renderer on this machine: a console program
// that starts the app as 021's MainActivity does, prints the page on show as text and reads
// commands from standard input: show, tap TEXT, type FIELD TEXT, hold TEXT, swipe up|down|left|right,
// doubletap, pinch, back, click (the last notification), quit.
using System;
using System.IO;
using System.Threading;

namespace AndroidHost
{
    public static class Program
    {
        private static readonly TimeSpan s_settle = TimeSpan.FromMilliseconds(300);

        public static int Main()
        {
            Run(Console.In, Console.Out);
            return 0;
        }

        /// <summary>
        /// Starts the app on a new main loop and runs until quit, the app closing or the end of
        /// the input. Each command waits for the work of the one before to be done.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            var loop = new MainLoop();
            var screen = new TextScreen(output);
            loop.Idle += screen.Refresh;
            loop.Error += e => screen.WriteLine($"(error: {e})");
            loop.Post(() => MainActivity.OnCreate(loop, screen));

            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null && Execute(loop, screen, line.Trim()))
                {
                }

                loop.WaitIdle(s_settle);
                loop.Stop();
            }) { IsBackground = true };
            reader.Start();
            loop.Run();
        }

        private static bool Execute(MainLoop loop, TextScreen screen, string line)
        {
            loop.WaitIdle(s_settle);
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var arguments = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            Action action;
            switch (command)
            {
                case "":
                    return true;
                case "quit":
                    return false;
                case "show":
                    action = screen.Print;
                    break;
                case "tap":
                    action = () => screen.Tap(arguments);
                    break;
                case "type":
                    action = () => screen.Type(arguments);
                    break;
                case "hold":
                    action = () => screen.Hold(arguments);
                    break;
                case "swipe":
                    action = () => screen.Swipe(arguments);
                    break;
                case "doubletap":
                    action = () => screen.DoubleTap(arguments);
                    break;
                case "pinch":
                    action = () => screen.Pinch(arguments);
                    break;
                case "back":
                    action = screen.Back;
                    break;
                case "click":
                    action = () =>
                    {
                        if (!ToastNotification.ClickLast())
                            screen.WriteLine("(no notification)");
                    };
                    break;
                default:
                    screen.WriteLine("(commands: show, tap TEXT, type FIELD TEXT, hold TEXT|LATITUDE,LONGITUDE, swipe up|down|left|right [TEXT], doubletap [TEXT], pinch [TEXT] [SCALE], back, click, quit)");
                    return true;
            }

            loop.Post(action);
            loop.WaitIdle(s_settle);
            if (command != "show")
                loop.Post(screen.RefreshIfChanged);
            return true;
        }
    }
}
