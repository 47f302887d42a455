/*
 * Describes a view model that exposes a settable IAssetDetailsViewModelHelper for its asset
 * details.
 */
namespace TechnicianTool.Core.ViewModels.Interfaces
{
    public interface IViewModelWithAssetDetails
    {
        IAssetDetailsViewModelHelper AssetDetailsViewModelHelper { get; set; }
    }
}
