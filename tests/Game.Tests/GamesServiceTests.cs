/*
 * Tests the Play Games calls that go through GamesServiceLocator, whose getters hand out the
 * connection, achievements, leaderboards, gifts, friends and multiplayer objects. Start resets
 * PlayerLoop and the service, sets which account the device holds and can sign it in. Later calls
 * depend on that sign-in, and calls made before it, or on objects built with new, do nothing. The
 * listeners answer before the calls return, so tests add a listener, make the call and remove it
 * in a row. TestConfig keys and the service clock offset are reset in finally blocks. The Game
 * Center test switches the platform to iPhone and clears the locator's probe cache and the PvP
 * backend so both are chosen again, then restores all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App;
using Backends;
using com.bravirex.googleapi;
using Core;
using Tools.GameApi;
using Tools.GoogleApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Google Play Games through the Java bridge (GamesServiceLocator and the Tools.GoogleApi classes over the
    // GamesService stand-in), and Game Center through Unity's Social API.
    public class GamesServiceTests
    {
        private static GamesService.Account Account(string id)
        {
            // The email, display name and image address all derive from the id, so assertions can
            // rebuild them from the id alone.
            return new GamesService.Account(id, id + "@mail.test", "Name " + id, "http://img.test/" + id);
        }

        // A fresh player and service, with the account on the device signed in (or not).
        private static void Start(GamesService.Account account, bool signIn = true)
        {
            PlayerLoop.Reset();
            GamesService.Reset();
            GamesService.DeviceAccount = account;
            // Connect completes before it returns, so the account is signed in as soon as Start
            // ends.
            if (signIn)
            {
                GamesServiceLocator.GetConnection().Connect();
            }
        }

        private static AchievementList Sync(AchievementList local)
        {
            // SyncAchievements answers through the synced listener before it returns, so the
            // result can be read right away; the listener is then removed from the object
            // GetAchievements hands out.
            AchievementList synced = null;
            Action<AchievementList> listener = list => synced = list;
            GamesServiceLocator.GetAchievements().AddSyncedListener(listener);
            GamesServiceLocator.GetAchievements().SyncAchievements(local);
            GamesServiceLocator.GetAchievements().RemoveSyncedListener(listener);
            return synced;
        }

        [Fact]
        public void SigningInAndOutRaisesTheConnectionChanges()
        {
            // Started signed out, so the listeners below see the first connect.
            Start(Account("ann"), false);
            ConnectionApi connection = GamesServiceLocator.GetConnection();
            List<string> events = new List<string>();
            Action connected = () => events.Add("connected"), disconnected = () => events.Add("disconnected");
            Action<ConnectionChangedMessage> changed = m => events.Add("changed " + m.IsConnected());
            connection.AddConnectedListener(connected);
            connection.AddDisconnectedListener(disconnected);
            connection.AddStateChangedListener(changed);
            try
            {
                connection.Connect();
                Assert.True(connection.IsServiceConnected());
                // Connecting turns autoconnect on, and disconnecting turns it off again.
                Assert.True(connection.IsAutoconnectEnabled());
                Assert.Equal("Name ann", GamesServiceLocator.GetPlus().PersonName());
                Assert.Equal("ann@mail.test", GamesServiceLocator.GetPlus().AccountName());

                connection.Disconnect();
                Assert.False(connection.IsServiceConnected());
                Assert.False(connection.IsAutoconnectEnabled());
                // Each change raises its own connected or disconnected event before the general
                // state-changed one, which carries the new state.
                Assert.Equal(new[] { "connected", "changed True", "disconnected", "changed False" }, events);
            }
            finally
            {
                // Removed in finally so a failed assertion still detaches them.
                connection.RemoveConnectedListener(connected);
                connection.RemoveDisconnectedListener(disconnected);
                connection.RemoveStateChangedListener(changed);
            }
        }

        [Fact]
        public void UnlockedAndIncrementedAchievementsComeBackMergedWithTheGamesList()
        {
            Start(Account("ann"));
            AchievementsApi achievements = GamesServiceLocator.GetAchievements();
            achievements.UnlockAchievement("first_win");
            achievements.IncrementAchievement("kills", 3);
            // Increments add up to 5 steps; the synced list keeps 5 even though the local entry
            // says 4, so the service's count wins.
            achievements.IncrementAchievement("kills", 2);
            AchievementList local = new AchievementList();
            local.Entries["kills"] = new AchievementList.AchievementEntry { Id = "kills", Title = "Kills", Steps = 4 };
            local.Entries["rich"] = new AchievementList.AchievementEntry { Id = "rich", Title = "Rich", Unlocked = true, Hidden = true };

            AchievementList synced = Sync(local);

            // The merge is the union of the service's ids and the local ids: first_win comes only
            // from the service, so it has no title, while kills takes the local title with the
            // service's steps.
            Assert.Equal(new[] { "first_win", "kills", "rich" }, synced.Entries.Keys.OrderBy(k => k));
            Assert.True(synced.Entries["first_win"].Unlocked);
            Assert.Null(synced.Entries["first_win"].Title);
            Assert.Equal(5, synced.Entries["kills"].Steps);
            // Reaching 5 steps does not mark kills unlocked here.
            Assert.False(synced.Entries["kills"].Unlocked);
            Assert.Equal("Kills", synced.Entries["kills"].Title);
            // An entry known only locally keeps both of its flags.
            Assert.True(synced.Entries["rich"].Unlocked && synced.Entries["rich"].Hidden);
            achievements.ShowAchievementsView();
            Assert.Equal("achievements", GamesService.ShownView);
        }

        [Fact]
        public void APostedScoreShowsOnTheLeaderboardAsThePlayersBest()
        {
            Start(Account("ann"));
            // The leaderboard id is read from config, so it must be set before SubmitScore.
            TestConfig.Set("GooglePlayLeadersboardId", "board.main");
            try
            {
                LeadersboardsApi leaderboards = GamesServiceLocator.GetLeaderboards();
                leaderboards.SubmitScore(120);
                // The lower 90 does not replace 120: the board keeps the player's best.
                leaderboards.SubmitScore(90);
                leaderboards.ShowExplicitLeaderboard();

                Assert.Equal("leaderboard board.main", GamesService.ShownView);
                // Scores are kept by board id, then by account id.
                Assert.Equal(120, GamesService.Leaderboards["board.main"]["ann"]);
            }
            finally
            {
                TestConfig.Set("GooglePlayLeadersboardId", null);
            }
        }

        [Fact]
        public void AGiftIsSentListedAndAcceptedOnce()
        {
            GamesService.Account ann = Account("ann"), bob = Account("bob");
            Start(ann);
            // Gifts are off unless this config key is "true".
            TestConfig.Set("GiftsSupported", "true");
            List<GiftsMessage> received = new List<GiftsMessage>();
            int sent = 0, startRequests = 0;
            Action<GiftsMessage> onGifts = received.Add;
            Action onSent = () => sent++, onStartRequests = () => startRequests++;
            GiftsApi gifts = GamesServiceLocator.GetGifts();
            gifts.AddGiftsListener(onGifts);
            gifts.AddSentListener(onSent);
            gifts.AddStartRequestsListener(onStartRequests);
            try
            {
                gifts.SendGift("bob", "coins:50");
                // The sent listener fires at once, before any recipient connects.
                Assert.Equal(1, sent);
                // The player follows the device account at connect time, so switching to bob takes
                // a disconnect, a new device account and a connect.
                GamesServiceLocator.GetConnection().Disconnect();
                GamesService.DeviceAccount = bob;
                GamesServiceLocator.GetConnection().Connect();
                // RequestCount is zeroed so only this check is counted; bob has one pending
                // request from ann, which also fires the start-requests listener once.
                gifts.RequestCount = 0;
                gifts.CheckStartRequests();
                Assert.Equal(1, gifts.RequestCount);
                Assert.Equal(1, startRequests);

                gifts.ShowInbox();
                // Each ShowInbox or AcceptRequests call delivers a new message to the gifts
                // listener, so received[0], [1] and [2] follow inbox, accept, inbox.
                GiftsMessage.GiftEntry listed = Assert.Single(received[0].Gifts.Values);
                Assert.Equal(("ann", "coins:50", true), (listed.Sender, listed.Payload, listed.IsNew));
                // A gift lasts 14 days, 14 * 86400 = 1209600 seconds; up to 60 seconds are allowed
                // for the time since sending.
                Assert.InRange(listed.SecondsRemaining(), 14 * 86400 - 60, 14 * 86400);
                gifts.AcceptRequests(listed.RequestId);
                GiftsMessage.GiftEntry accepted = Assert.Single(received[1].Gifts.Values);
                // Accepting answers with the accepted gifts, no longer marked new, and removes
                // them from the inbox.
                Assert.Equal((listed.RequestId, "coins:50", false), (accepted.RequestId, accepted.Payload, accepted.IsNew));
                gifts.ShowInbox();
                Assert.Empty(received[2].Gifts);
            }
            finally
            {
                gifts.RemoveGiftsListener(onGifts);
                gifts.RemoveSentListener(onSent);
                gifts.RemoveStartRequestsListener(onStartRequests);
                TestConfig.Set("GiftsSupported", null);
            }
        }

        [Fact]
        public void AGiftThatExpiredBeforeItWasAcceptedIsRefused()
        {
            Start(Account("ann"));
            TestConfig.Set("GiftsSupported", "true");
            List<GiftsMessage> received = new List<GiftsMessage>();
            Action<GiftsMessage> onGifts = received.Add;
            GiftsApi gifts = GamesServiceLocator.GetGifts();
            gifts.AddGiftsListener(onGifts);
            try
            {
                gifts.SendGift("ann", "old");
                // ClockOffset moves the service clock forward, so "old" is sent at day 0 and "new"
                // at day 10.
                GamesService.ClockOffset = TimeSpan.FromDays(10);
                gifts.SendGift("ann", "new");
                gifts.ShowInbox();
                Assert.Equal(2, received[0].Gifts.Count);
                // At day 15 "old" is 15 days old, past the 14-day life, while "new" is only 5 days
                // old.
                GamesService.ClockOffset = TimeSpan.FromDays(15);

                // Request ids joined with commas are accepted in one call; the expired one is
                // dropped, so only "new" comes back.
                gifts.AcceptRequests(string.Join(",", received[0].Gifts.Keys));

                Assert.Equal("new", Assert.Single(received[1].Gifts.Values).Payload);
                gifts.ShowInbox();
                // The refused gift is gone from the inbox as well.
                Assert.Empty(received[2].Gifts);
            }
            finally
            {
                gifts.RemoveGiftsListener(onGifts);
                TestConfig.Set("GiftsSupported", null);
                GamesService.ClockOffset = TimeSpan.Zero;
            }
        }

        [Fact]
        public void FriendsLoadIntoThePlusFriendsView()
        {
            GamesService.Account ann = Account("ann");
            // Friends are set on the account before Start, so they exist when it signs in.
            ann.Friends.Add(Account("bob"));
            ann.Friends.Add(Account("cid"));
            Start(ann);
            PlusApi plus = GamesServiceLocator.GetPlus();
            IFriendsView<FriendInfo> heard = null;
            Action<IFriendsView<FriendInfo>> listener = view => heard = view;
            plus.AddFriendsListener(listener);

            plus.LoadFriends();
            plus.RemoveFriendsListener(listener);

            Assert.True(plus.AreFriendsLoaded());
            // The listener receives the same view object that GetFriendsView returns.
            Assert.Same(plus.GetFriendsView(), heard);
            Assert.Equal(2, heard.Count);
            // Friends keep the order they were added in, so index 1 is cid.
            Assert.Equal(("cid", "Name cid", "http://img.test/cid"), (heard[1].Id, heard[1].DisplayName, heard[1].ImageUrl));
        }

        [Fact]
        public void GameCenterAuthenticatesReportsAndReadsProgressBack()
        {
            PlayerLoop.Reset();
            // The player's data folder points into the temp directory for this test.
            PlayerLoop.DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "games-service-tests");
            TestConfig.Set("GameCenterLeadersboardId", "gc.board");
            // An iPhone has no Java side: the game's probe finds no games service, so PvP stays on this device.
            PlayerLoop.Platform = RuntimePlatform.IPhonePlayer;
            // This private static field caches the locator's probe; nulling it makes the next
            // lookup probe again under the iPhone platform, and nulling it again in finally makes
            // later tests probe as Android.
            FieldInfo available = typeof(GamesServiceLocator).GetField("available", BindingFlags.NonPublic | BindingFlags.Static);
            available.SetValue(null, null);
            // Dropping the cached backend makes BackendLocator choose again after the probe.
            PvpTests.ForgetBackend();
            try
            {
                Assert.IsType<LocalBackend>(BackendLocator.Instance());
                int answers = 0;
                // Authenticate answers once and before it returns.
                GameCenter.Instance.Authenticate(() => answers++);
                Assert.Equal(1, answers);
                Assert.True(GameCenter.Instance.IsSignedIn);
                Assert.False(GameCenter.Instance.IsAuthenticating);

                GameCenter.Instance.ReportProgress("gc_win");
                GameCenter.Instance.ReportScore(500);
                IScore[] scores = null;
                Social.LoadScores("gc.board", s => scores = s);
                // The score lands on the board named by GameCenterLeadersboardId.
                Assert.Equal(500, Assert.Single(scores).value);

                // Earned on the platform only: comes back to be earned here; earned here only: reported to it.
                Social.ReportProgress("grp.gc_half", 50.0, ok => { });
                AchievementList awards = new AchievementList();
                awards.Entries["gc_win"] = new AchievementList.AchievementEntry { Id = "gc_win" };
                awards.Entries["gc_half"] = new AchievementList.AchievementEntry { Id = "gc_half", Hidden = true };
                AchievementList synced = null;
                Action<AchievementList> listener = list => synced = list;
                GameCenter.Instance.Achievements += listener;
                GameCenter.Instance.LoadAchievementProgress(awards);
                // Unsubscribed right after the call, because the event has already fired by then.
                GameCenter.Instance.Achievements -= listener;

                // The synced list holds only gc_win, and that entry comes back with Hidden set.
                Assert.True(Assert.Single(synced.Entries.Values).Hidden);
                Assert.Equal("gc_win", synced.Entries.Keys.Single());
                IAchievement[] platform = null;
                Social.LoadAchievements(a => platform = a);
                Assert.True(platform.Single(a => a.id == "grp.gc_half").completed);
            }
            finally
            {
                TestConfig.Set("GameCenterLeadersboardId", null);
                // The platform, the probe cache and the backend are all restored so later tests
                // run as Android.
                PlayerLoop.Platform = RuntimePlatform.Android;
                available.SetValue(null, null);
                PvpTests.ForgetBackend();
            }
        }

        [Fact]
        public void CallsBeforeSignInAndOnTheJavalessObjectsDoNothing()
        {
            Start(Account("ann"), false);
            // While signed out, the unlock is dropped, the friends load never answers, and
            // TakeTurn reports code -1 with the match id.
            GamesServiceLocator.GetAchievements().UnlockAchievement("early");
            int friendAnswers = 0;
            Action<IFriendsView<FriendInfo>> listener = view => friendAnswers++;
            GamesServiceLocator.GetPlus().AddFriendsListener(listener);
            GamesServiceLocator.GetPlus().LoadFriends();
            GamesServiceLocator.GetPlus().RemoveFriendsListener(listener);
            MatchError error = null;
            GamesServiceLocator.GetMultiplayer().TakeTurn("m", new byte[0], (state, e) => error = e);
            Assert.Equal(0, friendAnswers);
            Assert.Equal(("m", -1), (error.MatchId, error.Code));

            // Objects made with new rather than taken from the locator do nothing when called, and
            // AccountName gives null.
            new AchievementsApi().UnlockAchievement("early");
            new AchievementsApi().SyncAchievements(new AchievementList());
            new GiftsApi().ShowInbox();
            new PlusApi().LoadFriends();
            Assert.Null(new PlusApi().AccountName());

            GamesServiceLocator.GetConnection().Connect();
            // The early unlock was not kept: after connecting, syncing an empty local list gives
            // no entries.
            Assert.Empty(Sync(new AchievementList()).Entries);
        }

        [Fact]
        public void ASignInWithNoAccountOnTheDeviceFails()
        {
            // With no device account, Connect fails with SIGN_IN_REQUIRED to the failure listener
            // and stays disconnected.
            Start(null, false);
            ConnectionApi connection = GamesServiceLocator.GetConnection();
            string failure = null;
            Action<string> listener = message => failure = message;
            connection.AddConnectionFailedListener(listener);

            connection.Connect();
            connection.RemoveConnectionFailedListener(listener);

            Assert.Equal("SIGN_IN_REQUIRED", failure);
            Assert.False(connection.IsServiceConnected());
        }

        [Fact]
        public void AMatchStartsTakesATurnLoadsBackAndRefusesAMoveOutOfTurn()
        {
            Start(Account("ann"));
            TurnBasedMultiplayerApi multiplayer = GamesServiceLocator.GetMultiplayer();
            GameState started = null, moved = null;
            MatchError wrongTurn = null;
            // The start callback runs before the call returns, so started is set before TakeTurn
            // uses its Id.
            multiplayer.StartNewMatchInternal((state, e, random) => started = state, 0, true);
            multiplayer.TakeTurn(started.Id, new byte[] { 7 }, (state, e) => moved = state);
            // The first turn hands the move to the others and raises the version to 1, so a second
            // move by ann is out of turn and gets code -4.
            multiplayer.TakeTurn(started.Id, new byte[] { 8 }, (state, e) => wrongTurn = e);

            Assert.Equal(TurnState.My, started.TurnState);
            Assert.Equal((TurnState.Others, 1), (moved.TurnState, moved.Version));
            Assert.Equal(-4, wrongTurn.Code);
            // The match read back holds the last turn's bytes and is the only loaded match.
            GameState loaded = multiplayer.GetMatchInfo(started.Id);
            Assert.Equal(new byte[] { 7 }, loaded.Payload());
            Assert.Equal(new[] { started.Id }, multiplayer.GetLoadedMatchesIds());
            Assert.Equal("Name ann", loaded.FindPlayer("ann").Name);
        }
    }
}
