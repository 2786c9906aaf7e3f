/*
 * Configures one shared MSAL public client application for a B2C authority and builds it lazily.
 * The first read of PublicClientApp builds the client under a lock and passes the activity
 * delegate as it stands at that moment. Later reads return that same instance.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Identity.Client;

namespace PeldaVex.Mobile.Login.Models
{
    public class PublicClient
    {
        public static string ClientId = "<client-id>";
        public static string Authority = "https://login-tenant.example/tfp/login-tenant.example/B2C_1A_2_SignIn";
        public static string[] ApiScopes = { "" };


        private static IPublicClientApplication app;

        public static IPublicClientApplication PublicClientApp
        {
            get
            {
                // The lock stops concurrent first reads from each building their own instance.
                lock (FileLock)
                {
                    if (app == null)
                    {
                        app = PublicClientApplicationBuilder.Create(ClientId)
                    .WithParentActivityOrWindow(activity)
                    .WithB2CAuthority(Authority)
                    .WithLogging(MyLoggingMethod, logLevel: LogLevel.Verbose, enablePiiLogging: false, enableDefaultPlatformLogging: false)
                    .Build();
                    }
                    return app;
                }
            }
        }
        private static readonly object FileLock = new object();

        public static Func<object> activity;

        #region Logger
        /// <summary>
        /// MSAL sends its log output here at verbose level, with personal data excluded and
        /// platform logging turned off; the empty body discards it.
        /// </summary>
        public static void MyLoggingMethod(LogLevel level, string message, bool containsPii)
        {
        }
        #endregion
    }
}
