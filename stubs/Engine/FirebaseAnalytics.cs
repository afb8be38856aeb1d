// Stand-in for the Firebase Analytics service (Firebase.Analytics): prints each event on a line.
// Not the service itself.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Console.WriteLine("Analytics event " + name + ": " + parameterName + " = " + parameterValue);
        }
    }
}
