// Stand-in for MvvmCross's log provider interface (MvvmCross.Platform.Logging), present as a type only: its callers only hand it on.
namespace MvvmCross.Platform.Logging
{
    public interface IMvxLogProvider
    {
    }
}
