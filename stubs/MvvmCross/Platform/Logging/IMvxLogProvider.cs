// Stand-in for MvvmCross's log provider interface (MvvmCross.Platform.Logging): its callers only hand it on; the setup
// registers one, so the view models that take it in their constructors can be built.
namespace MvvmCross.Platform.Logging
{
    public interface IMvxLogProvider
    {
    }

    internal sealed class MvxLogProvider : IMvxLogProvider
    {
    }
}
