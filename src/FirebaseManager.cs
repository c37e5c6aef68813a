/*
 * Checks that Firebase dependencies are present, sets Remote Config defaults, then fetches remote
 * values and compares the server's version number with the app's own to decide whether to show an
 * update panel. Awake picks the platform's key names and parses the local version. Start runs the
 * dependency check, which leads to InitializeFirebase, FetchData, FetchComplete and finally
 * DisplayData. The key names set in Awake are shared state that the defaults and the later lookups
 * must agree on. Messaging events are only logged, and the two button handlers either close the
 * panel or open the store link on Android.
 */
using Firebase;
using Firebase.Extensions;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awakened instance, and DontDestroyOnLoad keeps that object alive
    /// across scene loads.
    /// </summary>
    public static FirebaseManager instance;

    public static string playLink = "https://play.google.com/store/apps/details?id=com.mini.ludo.game";
    public static string appLink = "https://itunes.apple.com/app/id1438081472";

    /// <summary>
    /// Parsed from Application.version in Awake and compared numerically with the server value in
    /// DisplayData.
    /// </summary>
    double APP_VERSION_VALUE_LOCAL = 0;

    /// <summary>
    /// These hold Remote Config key names, not values, and Awake fills them per platform.
    /// </summary>
    string APP_VERSION_VALUE_SERVER = "";
    string APP_VERSION_NOTE_SERVER = "";
    string APP_VERSION_NOTE_LOCAL = "Updated version with bug fix";

    /// <summary>
    /// A server value of exactly "1" means a forced update, and any other string means a normal
    /// update, so the default "0" keeps a missing key from forcing one.
    /// </summary>
    string APP_UPDATE_FORCE_KEY = "android_app_force_update_status";
    string APP_UPDATE_FORCE_DEFAULT_VALUE = "0";

    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        // Invariant culture makes a version such as "1.5" read as 1.5 even on devices whose locale
        // uses a comma as the decimal separator.
        APP_VERSION_VALUE_LOCAL = Convert.ToDouble(Application.version, CultureInfo.InvariantCulture);

        if (Application.platform == RuntimePlatform.Android)
        {
            APP_VERSION_VALUE_SERVER = "android_version";
            APP_VERSION_NOTE_SERVER = "android_note";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            APP_VERSION_VALUE_SERVER = "ios_version";
            APP_VERSION_NOTE_SERVER = "ios_note";
        }
        else
        {
            // The editor and any other platform fall back to the Android keys.
            APP_VERSION_VALUE_SERVER = "android_version";
            APP_VERSION_NOTE_SERVER = "android_note";
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        FirebaseDepedencyCheck();
    }

    private void FirebaseDepedencyCheck()
    {
        // CheckDependencies runs synchronously, and only a status other than Available leads to
        // FixDependenciesAsync and a second check.
        dependencyStatus = FirebaseApp.CheckDependencies();

        // Check whether the required Google Play services are available on this device
        if (dependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                // Then check again to verify the status for the present device
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            // If Google Play services are already available, then InitializeFirebase
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        FirebaseApp.LogLevel = LogLevel.Debug;

        //Setting Firebase Remote Defaults
        Dictionary<string, object> defaults = new Dictionary<string, object>();

        // The defaults are the local version and note, so if a fetch fails or a key is absent,
        // DisplayData reads a version equal to the local one and shows no panel.
        defaults.Add(APP_VERSION_VALUE_SERVER, APP_VERSION_VALUE_LOCAL);
        defaults.Add(APP_VERSION_NOTE_SERVER, APP_VERSION_NOTE_LOCAL);

        defaults.Add(APP_UPDATE_FORCE_KEY, APP_UPDATE_FORCE_DEFAULT_VALUE);

        // Defaults are set before FetchData runs, so GetValue has a fallback for every key.
        FirebaseRemoteConfig.SetDefaults(defaults);

        Debug.Log("RemoteConfig configured and ready!");

        //Subscribe to messaging events
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;

        //Initial Fetch Data
        FetchData();
    }

    /// <summary>
    /// These removals match the additions in InitializeFirebase, and removing a handler that was
    /// never added has no effect.
    /// </summary>
    public void OnDestroy ()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        UnityEngine.Debug.Log("Received a new message");
        var notification = e.Message.Notification;
        if (notification != null)
        {
            UnityEngine.Debug.Log("title: " + notification.Title);
            UnityEngine.Debug.Log("body: " + notification.Body);
        }
        // Only a non-empty sender and non-empty data are logged.
        if (e.Message.From.Length > 0)
            UnityEngine.Debug.Log("from: " + e.Message.From);
        if (e.Message.Data.Count > 0)
        {
            UnityEngine.Debug.Log("data:");
            foreach (System.Collections.Generic.KeyValuePair<string, string> iter in
            e.Message.Data)
            {
                UnityEngine.Debug.Log("  " + iter.Key + ": " + iter.Value);
            }
        }
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        UnityEngine.Debug.Log("Received Registration Token: " + token.Token);
    }

    public void DisplayData()
    {
        // Reads the last activated values, or the defaults if nothing has been activated.
        double updateVersion = FirebaseRemoteConfig.GetValue(APP_VERSION_VALUE_SERVER).DoubleValue;
        string updateNote = FirebaseRemoteConfig.GetValue(APP_VERSION_NOTE_SERVER).StringValue;

        Debug.Log("APP METADATA => " + updateVersion.ToString() + updateNote);
        Debug.Log("APP VERSION => " + APP_VERSION_VALUE_LOCAL.ToString());

        // A server version that is equal or lower shows nothing (server 1.2 against local 1.2, for
        // example), and only a strictly greater one, such as 1.3, reaches the update branch.
        if (updateVersion <= APP_VERSION_VALUE_LOCAL) { }
        else
        {
            Debug.Log("APP UPDATE REQUIRED.....");
            
            string forceUpdate = FirebaseRemoteConfig.GetValue(APP_UPDATE_FORCE_KEY).StringValue;

            // This is an exact string match, so values like "true" or " 1" take the normal-update
            // path.
            if (forceUpdate == "1")
            {
                Debug.Log("Force Update");
                UIController.instance.ForcedUpdatePanel(updateNote);
            }
            else
            {
                Debug.Log("Normal Update");
                UIController.instance.UpdatePanel(updateNote);
            }
        }
    }

    public void FetchData()
    {
        Debug.Log("Fetching data...");

        // A zero cache expiration asks for fresh values on every call instead of reusing cached
        // ones.
        System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        // The continuation runs on Unity's main thread, so the DisplayData call it leads to can
        // work with UI objects.
        fetchTask.ContinueWithOnMainThread(FetchComplete);
    }

    void FetchComplete(Task fetchTask)
    {
        Debug.Log("Firebase FetchComplete Call");

        var info = FirebaseRemoteConfig.Info;

        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Fetched values take effect only after ActivateFetched, and without this step
                // DisplayData would read the earlier values or the defaults.
                FirebaseRemoteConfig.ActivateFetched();

                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Firebase Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("Firebase Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Firebase Latest Fetch call still pending.");
                break;
        }

        // Task state is checked separately from LastFetchStatus, so a task that completed without
        // fault still calls DisplayData after a failed or throttled fetch, which then reads the
        // activated values or the defaults.
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Firebase Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Firebase Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Firebase Fetch completed successfully!");
            DisplayData();
        }
    }

    public void OkButtonClick ()
    {
        // Hides UIController's update panel and changes nothing else.
        UIController.instance.updatePanel.SetActive(false);
    }

    public void UpdateButtonClick ()
    {
        // Only Android opens a link, so on iOS and every other platform this button does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(playLink);
        }
    }
}
