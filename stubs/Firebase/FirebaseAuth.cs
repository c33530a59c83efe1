// Stand-in for Firebase Authentication (Firebase.Auth): a plain sign-in that turns a Facebook credential (the
// access token string) into a signed-in user whose UserId is derived from the token, the same token giving the
// same id every time. The task it returns is already complete; an empty token gives a faulted task.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        private static FirebaseAuth defaultInstance;

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FirebaseAuth();
                }
                return defaultInstance;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.AccessToken))
            {
                return Task.FromException<FirebaseUser>(new InvalidOperationException("The credential has no access token."));
            }
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(credential.AccessToken));
            string userId = Convert.ToHexString(hash).ToLowerInvariant().Substring(0, 28);
            CurrentUser = new FirebaseUser(userId);
            return Task.FromResult(CurrentUser);
        }
    }

    public class Credential
    {
        internal Credential(string accessToken)
        {
            AccessToken = accessToken;
        }

        internal string AccessToken { get; private set; }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential(accessToken);
        }
    }

    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }

        public string DisplayName
        {
            get { return string.Empty; }
        }

        public string ProviderId
        {
            get { return "firebase"; }
        }

        public Uri PhotoUrl
        {
            get { return null; }
        }

        public string PhoneNumber
        {
            get { return string.Empty; }
        }
    }
}
