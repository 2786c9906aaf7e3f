/*
 * Keeps the instance, client id, sign-in policy and API scopes given to the constructor in
 * read-only fields.
 */
using PeldaVex.Interfaces;

namespace PeldaVex.Common
{
	public class LoginClient
	{
		private readonly string AzureAdB2CInstance;
		private readonly string ClientId;
		private readonly string SignInPolicy;
		private readonly string ApiScopes;

		public LoginClient(string azureAdB2CInstance, string clientId, string signInPolicy, string apiScopes)
		{
			AzureAdB2CInstance = azureAdB2CInstance;
			ClientId = clientId;
			SignInPolicy = signInPolicy;
			ApiScopes = apiScopes;
		}
	}
}
