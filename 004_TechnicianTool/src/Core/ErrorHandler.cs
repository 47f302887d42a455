using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Platform;
using TechnicianTool.Mobile.Api.Shared.Exceptions;

namespace TechnicianTool.Core
{
    public static class ErrorHandler
    {
        public static Action<Exception> SendToRaygun { get; set; }

        static string output = "output:";
        public static void HandleError(Exception exception)
        {
            HandleError(null, exception, string.Empty, nameof(HandleError));
        }

        public static void HandleError(string message, Exception exception, string className, [CallerMemberName] string methodName = null)
        {
            if (exception != null && exception.GetType() != typeof(TaskCanceledException))
            {
                Crashes.TrackError(exception, GetErrorProperties(message, exception, className, methodName));
            }

            if (exception != null && exception.Message.IndexOf(output, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.Confirm(exception.Message, () =>
                {
                    return;

                }, LanguageResolver.SFException, "OK", null, null);

                return;
            }

            if (exception is UnauthenticatedException)
            {
                var userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.Confirm(LanguageResolver.LoginAgain, () =>
                {
                    var _applicationConfigurationService = Mvx.Resolve<IApplicationConfigurationService>();
                    _applicationConfigurationService.ReAuthenticate();

                }, LanguageResolver.SessionUnauthorised, "OK", null, null);
            }
            else if (exception is UnauthorisedException)
            {
                var userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.Confirm(LanguageResolver.Privileges, () =>
                {
                    return;

                }, LanguageResolver.Unauthorised, "OK", null, null);
            }
        }

        static Dictionary<string, string> GetErrorProperties(string message, Exception exception, string className, [CallerMemberName] string methodName = null)
        {
            var errorProperties = new Dictionary<string, string>();

            bool isProduction = false;

#if PRODUCTION
            isProduction = true;
#endif

            errorProperties.Add("Production", isProduction.ToString());
            errorProperties.Add("Message", message);
            errorProperties.Add("ClassName", className);
            errorProperties.Add("MethodName", methodName);

            return errorProperties;
        }
    }
}
