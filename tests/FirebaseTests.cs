/*
 * Tests of the update prompt and of push-message logging, each driven by a JSON project file that
 * the test writes itself. Serve writes the JSON to a new temp file, points the FIREBASE_SERVER
 * environment variable at it and reloads the scene. ServeVersion wraps Serve with a remoteConfig
 * holding a version, a note and a force flag of "0" or "1". Until then runs frames until a
 * condition holds or five seconds pass.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

/// <summary>The update prompt and push messages, with project files that the tests write.</summary>
public partial class GameTests
{
    void Serve(string json)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, json);
        Environment.SetEnvironmentVariable("FIREBASE_SERVER", path);
        Scene.Load();
    }

    void ServeVersion(string version, string force)
    {
        Serve("{\"remoteConfig\": {\"android_version\": \"" + version + "\", \"android_note\": \"New fruit\", \"android_app_force_update_status\": \"" + force + "\"}}");
    }

    // The fetch finishes on another thread; its result is handled in a later frame.
    static void Until(Func<bool> done)
    {
        // Each evaluation of the lambda runs one 0.02-second frame before checking done; SpinUntil
        // retries for up to 5000 ms, and a false result fails the test.
        Assert.True(SpinWait.SpinUntil(() => Scene.Run("wait 0.02") != null && done(), 5000));
    }

    [Fact]
    public void ANewerVersionShowsTheNoteWithOkAndUpdate()
    {
        ServeVersion("1.3", "0");
        Until(() => Scene.Status().Contains("updatePanel \"New fruit\" OkButton UpdateButton |"));
        Scene.Run("update");
        Assert.Contains("OpenURL " + FirebaseManager.playLink, Printed());
        Assert.DoesNotContain("updatePanel", Scene.Run("ok"));
    }

    [Fact]
    public void AForcedUpdateShowsOnlyTheForceButton()
    {
        ServeVersion("1.3", "1");
        Until(() => Scene.Status().Contains("updatePanel \"New fruit\" ForceUpdateButton |"));
    }

    [Fact]
    public void TheSameVersionShowsNothing()
    {
        ServeVersion("1.0", "1");
        // The test waits for APP VERSION in the log first, so the absence check that follows
        // cannot pass just by running too early.
        Until(() => Printed().Contains("APP VERSION"));
        Assert.DoesNotContain("updatePanel", Scene.Status());
    }

    [Fact]
    public void AFailedFetchIsLoggedAndTheDefaultsShowNothing()
    {
        Environment.SetEnvironmentVariable("FIREBASE_SERVER", Path.Combine(Path.GetTempPath(), "no such project.json"));
        Scene.Load();
        Until(() => Printed().Contains("Firebase Fetch failed for unknown reason") && Printed().Contains("APP VERSION"));
        Assert.DoesNotContain("updatePanel", Scene.Status());
    }

    [Fact]
    public void TheTokenAndEachMessageAreLogged()
    {
        Serve("{\"messages\": [{\"from\": \"/topics/news\", \"title\": \"Sale\", \"body\": \"Half off\", \"data\": {\"level\": \"2\"}}]}");
        // These are checked straight after Serve with no frames run, so the token and the message
        // must already be logged by the time Scene.Load returns.
        Assert.Matches("Received Registration Token: \\w+", Printed());
        Assert.Contains("title: Sale\nbody: Half off\nfrom: /topics/news\ndata:\n  level: 2\n", Printed());
    }
}
