// Stands in for MSAL's public client (interactive sign-in); it signs in the user its PELDAVEX_SIGNIN_* settings name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public enum LogLevel
    {
        Error,
        Warning,
        Info,
        Verbose
    }

    public delegate void LogCallback(LogLevel level, string message, bool containsPii);

    public struct Prompt
    {
        /// <summary>Asks for the credentials even when the account is known.</summary>
        public static readonly Prompt ForceLogin = new Prompt();
    }

    public interface IAccount
    {
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();

        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(string idToken)
        {
            IdToken = idToken;
        }

        /// <summary>The signed-in user's id token (a JWT).</summary>
        public string IdToken { get; }
    }

    public class PublicClientApplicationBuilder
    {
        private PublicClientApplicationBuilder()
        {
        }

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder();
        }

        /// <summary>The window the sign-in page would open over; there is none here.</summary>
        public PublicClientApplicationBuilder WithParentActivityOrWindow(Func<object> parentActivityOrWindowFunc)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithB2CAuthority(string authorityUri)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithLogging(LogCallback loggingCallback, LogLevel? logLevel = null, bool? enablePiiLogging = null, bool? enableDefaultPlatformLogging = null)
        {
            return this;
        }

        public IPublicClientApplication Build()
        {
            return new PublicClientApplication();
        }
    }

    internal class PublicClientApplication : IPublicClientApplication
    {
        /// <summary>No account is kept: each sign-in asks for the credentials (LoginPage forces the prompt).</summary>
        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            return Task.FromResult(Enumerable.Empty<IAccount>());
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder();
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        /// <summary>User id of the user who signs in (the user_id claim); unset, the user closes the sign-in page.</summary>
        private const string UserSetting = "PELDAVEX_SIGNIN_USER";
        /// <summary>Display name (the name claim); the user id when unset.</summary>
        private const string NameSetting = "PELDAVEX_SIGNIN_NAME";
        /// <summary>Sign-in name, an e-mail address (the user_name claim).</summary>
        private const string EmailSetting = "PELDAVEX_SIGNIN_EMAIL";
        /// <summary>The user's organisation (the tenant_name claim).</summary>
        private const string TenantSetting = "PELDAVEX_SIGNIN_TENANT";
        /// <summary>When set, the service refuses the sign-in with this error code.</summary>
        private const string RefuseSetting = "PELDAVEX_SIGNIN_REFUSE";

        internal AcquireTokenInteractiveParameterBuilder()
        {
        }

        /// <summary>The account to suggest on the sign-in page.</summary>
        public AcquireTokenInteractiveParameterBuilder WithAccount(IAccount account)
        {
            return this;
        }

        public AcquireTokenInteractiveParameterBuilder WithPrompt(Prompt prompt)
        {
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            var refusal = Setting(RefuseSetting);
            if (refusal != null)
                throw new MsalServiceException(refusal, "The sign-in service refused the sign-in.");
            var userId = Setting(UserSetting);
            if (userId == null)
                throw new MsalClientException("authentication_canceled", "User canceled authentication.");

            var claims = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("user_id", userId),
                new KeyValuePair<string, string>("name", Setting(NameSetting) ?? userId),
                new KeyValuePair<string, string>("user_name", Setting(EmailSetting)),
                new KeyValuePair<string, string>("tenant_name", Setting(TenantSetting)),
            };
            return Task.FromResult(new AuthenticationResult(UnsignedJwt(claims)));
        }

        private static string Setting(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>A JWT with "alg": "none" and an empty signature; claims with no value are left out.</summary>
        private static string UnsignedJwt(IEnumerable<KeyValuePair<string, string>> claims)
        {
            var payload = "{" + string.Join(",", claims.Where(c => c.Value != null).Select(c => Json(c.Key) + ":" + Json(c.Value))) + "}";
            return Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Base64Url(payload) + ".";
        }

        private static string Json(string value)
        {
            var text = new StringBuilder("\"");
            foreach (var c in value)
            {
                if (c == '"' || c == '\\')
                    text.Append('\\').Append(c);
                else if (c < ' ')
                    text.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    text.Append(c);
            }
            return text.Append('"').ToString();
        }

        private static string Base64Url(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }

    public class MsalException : Exception
    {
        public MsalException(string errorCode, string errorMessage) : base(errorMessage)
        {
        }
    }

    /// <summary>The sign-in service answered with an error.</summary>
    public class MsalServiceException : MsalException
    {
        public MsalServiceException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }

    /// <summary>The sign-in failed on the device (for example the user closed the page).</summary>
    public class MsalClientException : MsalException
    {
        public MsalClientException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }
}
