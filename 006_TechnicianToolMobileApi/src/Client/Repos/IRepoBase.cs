/*
 * Declares the authentication check and reset that repos share.
 */
namespace TechnicianTool.Mobile.Api.Client.Repos
{
    public interface IRepoBase
    {
        bool IsAuthenticated(string key);

        void SetUnAuthenticated();
    }
}
