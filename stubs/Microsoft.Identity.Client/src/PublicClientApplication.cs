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
        private readonly string _value;

        private Prompt(string value)
        {
            _value = value;
        }

        /// <summary>Asks for the credentials even when the account is known.</summary>
        public static readonly Prompt ForceLogin = new Prompt("login");
    }

    public interface IAccount
    {
        string Username { get; }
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
        private readonly string _clientId;
        private string _authority;
        private LogCallback _log;
        private LogLevel _logLevel = LogLevel.Info;

        private PublicClientApplicationBuilder(string clientId)
        {
            _clientId = clientId;
        }

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder(clientId);
        }

        /// <summary>The window the sign-in page would open over; there is none here.</summary>
        public PublicClientApplicationBuilder WithParentActivityOrWindow(Func<object> parentActivityOrWindowFunc)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithB2CAuthority(string authorityUri)
        {
            _authority = authorityUri;
            return this;
        }

        public PublicClientApplicationBuilder WithLogging(LogCallback loggingCallback, LogLevel? logLevel = null, bool? enablePiiLogging = null, bool? enableDefaultPlatformLogging = null)
        {
            _log = loggingCallback;
            _logLevel = logLevel ?? LogLevel.Info;
            return this;
        }

        public IPublicClientApplication Build()
        {
            return new PublicClientApplication(_clientId, _authority, (level, message) =>
            {
                if (level <= _logLevel)
                    _log?.Invoke(level, message, false);
            });
        }
    }

    internal class SignedInAccount : IAccount
    {
        public SignedInAccount(string username)
        {
            Username = username;
        }

        public string Username { get; }
    }

    internal class PublicClientApplication : IPublicClientApplication
    {
        private readonly List<IAccount> _accounts = new List<IAccount>();

        public PublicClientApplication(string clientId, string authority, Action<LogLevel, string> log)
        {
            ClientId = clientId;
            Authority = authority;
            Log = log;
        }

        public string ClientId { get; }

        public string Authority { get; }

        public Action<LogLevel, string> Log { get; }

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            lock (_accounts)
                return Task.FromResult<IEnumerable<IAccount>>(_accounts.ToList());
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(this);
        }

        internal void Remember(IAccount account)
        {
            lock (_accounts)
            {
                _accounts.RemoveAll(a => a.Username == account.Username);
                _accounts.Add(account);
            }
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        /// <summary>User id of the user who signs in (the user_id claim); unset, the user closes the sign-in page.</summary>
        public const string UserSetting = "PELDAVEX_SIGNIN_USER";
        /// <summary>Display name (the name claim); the user id when unset.</summary>
        public const string NameSetting = "PELDAVEX_SIGNIN_NAME";
        /// <summary>Sign-in name, an e-mail address (the user_name claim).</summary>
        public const string EmailSetting = "PELDAVEX_SIGNIN_EMAIL";
        /// <summary>The user's organisation (the tenant_name claim).</summary>
        public const string TenantSetting = "PELDAVEX_SIGNIN_TENANT";
        /// <summary>When set, the service refuses the sign-in with this error code.</summary>
        public const string RefuseSetting = "PELDAVEX_SIGNIN_REFUSE";

        private readonly PublicClientApplication _app;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication app)
        {
            _app = app;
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
            {
                _app.Log(LogLevel.Error, "Sign-in refused by the service: " + refusal);
                throw new MsalServiceException(refusal, "The sign-in service refused the sign-in.");
            }
            var userId = Setting(UserSetting);
            if (userId == null)
            {
                _app.Log(LogLevel.Info, "The user closed the sign-in page.");
                throw new MsalClientException("authentication_canceled", "User canceled authentication.");
            }

            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var claims = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("iss", _app.Authority),
                new KeyValuePair<string, object>("aud", _app.ClientId),
                new KeyValuePair<string, object>("iat", now),
                new KeyValuePair<string, object>("exp", now + 3600),
                new KeyValuePair<string, object>("sub", userId),
                new KeyValuePair<string, object>("user_id", userId),
                new KeyValuePair<string, object>("name", Setting(NameSetting) ?? userId),
                new KeyValuePair<string, object>("user_name", Setting(EmailSetting)),
                new KeyValuePair<string, object>("tenant_name", Setting(TenantSetting)),
            };
            var account = new SignedInAccount(Setting(EmailSetting) ?? userId);
            _app.Remember(account);
            _app.Log(LogLevel.Info, "Signed in " + userId);
            return Task.FromResult(new AuthenticationResult(UnsignedJwt(claims)));
        }

        private static string Setting(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>A JWT with "alg": "none" and an empty signature; claims with no value are left out.</summary>
        private static string UnsignedJwt(IEnumerable<KeyValuePair<string, object>> claims)
        {
            var payload = "{" + string.Join(",", claims.Where(c => c.Value != null)
                .Select(c => Json(c.Key) + ":" + (c.Value is string s ? Json(s) : Convert.ToString(c.Value, System.Globalization.CultureInfo.InvariantCulture)))) + "}";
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
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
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
