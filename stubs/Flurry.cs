// Stand-in for the Flurry analytics SDK (Analytics.Flurry), an outside service. Not the real SDK:
// starting a session prints the API key that this platform uses.
using System;
using UnityEngine;

namespace Analytics
{
    public enum LogLevel { All }

    public class Flurry : MonoBehaviour
    {
        public void SetLogLevel(LogLevel level) { }

        public void StartSession(string iosApiKey, string androidApiKey)
        {
            Console.WriteLine("flurry: session " + (Application.platform == RuntimePlatform.Android ? androidApiKey : iosApiKey));
        }
    }
}
