/*
 * Finds a resource string for the current culture by trying the resource type for the full culture
 * name, then for its parent culture, then the root type, returning null if none of them exists.
 */
using System.Globalization;
using System.Resources;

namespace TechnicianTool.Core
{
    public static class Localise
    {
        const string STRINGS_ROOT = "GallaRo.Core.AppResources";

        public static string GetString(string sID)
        {
            string language = CultureInfo.CurrentCulture.Name;
            // Hyphens become underscores to form the type name, so "en-GB" looks for
            // AppResources_en_GB and then, via the parent culture, AppResources_en.
            language = language.Replace("-", "_");
            System.Type type = System.Type.GetType("GallaRo.Core.AppResources_" + language);
            if (type == null)
            {
                language = CultureInfo.CurrentCulture.Parent.Name;
                language = language.Replace("-", "_");
                type = System.Type.GetType("GallaRo.Core.AppResources_" + language);
            }
            if (type == null)
            {
                type = System.Type.GetType(STRINGS_ROOT);
                if (type == null)
                {
                    return null;
                }
            }
            var temp = new ResourceManager(type);
            return temp.GetString(sID);
        }
    }
}
