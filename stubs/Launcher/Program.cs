// The Android host's part of starting the app: finds the MainLauncher activity, starts it as Android does, prints what
// the app sends out, and feeds it host events from standard input, one a line (its arguments are the actions that other
// apps on the device answer):
//   key KEYCODE | broadcast ACTION [name=value ...] | result REQUEST RESULT [name=value ...] (uri=... sets the data URI)
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidHost;

namespace Launcher
{
    public static class Program
    {
        public static void Main(string[] answeredActions)
        {
            Host.AnsweredActions.UnionWith(answeredActions);
            foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                Assembly.LoadFrom(dll);
            Host.ProcessKilled += () => Environment.Exit(0);
            Host.Launch(Host.FindMainLauncher());
            Host.Record($"ready: type key, broadcast or result lines");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0])
                    {
                        case "key":
                            Host.Key(Enum.Parse<Keycode>(words[1], true));
                            break;
                        case "broadcast":
                            Host.Record($"delivered to {Host.Broadcast(WithExtras(new Intent(words[1]), line))} receivers");
                            break;
                        case "result":
                            Host.Result(int.Parse(words[1]), Enum.Parse<Result>(words[2], true), WithExtras(new Intent(), line));
                            break;
                        default:
                            Host.Record($"unknown host event: {line}");
                            break;
                    }
                }
                catch (Exception e)
                {
                    Host.Record($"error: {e.Message}");
                }
            }
            Host.Stop();
        }

        /// <summary>
        /// The line's name=value pairs; a value runs up to the next name=.
        /// </summary>
        static Intent WithExtras(Intent intent, string line)
        {
            foreach (Match m in Regex.Matches(line, @"(\w+)=(.*?)(?=\s+\w+=|$)"))
                if (m.Groups[1].Value == "uri")
                    intent.SetData(Android.Net.Uri.Parse(m.Groups[2].Value));
                else
                    intent.PutExtra(m.Groups[1].Value, m.Groups[2].Value);
            return intent;
        }
    }
}
