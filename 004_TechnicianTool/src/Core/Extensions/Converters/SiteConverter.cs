/*
 * Converts sites between the view model and the API SiteModel in both directions. Ids are longs on
 * the view model and strings on the model. A null input gives an empty object in either direction.
 */
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Mobile.Api.Common.Models.Fleet;

namespace TechnicianTool.Core.Extensions.Converters
{
    public static class SiteConverter
    {
        public static SiteModel ToModel(this SiteViewModel site)
        {
            if (site == null)
            {
                return new SiteModel();
            }

            var id = site.SiteId.ToString();
            var organisationId = site.OrgId.ToString();

            return new SiteModel
            {
                Id = id,
                OrgId = organisationId,
                Name = site.Name,
                Selected = site.Selected,
                BreadCrumb = site.BreadCrumb
            };
        }

        public static SiteViewModel ToViewModel(this SiteModel site)
        {
            // The view model needs the MvvmCross messenger, so the messenger is resolved from the
            // container even when the input is null.
            var asSite = new SiteViewModel(MvvmCross.Platform.Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>());

            if (site == null)
            {
                return asSite;
            }

            // long.Parse throws if the model's Id or OrgId is null, empty or not a whole number.
            asSite.SiteId = long.Parse(site.Id);
            asSite.OrgId = long.Parse(site.OrgId);
            asSite.Name = site.Name;
            asSite.Selected = site.Selected;
            asSite.BreadCrumb = site.BreadCrumb;

            return asSite;
        }
    }
}
