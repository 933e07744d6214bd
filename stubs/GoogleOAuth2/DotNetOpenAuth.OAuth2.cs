// Stand-in for DotNetOpenAuth.OAuth2 (DotNetOpenAuth): the authorization state and the server
// description that the Google OAuth2 client takes, with only the members the program uses.
using System;
using System.Collections.Generic;

namespace DotNetOpenAuth.OAuth2
{
    public class AuthorizationServerDescription
    {
        public Uri AuthorizationEndpoint { get; set; }
        public Uri TokenEndpoint { get; set; }
    }

    public interface IAuthorizationState
    {
        string AccessToken { get; set; }
        string RefreshToken { get; set; }
    }

    public class AuthorizationState : IAuthorizationState
    {
        public AuthorizationState(IEnumerable<string> scopes)
        {
            Scope = new HashSet<string>(scopes ?? new string[0]);
        }

        public HashSet<string> Scope { get; private set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
