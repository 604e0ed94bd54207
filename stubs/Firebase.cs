// Stand-in for Firebase (Firebase, Firebase.Analytics), an analytics service that is not rebuilt:
// its dependencies are always available, and every analytics call is logged through Debug.Log.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetUserProperty(string name, string property) => Debug.Log("Firebase: user property " + name + " = " + property);
        public static void SetCurrentScreen(string screenName, string screenClass) => Debug.Log("Firebase: screen " + screenName);
        public static void LogEvent(string name) => Debug.Log("Firebase: event " + name);
        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            Debug.Log("Firebase: event " + name + " " + parameterName + "=" + parameterValue);
    }
}
