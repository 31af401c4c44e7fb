// The phone's stand-in: the console that starts the app and is its screen and finger. Usage:
//   Host <dataFolder>   then lines on stdin: tap TEXT | swipe TEXT | enter NAME TEXT | scan CODE | link URI | back | show | quit
// (NAME may be quoted: enter "Search customers" abc; while a prompt is open, enter answer TEXT
// types the answer). The page is printed whenever it changes.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Host <dataFolder>");
                return 2;
            }
            HostPlatform.Init(args[0]);
            Screen screen;
            try
            {
                screen = HostPlatform.Start(Print);
            }
            catch (Exception e)
            {
                HostPlatform.Log("!! " + (e.InnerException ?? e).Message);
                return 1;
            }

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (true)
            {
                if (lines.TryTake(out var line, 100))
                {
                    line = line.Trim();
                    if (line.Length == 0)
                        continue;
                    screen.WaitIdle();
                    HostPlatform.Log("> " + line);
                    if (line == "quit")
                        return 0;
                    Run(screen, line);
                }
                else if (lines.IsCompleted)
                {
                    screen.WaitIdle();
                    return 0;
                }
                else if (screen.IsQuiet)
                    Print(screen.Changed());
            }
        }

        static void Run(Screen screen, string line)
        {
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "tap":
                    if (!screen.Tap(rest))
                        HostPlatform.Log("no match: " + rest);
                    break;
                case "swipe":
                    if (!screen.Swipe(rest))
                        HostPlatform.Log("no match: " + rest);
                    break;
                case "enter":
                    string name, text;
                    if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
                    {
                        name = rest.Substring(1, rest.IndexOf('"', 1) - 1);
                        text = rest.Substring(rest.IndexOf('"', 1) + 1).TrimStart();
                    }
                    else
                    {
                        var split = rest.IndexOf(' ');
                        name = split < 0 ? rest : rest.Substring(0, split);
                        text = split < 0 ? "" : rest.Substring(split + 1);
                    }
                    if (!screen.Enter(name, text))
                        HostPlatform.Log("no match: " + name);
                    break;
                case "scan":
                    if (!screen.Scan(rest))
                        HostPlatform.Log("no camera shown");
                    break;
                case "link":
                    screen.Link(rest);
                    break;
                case "back":
                    screen.Back();
                    break;
                case "show":
                    screen.WaitIdle();
                    Print(screen.Show());
                    break;
                default:
                    HostPlatform.Log("unknown command: " + line);
                    break;
            }
        }

        static void Print(string page)
        {
            if (page != null)
                HostPlatform.Log(page.TrimEnd('\n'));
        }
    }
}
