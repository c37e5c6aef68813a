// Stand-in for Firebase Remote Config: a fetch reads "remoteConfig" from the project file that
// FIREBASE_SERVER names, on another thread. It keeps no activated values from an earlier start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    /// <summary>
    /// Keeps default, fetched and active values; GetValue tries the active values before the
    /// defaults.
    /// </summary>
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Error,
        Throttled
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus;
        public FetchFailureReason LastFetchFailureReason;
        public DateTime ThrottledEndTime;
    }

    public struct ConfigValue
    {
        internal string value;

        public string StringValue => value;

        public double DoubleValue => double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0;
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;
        static Dictionary<string, string> active = new Dictionary<string, string>();

        public static ConfigInfo Info { get; } = new ConfigInfo();

        /// <summary>Sets the values used before any are activated, once a start.</summary>
        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults = values.ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            // Unlike the Firebase SDK, which keeps activated values when defaults are set, this
            // stub drops them here.
            active = new Dictionary<string, string>();
        }

        /// <summary>
        /// The stub ignores cacheExpiration and never reports Throttled, while the SDK may skip or
        /// throttle a fetch.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Info.LastFetchStatus = LastFetchStatus.Pending;
            return Task.Run(() =>
            {
                JsonElement? server = FirebaseApp.Server();
                JsonElement config = default;
                if (server == null || !server.Value.TryGetProperty("remoteConfig", out config))
                {
                    Info.LastFetchStatus = LastFetchStatus.Failure;
                    Info.LastFetchFailureReason = FetchFailureReason.Error;
                    return;
                }
                fetched = config.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.ToString());
                Info.LastFetchStatus = LastFetchStatus.Success;
            });
        }

        /// <summary>Makes the fetched values the active ones.</summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
            {
                return false;
            }
            active = fetched;
            fetched = null;
            return true;
        }

        /// <summary>The active value of the key, else its default.</summary>
        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue { value = active.TryGetValue(key, out string value) || defaults.TryGetValue(key, out value) ? value : "" };
        }
    }
}
