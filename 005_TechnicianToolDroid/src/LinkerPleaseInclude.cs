/*
 * Holds methods whose bodies touch events, properties, constructors and static members of Android
 * widgets, MvvmCross types, Serilog and Console. When the linker trims the app, these references
 * make it keep members that bindings and the framework reach only through reflection. Each body
 * does just enough to count as a use: it subscribes to an event, reads and writes a property, or
 * calls a constructor. Values written back are the values just read, so the effect of a call is
 * kept as small as possible.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Interop;
using MvvmCross.IoC;
using Serilog;
using Serilog.Context;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Combiners;
using MvvmCross.Commands;

namespace TechnicianTool.Droid
{
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            // Reading Text and writing it back with an empty string appended keeps both accessors
            // and the Click event.
            button.Click += (s, e) => { button.Text = button.Text + ""; };
        }

        public void Include(CheckBox checkBox)
        {
            // Subscribing to CheckedChange and toggling Checked keeps the event and the property
            // getter and setter that two-way checkbox bindings use.
            checkBox.CheckedChange += (sender, args) => { checkBox.Checked = !checkBox.Checked; };
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (sender, args) => { @switch.Checked = !@switch.Checked; };
        }

        public void Include(View view)
        {
            view.Click += (s, e) => { view.ContentDescription = view.ContentDescription + ""; };
        }

        public void Include(TextView text)
        {
            text.AfterTextChanged += (sender, args) => { text.Text = text.Text + ""; };
            // Hint is referenced outside the handler so its accessors are kept even if no text
            // change ever fires.
            text.Hint = text.Hint + "";
        }

        public void Include(CheckedTextView text)
        {
            text.AfterTextChanged += (sender, args) => { text.Text = text.Text + ""; };
            text.Hint = text.Hint + "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => { cb.Checked = !cb.Checked; };
        }

        public void Include(SeekBar sb)
        {
            // Progress is read and written here because bindings on a SeekBar use the property
            // together with ProgressChanged.
            sb.ProgressChanged += (sender, args) => { sb.Progress = sb.Progress + 1; };
        }

        public void Include(RadioGroup radioGroup)
        {
            radioGroup.CheckedChange += (sender, args) => { radioGroup.Check(args.CheckedId); };
        }

        public void Include(RadioButton radioButton)
        {
            radioButton.CheckedChange += (sender, args) => { radioButton.Checked = args.IsChecked; };
        }

        public void Include(RatingBar ratingBar)
        {
            ratingBar.RatingBarChange += (sender, args) => { ratingBar.Rating = 0.0f + ratingBar.Rating; };
        }

        public void Include(Activity act)
        {
            act.Title = act.Title + "";
        }

        public void Include(INotifyCollectionChanged changed)
        {
            // The interpolated string reads each NotifyCollectionChangedEventArgs property that
            // collection-bound views consult; the result is discarded.
            changed.CollectionChanged += (s, e) => { var res = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}"; };
        }

        public void Include(ICommand command)
        {
            command.CanExecuteChanged += (s, e) =>
            {
                // Passing null to both CanExecute and Execute keeps the ICommand members that
                // command bindings call.
                if (command.CanExecute(null)) command.Execute(null);
            };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Only the parameterless constructor matters here; the assigned instance goes nowhere.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) => { var name = e.PropertyName; };
        }

        public void Include(MvxTaskBasedBindingContext context)
        {
            context.Dispose();
            var c = new MvxTaskBasedBindingContext();
            c.Dispose();
        }

        public void Include(ILogger logger)
        {
            var level = Serilog.Events.LogEventLevel.Debug;
            // Empty strings and false are placeholder arguments; only the references to ForContext
            // and PushProperty count.
            Log.ForContext("", "", false);
            LogContext.PushProperty("", "", false);
            logger.IsEnabled(level);
            logger.Write(level, "");
            // Both Write overloads, with and without an exception, are referenced so logging calls
            // of either shape keep working.
            logger.Write(level, new Exception(), "");
        }

        public void Include(MvxNavigationService service, IMvxViewModelLoader loader)
        {
            // Null for the first argument is enough, since only the constructor reference is
            // needed.
            service = new MvxNavigationService(null, loader);
        }

        public void Include(ConsoleColor color)
        {
            Console.Write("");
            Console.WriteLine("");
            // Reading and then setting ForegroundColor to several enum values keeps the property's
            // getter and setter.
            color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.ForegroundColor = ConsoleColor.White;
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.ForegroundColor = ConsoleColor.DarkGray;
        }

        public void Include(MvxViewModelViewTypeFinder viewModelViewTypeFinder)
        {
            // Only the constructor reference matters; the null arguments are placeholders.
            viewModelViewTypeFinder = new MvxViewModelViewTypeFinder(null, null);
        }

        public void Include(MvxSettings settings)
        {
            settings = new MvxSettings();
        }

        public void Include(MvxStringToTypeParser parser)
        {
            parser = new MvxStringToTypeParser();
        }

        public void Include(MvxViewModelLoader loader)
        {
            loader = new MvxViewModelLoader(null);
        }

        public void Include(MvxViewModelViewLookupBuilder builder)
        {
            builder = new MvxViewModelViewLookupBuilder();
        }

        public void Include(MvxCommandCollectionBuilder builder)
        {
            builder = new MvxCommandCollectionBuilder();
        }

        public void Include(MvxStringDictionaryNavigationSerializer serializer)
        {
            serializer = new MvxStringDictionaryNavigationSerializer();
        }

        public void Include(MvxChildViewModelCache cache)
        {
            cache = new MvxChildViewModelCache();
        }
    }
}
