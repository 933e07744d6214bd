// Stand-in for the old Google API client's authentication (Google.Apis.Authentication,
// .OAuth2 and .OAuth2.DotNetOpenAuth), with only the members the program uses. Sign-in is a plain
// stand-in that lets the code run: the program gets its tokens over HTTP itself, and a refresh here
// keeps the state's tokens as they are and tells whether a refresh token is there.
using System;

namespace Google.Apis.Authentication
{
    /// <summary>Authenticates the requests of a Google service.</summary>
    public interface IAuthenticator
    {
    }
}

namespace Google.Apis.Authentication.OAuth2
{
    using global::DotNetOpenAuth.OAuth2;

    public static class GoogleAuthenticationServer
    {
        private static readonly AuthorizationServerDescription description = new AuthorizationServerDescription();

        /// <summary>Google's server; its endpoints are not used by the stand-in.</summary>
        public static AuthorizationServerDescription Description { get { return description; } }
    }

    /// <summary>
    /// Holds a client and the callback that gives it an authorization state; the callback runs when a
    /// request is authenticated.
    /// </summary>
    public class OAuth2Authenticator<TClient> : IAuthenticator
    {
        private readonly TClient client;
        private readonly Func<TClient, IAuthorizationState> authProvider;

        public OAuth2Authenticator(TClient tokenProvider, Func<TClient, IAuthorizationState> authProvider)
        {
            this.client = tokenProvider;
            this.authProvider = authProvider;
        }
    }
}

namespace Google.Apis.Authentication.OAuth2.DotNetOpenAuth
{
    using global::DotNetOpenAuth.OAuth2;

    public class NativeApplicationClient
    {
        public NativeApplicationClient(AuthorizationServerDescription authorizationServer)
        {
            AuthorizationServer = authorizationServer;
        }

        public AuthorizationServerDescription AuthorizationServer { get; private set; }
        public string ClientIdentifier { get; set; }
        public string ClientSecret { get; set; }

        /// <summary>Keeps the state's tokens; true when it has a refresh token.</summary>
        public bool RefreshToken(IAuthorizationState authorization)
        {
            return authorization != null && !string.IsNullOrEmpty(authorization.RefreshToken);
        }
    }
}
