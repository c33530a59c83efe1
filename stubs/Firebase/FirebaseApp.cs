// Stand-in for the Firebase SDK's core (Firebase.FirebaseApp, DependencyStatus): the dependencies are always
// available here, so the check completes at once with Available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private static FirebaseApp defaultInstance;

        public static FirebaseApp DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FirebaseApp();
                }
                return defaultInstance;
            }
        }

        /// <summary>
        /// The SDK can report missing or outdated dependencies; this never does.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Unity.Editor
{
    // Stand-in for the Firebase editor extensions: the scripts only import this namespace and call nothing in it,
    // so it holds this one empty class for the import to compile.
    public static class FirebaseEditorExtensions
    {
    }
}
