// Stand-in for the phone's screen and the user's hands: prints what the app shows (views with their id names and
// texts, list rows, dialogs, toasts) and carries out a user's commands on it. stubs/AndroidHost and the tests use it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public sealed class Runner
    {
        public const string Help = "commands: tap <id or text> [n], type <id or hint> <text>, enter <id or hint>, pull <id or text>, pick <list-id> <row>, button <n>, back, wait, quit";
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(500);
        static readonly TimeSpan Longest = TimeSpan.FromSeconds(20);
        int toastsSeen, errorsSeen;

        Runner() { }

        /// <summary>Starts the app as the user does from the home screen, afresh (nothing left from an earlier
        /// launch). Its files and preferences go to <paramref name="dataDirectory"/>, or stay in memory when null.</summary>
        public static Runner Launch(Assembly app, string dataDirectory = null)
        {
            AndroidPlatform.Reset();
            if (dataDirectory != null) Directory.CreateDirectory(dataDirectory);
            AndroidPlatform.DataDirectory = dataDirectory;
            var runner = new Runner { toastsSeen = AndroidPlatform.Toasts.Count, errorsSeen = AndroidPlatform.Errors.Count };
            AndroidPlatform.Launch(app);
            runner.Settle();
            return runner;
        }

        /// <summary>Prints the screen, then carries out each command read until quit or the end of the input.</summary>
        public void Run(TextReader input, TextWriter output)
        {
            output.Write(Screen());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                output.WriteLine("> " + line);
                if (line == "quit") break;
                output.Write(Execute(line));
                output.Flush();
            }
        }

        /// <summary>Carries out one command as the user would, waits until the app has settled, and returns the
        /// screen then (or why the command could not be done).</summary>
        public string Execute(string command)
        {
            var (verb, rest) = Split(command.Trim());
            try
            {
                switch (verb)
                {
                    case "tap":
                        AndroidPlatform.Tap(Find(rest));
                        break;
                    case "type":
                        var (field, text) = Target(rest);
                        AndroidPlatform.Type(field as TextView ?? throw new CommandException("that view takes no text"), text);
                        break;
                    case "enter":
                        var typed = Find(rest) as TextView ?? throw new CommandException("that view takes no text");
                        AndroidPlatform.RunOnUiThread(() => typed.OnEditorAction(typed.ImeOptions));
                        break;
                    case "pull":
                        AndroidPlatform.PullDown(Find(rest));
                        break;
                    case "pick":
                        int last = rest.LastIndexOf(' ');
                        Pick(last < 0 ? rest : rest.Substring(0, last), last > 0 && int.TryParse(rest.Substring(last + 1), out var n) ? n : throw new CommandException("pick <list-id> <row number>"));
                        break;
                    case "button":
                        var buttons = AndroidPlatform.RunOnUiThread(() => DialogButtons(AndroidPlatform.Dialogs.LastOrDefault()));
                        if (!int.TryParse(rest, out var b) || b < 1 || b > buttons.Count)
                            throw new CommandException(buttons.Count == 0 ? "no dialog with buttons is open" : "button 1 to " + buttons.Count);
                        AndroidPlatform.Tap(buttons[b - 1]);
                        break;
                    case "back":
                        AndroidPlatform.PressBack();
                        break;
                    case "wait":
                        var before = Snapshot();
                        var end = DateTime.UtcNow + Longest;
                        while (DateTime.UtcNow < end && Snapshot() == before) Thread.Sleep(100);
                        break;
                    default:
                        return "? " + Help + "\n";
                }
            }
            catch (CommandException e)
            {
                return "? " + e.Message + "\n";
            }
            catch (Exception e)
            {
                // thrown by the app while it handled the touch: on a phone the app would end here
                Settle();
                return "! " + e.GetType().Name + ": " + e.Message + "\n" + Screen();
            }
            Settle();
            return Screen();
        }

        /// <summary>What the user sees now: the activity in front, each open dialog, the toasts and errors that
        /// came since the last time.</summary>
        public string Screen()
        {
            var text = Snapshot();
            var toasts = AndroidPlatform.Toasts;
            var errors = AndroidPlatform.Errors;
            var sb = new StringBuilder(text);
            foreach (var toast in toasts.Skip(toastsSeen)) sb.AppendLine("toast: " + toast);
            foreach (var error in errors.Skip(errorsSeen)) sb.AppendLine("! " + error.GetType().Name + ": " + error.Message);
            toastsSeen = toasts.Count;
            errorsSeen = errors.Count;
            return sb.ToString();
        }

        /// <summary>The view the user means by an id name, else by the text, hint or description it shows, else by
        /// its kind: in the top dialog when one is open, else in the activity in front. "name n" is the n-th view of
        /// that name (as the button of each row in a list).</summary>
        public View Find(string name)
        {
            int space = name.LastIndexOf(' ');
            return TryFind(name) ?? (space > 0 && int.TryParse(name.Substring(space + 1), out var n) ? TryFind(name.Substring(0, space), n) : null)
                ?? throw new CommandException("no " + name + " on the screen");
        }

        static View TryFind(string name, int nth = 1) => AndroidPlatform.RunOnUiThread(() =>
        {
            var root = Root() ?? throw new CommandException("nothing is on the screen");
            var shown = Shown(root).ToList();
            bool Is(string s) => string.Equals(s?.Trim(), name, StringComparison.OrdinalIgnoreCase);
            View Nth(Func<View, bool> match) => shown.Where(match).Skip(nth - 1).FirstOrDefault();
            return Nth(v => Name(v) == name)
                ?? Nth(v => Is(Name(v)))
                ?? Nth(v => Is((v as TextView)?.Text))
                ?? Nth(v => Is((v as TextView)?.Hint))
                ?? Nth(v => Is(v.ContentDescription))
                ?? Nth(v => Is(v.GetType().Name));
        });

        /// <summary>Splits "target words text": the target is the fewest leading words that name a view.</summary>
        static (View, string) Target(string s)
        {
            var words = s.Split(' ');
            for (int i = 1; i <= words.Length; i++)
                if (TryFind(string.Join(" ", words.Take(i))) is View v)
                    return (v, string.Join(" ", words.Skip(i)));
            throw new CommandException("no " + words[0] + " on the screen");
        }

        void Pick(string name, int row)
        {
            var list = Find(name);
            if (list is Spinner)
            {
                // a spinner opens its items in a dialog first
                AndroidPlatform.Tap(list);
                AndroidPlatform.WaitForIdle(Longest);
                list = Find("ListView");
            }
            var rows = AndroidPlatform.RunOnUiThread(() => IsList(list) ? Rows(list) : null) ?? throw new CommandException(name + " is no list");
            if (row < 1 || row > rows.Count) throw new CommandException(name + " has rows 1 to " + rows.Count);
            AndroidPlatform.Tap(rows[row - 1]);
        }

        /// <summary>Waits until the app is idle and the screen has not changed for a moment, nor shows a busy
        /// indicator (longest 20 s).</summary>
        void Settle()
        {
            var clock = Stopwatch.StartNew();
            string last = null;
            var since = TimeSpan.Zero;
            while (clock.Elapsed < Longest)
            {
                AndroidPlatform.WaitForIdle(Longest - clock.Elapsed);
                var now = Snapshot();
                bool busy = AndroidPlatform.RunOnUiThread(() => Root() is View r && Shown(r).Any(v => v is ProgressBar p && p.Indeterminate || v is SwipeRefreshLayout s && s.Refreshing));
                if (now != last || busy) { last = now; since = clock.Elapsed; }
                else if (clock.Elapsed - since >= Quiet) return;
                Thread.Sleep(50);
            }
        }

        string Snapshot() => AndroidPlatform.RunOnUiThread(() =>
        {
            var sb = new StringBuilder();
            var activity = AndroidPlatform.CurrentActivity;
            sb.AppendLine("== " + (activity?.GetType().Name ?? (AndroidPlatform.HasExited ? "(the app has ended)" : AndroidPlatform.Activities.Count == 0 ? "(the app is closed)" : "(nothing shown)")) + " ==");
            if (activity != null) Describe(activity.Window.DecorView, sb, "  ", null);
            var dialogs = AndroidPlatform.Dialogs;
            foreach (var dialog in dialogs)
            {
                sb.AppendLine("-- dialog --");
                Describe(dialog.Window.DecorView, sb, "  ", dialog == dialogs.Last() ? DialogButtons(dialog) : null);
            }
            return sb.ToString();
        });

        static View Root()
        {
            var dialog = AndroidPlatform.Dialogs.LastOrDefault();
            return dialog != null ? dialog.Window.DecorView : AndroidPlatform.CurrentActivity?.Window.DecorView;
        }

        static List<View> DialogButtons(Dialog dialog) =>
            dialog == null ? new List<View>() : Shown(dialog.Window.DecorView).Where(v => v is Button && !(v is CompoundButton)).ToList();

        /// <summary>The views the user can see under the root, in screen order.</summary>
        static IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            foreach (var child in Children(view))
                foreach (var v in Shown(child)) yield return v;
        }

        /// <summary>A view's children but for the drawers that are closed.</summary>
        static IEnumerable<View> Children(View view)
        {
            var group = view as ViewGroup;
            for (int i = 0; i < (group?.ChildCount ?? 0); i++)
            {
                var child = group.GetChildAt(i);
                if (!(group is DrawerLayout drawers && child.LayoutParameters is DrawerLayout.LayoutParams lp && (lp.Gravity & 7) != 0 && !drawers.IsDrawerOpen(child)))
                    yield return child;
            }
        }

        static bool IsList(View v) => v is AdapterView && !(v is Spinner) || v.GetType().Name.EndsWith("RecyclerView");

        static List<View> Rows(View list) => Children(list).Where(r => r.Visibility == ViewStates.Visible).ToList();

        static void Describe(View v, StringBuilder sb, string indent, List<View> buttons)
        {
            if (v.Visibility != ViewStates.Visible) return;
            if (IsList(v))
            {
                var rows = Rows(v);
                sb.AppendLine(indent + (Name(v) is string name ? name + " " : string.Empty) + v.GetType().Name + ", " + rows.Count + " rows");
                for (int i = 0; i < rows.Count; i++)
                    sb.AppendLine(indent + "  " + (i + 1) + ". " + OneLine(rows[i]));
                return;
            }
            var line = Line(v);
            int n = buttons?.IndexOf(v) ?? -1;
            if (line != null) sb.AppendLine(indent + (n >= 0 ? "[" + (n + 1) + "] " : string.Empty) + line);
            if (!(v is Spinner))
                foreach (var child in Children(v)) Describe(child, sb, indent, buttons);
        }

        static string OneLine(View v)
        {
            var sb = new StringBuilder();
            Describe(v, sb, string.Empty, null);
            return string.Join(" | ", sb.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>One view as the user sees it: id name (or -), kind, text, hint, picture shown, state; null for plain layouts.</summary>
        static string Line(View v)
        {
            var name = Name(v);
            var kind = v.GetType().Name;
            string shows = null;
            if (v is TextView t)
            {
                var text = t.Text ?? string.Empty;
                if ((t.InputType & InputTypes.TextVariationPassword) != 0) text = new string('*', text.Length);
                var flat = text.Replace("\r", string.Empty).Replace('\n', ' ');
                shows = "\"" + (flat.Length > 200 ? flat.Substring(0, 200) + "..." : flat) + "\"";
                if (!string.IsNullOrEmpty(t.Hint)) shows += " (hint: " + t.Hint.Trim() + ")";
                if (name == null && text.Length == 0 && string.IsNullOrEmpty(t.Hint)) return null;
            }
            else if (v is Spinner spinner)
            {
                shows = spinner.ChildCount > 0 ? OneLine(spinner.GetChildAt(0)) : "(empty)";
            }
            else if (v is SwipeRefreshLayout refresh && refresh.Refreshing)
            {
                shows = "(refreshing)";
            }
            else if (v is ViewGroup && !(name != null && v.Clickable))
                return null;
            else if (name == null && !(v.Clickable && v.ContentDescription != null))
                return null;
            if (v is ImageView image && image.Drawable is Android.Graphics.Drawables.BitmapDrawable) shows = "(" + image.Drawable + ")";
            if (v.ContentDescription != null && !(v is TextView)) shows = "\"" + v.ContentDescription + "\"";
            var state = v is CompoundButton c ? (c.Checked ? " [x]" : " [ ]") : string.Empty;
            if (!v.Enabled) state += " (disabled)";
            var who = name == null && v is TextView && !(v is EditText) && !v.Clickable ? null : (name != null ? name + " " : string.Empty) + kind;
            return string.Join(" ", new[] { who, shows }.Where(x => x != null)) + state;
        }

        static string Name(View v)
        {
            if (v.Id <= 0 || v.Id >> 24 == 0x01) return null; // no id, or one of Android's own
            try { return Application.Context.Resources.GetResourceEntryName(v.Id); }
            catch (Android.Content.Res.Resources.NotFoundException) { return null; }
        }

        sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }

        static (string, string) Split(string s)
        {
            int space = s.IndexOf(' ');
            return space < 0 ? (s, string.Empty) : (s.Substring(0, space), s.Substring(space + 1));
        }
    }
}
