/*
 * Each test resets the static PlayerLoop or Engine state first, because that state carries over
 * between tests. It then drives a service and reads the effect from static records such as
 * Notifications.Scheduled, CloudSave.Slots, PlayerLoop.Log and PlayerLoop.QuitRequested. Global
 * settings a test changes, such as CloudSave.LastError, the ads debug level and TestConfig keys,
 * are put back in finally blocks so a failed assertion cannot leak them into later tests.
 * CaptureLog clears PlayerLoop.Log and returns the live list, so only lines written after that
 * call are checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App;
using Backends;
using com.bravirex.cloudsavelib;
using com.bravirex.notify;
using Core;
using Facebook;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Advertisements.Optional;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The device services of 002_App: notifications, cloud save, ads, the Facebook loaders and the signature check.
    public class DeviceServicesTests
    {
        // The player log from here on.
        private static IList<string> CaptureLog()
        {
            PlayerLoop.Log.Clear();
            return PlayerLoop.Log;
        }

        [Fact]
        public void NotificationsAreScheduledCancelledAndCleared()
        {
            NativeNotifications.ClearAll();
            // The delay 3600.9 is recorded as 3600, so fractional seconds are cut off rather than
            // rounded up to 3601.
            object rested = NativeNotifications.ShowNotification(3600.9, "Your squad is rested");
            object gift = NativeNotifications.ShowNotification(60, "A gift is waiting");

            Assert.Equal(new[] { "3600 Your squad is rested", "60 A gift is waiting" }, Notifications.Scheduled.Select(n => n.Delay + " " + n.Text));
            NativeNotifications.CancelNotification(rested);
            // The handle ShowNotification returns is the notification id boxed as object, which is
            // why casting it to int matches the Scheduled ids.
            Assert.Equal(new[] { (int)gift }, Notifications.Scheduled.Select(n => n.Id));
            NativeNotifications.ClearAll();
            Assert.Empty(Notifications.Scheduled);
            // A null handle is not ignored: cancelling it throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => NativeNotifications.CancelNotification(null));
        }

        [Fact]
        public void CloudValuesAreCommittedReadBackAfterARefreshAndCleared()
        {
            PlayerLoop.Reset();
            CloudSave.LastError = null;
            List<string> done = new List<string>();
            AndroidCloud cloud = new AndroidCloud();
            cloud.Initialize(() => done.Add("init"));
            cloud.SaveValue("progress", new byte[] { 1, 2 });
            cloud.SaveValue("settings", new byte[] { 3 });
            cloud.Commit(() => done.Add("commit"));
            // This save comes after the commit, so the refresh below discards it and LoadValue
            // returns the committed {1, 2}.
            cloud.SaveValue("progress", new byte[] { 9 });

            cloud.Refresh(() => done.Add("refresh"));

            // All three callbacks ran in call order without a frame being run, so these cloud
            // calls answer synchronously.
            Assert.Equal(new[] { "init", "commit", "refresh" }, done);
            Assert.Equal(new byte[] { 1, 2 }, cloud.LoadValue("progress"));
            Assert.Equal(new byte[] { 3 }, cloud.LoadValue("settings"));
            cloud.Clear();
            Assert.Null(cloud.LoadValue("settings"));
            // Clear empties the committed slots as well as the local values.
            Assert.Empty(CloudSave.Slots);
        }

        [Fact]
        public void AFailingCloudKeepsLocalValuesAndTheNullCloudKeepsNone()
        {
            PlayerLoop.Reset();
            AndroidCloud cloud = new AndroidCloud();
            cloud.Initialize(null);
            cloud.SaveValue("progress", new byte[] { 7 });
            cloud.Commit(null);
            cloud.SaveValue("progress", new byte[] { 8 });
            // With LastError set, the refresh logs the failure and still calls back, but keeps the
            // uncommitted local 8 instead of reloading the committed 7.
            CloudSave.LastError = "network unreachable";
            IList<string> log = CaptureLog();
            bool refreshed = false, nullRefreshed = false;
            NullCloud none = new NullCloud();
            try
            {
                cloud.Refresh(() => refreshed = true);
                none.SaveValue("progress", new byte[] { 7 });
                // NullCloud accepts saves and calls the refresh callback, yet stores nothing, so
                // its LoadValue stays null.
                none.Refresh(() => nullRefreshed = true);
            }
            finally
            {
                CloudSave.LastError = null;
            }

            Assert.True(refreshed && nullRefreshed);
            Assert.Equal(new byte[] { 8 }, cloud.LoadValue("progress"));
            Assert.Contains("AndroidCloud::IsOk(): LastError = network unreachable", log);
            Assert.Null(none.LoadValue("progress"));
        }

        private class CopyDialog : MonoBehaviour
        {
            /// <summary>
            /// ShowCopyDialog is called on each OnGUI pass until it gives a non-null answer; the ??
            /// then keeps that first answer.
            /// </summary>
            public CloudSaveConflict.CopyOrigin? Choice;

            private void OnGUI()
            {
                Choice = Choice ?? GuiStyles.ShowCopyDialog("Which saves?", "Level 3", "Level 5");
            }
        }

        [Fact]
        public void TheCopyDialogReturnsTheCopyClicked()
        {
            PlayerLoop.Reset();
            CopyDialog dialog = new GameObject("dialog").AddComponent<CopyDialog>();
            PlayerLoop.RunFrame();
            // The last Button drawn in the frame is taken as the remote copy, and the click lands
            // one unit inside its top-left corner.
            Rect remote = PlayerLoop.LastGuiFrame.Last(call => call.Kind == "Button").Position;

            // Only a MouseUp is queued, so the button reacts on release during the next frame's
            // GUI pass.
            PlayerLoop.QueueGuiEvent(EventType.MouseUp, new Vector2(remote.x + 1, remote.y + 1));
            PlayerLoop.RunFrame();

            Assert.Equal(CloudSaveConflict.CopyOrigin.Remote, dialog.Choice);
        }

        [Fact]
        public void AShownAdGivesItsResultToTheCallback()
        {
            Engine.Reset();
            List<ShowResult> results = new List<ShowResult>();
            ShowOptionsExtended options = new ShowOptionsExtended();
            options.SetGamerSid("player-1");
            options.SetResultCallback(results.Add);

            Advertisement.Initialize("12345", true);
            // After Initialize the zone reports ready at once, with no frame run.
            Assert.True(Advertisement.IsSupported() && Advertisement.isReady("rewardedVideoZone"));
            Advertisement.Show("rewardedVideoZone", options);
            Assert.True(Advertisement.IsShowing());
            Assert.Empty(results);
            // The result callback fires only when Engine ends the show, not when Show returns.
            Engine.Instance.EndShow(ShowResult.Finished);

            Assert.Equal(new[] { ShowResult.Finished }, results);
            Assert.False(Advertisement.IsShowing());
        }

        [Theory]
        [InlineData(false, Advertisement.DebugLevel.ERROR, "Error: UnityAds: cannot show zone video: not initialized")]
        [InlineData(true, Advertisement.DebugLevel.ERROR, "Error: UnityAds: cannot show zone video: an ad is showing")]
        [InlineData(false, Advertisement.DebugLevel.NONE, null)]
        public void AShowThatCannotRunFails(bool showing, Advertisement.DebugLevel level, string logged)
        {
            // The rows cover no initialization, a show already running, and debug level NONE,
            // which keeps the error out of the log; in each case the callback still gets Failed.
            Engine.Reset();
            Advertisement.SetDebugLevel(level);
            if (showing)
            {
                Advertisement.Initialize("12345");
                // Show with no arguments starts a show, so the second Show finds one in progress.
                Advertisement.Show();
            }
            List<ShowResult> results = new List<ShowResult>();
            ShowOptions options = new ShowOptions();
            options.SetResultCallback(results.Add);
            IList<string> log = CaptureLog();
            try
            {
                Advertisement.Show("video", options);
            }
            finally
            {
                // The level is a flag mask; without restoring it, a row's NONE would silence the
                // ad logs of later tests.
                Advertisement.SetDebugLevel(Advertisement.DebugLevel.ERROR | Advertisement.DebugLevel.WARNING | Advertisement.DebugLevel.INFO);
            }

            Assert.Equal(new[] { ShowResult.Failed }, results);
            // A failed show leaves a show that was already running in place.
            Assert.Equal(showing, Advertisement.IsShowing());
            Assert.Equal(logged == null ? new string[0] : new[] { logged }, log);
        }

        [Theory]
        [InlineData(typeof(AndroidFacebookLoader), "AndroidFacebook")]
        [InlineData(typeof(CanvasFacebookLoader), "CanvasFacebook")]
        public void EachFacebookLoaderLoadsTheSdkItNames(Type loader, string sdk)
        {
            PlayerLoop.Reset();
            // The loader acts on the first frame, not inside AddComponent.
            new GameObject("FacebookLoader").AddComponent(loader);
            PlayerLoop.RunFrame();

            Assert.Equal(sdk, FB.FB.FacebookImpl.GetType().Name);
            // The SDK is a component of the GameObject named UnityFacebookSDKPlugin, looked up by
            // the type name given in the row.
            Assert.Same(FB.FB.FacebookImpl, GameObject.Find("UnityFacebookSDKPlugin").GetComponent(sdk));
        }

        // Even a configured signature (here the MD5 of an empty certificate) is refused: the package has none.
        [Theory]
        [InlineData(null)]
        [InlineData("D4:1D:8C:D9:8F:00:B2:04:E9:80:09:98:EC:F8:42:7E")]
        public void TheSignatureCheckRefusesAndQuits(string configured)
        {
            PlayerLoop.Reset();
            TestConfig.Set("AppSignature", configured);
            IList<string> log = CaptureLog();
            try
            {
                // IsValid both returns false and asks the player to quit.
                Assert.False(SignatureVerifier.IsValid());
            }
            finally
            {
                TestConfig.Set("AppSignature", null);
            }

            Assert.True(PlayerLoop.QuitRequested);
            // The message ends after the colon with nothing appended, whichever signature was
            // configured.
            Assert.Equal(new[] { "Error: Invalid application signature: " }, log);
        }
    }
}
