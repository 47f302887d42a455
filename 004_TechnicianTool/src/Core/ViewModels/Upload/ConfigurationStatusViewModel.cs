/*
 * Carries the configuration status, its time and whether the caller came from diagnostics, as the
 * navigation parameter for the compile-and-upload screens; it has no behavior of its own.
 */
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core.ViewModels.Upload
{
    public class ConfigurationStatusViewModel : MvxViewModel
    {
        public ConfigurationStatusViewModel()
        {
        }

        public string ConfigStatus { get; set; }

        public string ConfigStatusDateTime { get; set; }

        public bool IsFromDiagnostics { get; set; }
    }
}
