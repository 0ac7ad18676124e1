// The phone stand-in: launches the app as Android's launcher does, runs the one main loop, prints the screen and takes the finger's commands.
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Android.OS;

namespace Priravex.Stubs.AndroidHost
{
    static class Program
    {
        static readonly SemaphoreSlim printed = new SemaphoreSlim(0);
        const long Settle = 500, MaxSettle = 3000;
        static bool printNow, started, shown;
        static long asked;

        static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            Looper.PrepareMainLooper();
            Android.App.Application.Context.StartActivity(typeof(Priravex.Droid.SplashActivity));
            var handler = new Handler();
            new Thread(() => Read(handler)) { IsBackground = true }.Start();
            string last = null;
            long changed = 0;
            while (true)
            {
                if (Looper.MainLooper.RunPending())
                    continue;
                var screen = Screen.Show();
                if (screen != last)
                {
                    Console.Out.Write(last = screen);
                    changed = Environment.TickCount64;
                    shown = true;
                }
                var waiting = printNow || !started && Screen.Pages.Count > 0;
                var now = Environment.TickCount64;
                if (waiting && (now - changed >= Settle || printNow && now - asked >= MaxSettle))
                {
                    if (!shown)
                        Console.Out.Write(screen);
                    printNow = false;
                    started = true;
                    printed.Release();
                }
                Looper.MainLooper.WaitForWork(TimeSpan.FromMilliseconds(waiting ? 50 : 500));
            }
        }

        static void Ask()
        {
            shown = false;
            printNow = true;
            asked = Environment.TickCount64;
        }

        // The screen is printed whenever it changes. Commands are read once the first page has shown and the screen has kept still
        // for Settle ms; each runs on the main loop, and the next is read once the screen has kept still after it (printed again if unchanged),
        // or after MaxSettle ms.
        static void Read(Handler handler)
        {
            printed.Wait();
            for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
            {
                if (line.Length == 0)
                    continue;
                var space = line.IndexOf(' ');
                var verb = space < 0 ? line : line.Substring(0, space);
                var args = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (verb == "wait")
                {
                    if (double.TryParse(args, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    else
                        Console.WriteLine("! wait takes seconds: " + args);
                    handler.Post(() => Ask());
                }
                else
                    handler.Post(() =>
                    {
                        Finger.Do(verb, args);
                        Ask();
                    });
                printed.Wait();
            }
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }
}
