using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// 005's layouts as the app inflates them: stubs/Android's inflater reads the layout and the
    /// MvxBind bindings of stubs/MvvmCross.Droid join its views to 004's view model.
    /// </summary>
    [Collection("Mvx")]
    public class DroidTests
    {
        [Fact]
        public void BoundLayoutShowsTheViewModelAndAClickRunsItsCommand()
        {
            var setup = new CoreTests.TestSetup();
            setup.Initialize();
            Mvx.Resolve<IMvxNavigationService>().Navigate<LoginSelectionViewModel>().Wait();
            // what an earlier test's app may still be doing in the background is not this test's
            var viewModel = setup.Presenter.Shown.ToArray().OfType<LoginSelectionViewModel>().Single();
            AndroidPlatform.AppAssembly = typeof(Resource).Assembly;

            var view = AndroidPlatform.RunOnUiThread(() =>
                new MvxAndroidBindingContext(Application.Context, null, viewModel).BindingInflate(Resource.Layout.LoginSelectionView, null));
            var buttons = Views(view).OfType<Button>().ToList();

            Assert.Equal(new[] { viewModel.SalesforceUserText, viewModel.PriratorUserText }, buttons.Select(b => b.Text));
            AndroidPlatform.Tap(buttons[1]);
            Assert.Equal(UserType.Prirator.ToString(), Mvx.Resolve<IUserSettings>().UserType);
            // the close is posted to the setup's main thread (the test's synchronization context)
            SpinWait.SpinUntil(() => !setup.Presenter.Shown.ToArray().Contains(viewModel), 5000);
            Assert.DoesNotContain(viewModel, setup.Presenter.Shown.ToArray());
        }

        private static IEnumerable<View> Views(View view)
        {
            yield return view;
            for (var i = 0; view is ViewGroup group && i < group.ChildCount; i++)
                foreach (var child in Views(group.GetChildAt(i)))
                    yield return child;
        }
    }
}
