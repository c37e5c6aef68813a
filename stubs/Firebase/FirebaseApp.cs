// Stand-in for the Firebase SDK for Unity and the Firebase project that it talks to: the project is
// the JSON file that the environment variable FIREBASE_SERVER names (server.json beside this file is a
// sample). The device always has what Firebase depends on.
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public enum LogLevel
    {
        Debug
    }

    public class FirebaseApp
    {
        public static LogLevel LogLevel { get; set; }

        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> FixDependenciesAsync()
        {
            return Task.FromResult(CheckDependencies());
        }

        /// <summary>The project's data, or null when FIREBASE_SERVER names no file.</summary>
        internal static JsonElement? Server()
        {
            string path = Environment.GetEnvironmentVariable("FIREBASE_SERVER");
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            return JsonDocument.Parse(File.ReadAllText(path)).RootElement;
        }
    }
}
