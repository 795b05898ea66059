/*
 * Tests the PvP backends: which one BackendLocator picks from the config, and full matches on the
 * games service, on Unity multiplayer between two peers of the in-process network, and on the
 * device-local backend. Run advances PlayerLoop frames as a given peer; SecondPeer builds a second
 * MatchManager on peer 1 with its own network-events singleton; Join makes peer 0 host and peer 1
 * join; Answer starts a call and returns what its callback gave after a short run of frames.
 * Config values set through TestConfig are cleared in finally blocks, and ForgetBackend clears
 * BackendLocator's cached choice so every test gets a fresh pick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using App;
using Backends;
using com.bravirex.googleapi;
using Core;
using Tools.GameApi;
using Tools.GoogleApi;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // PvP: the backend BackendLocator picks, and matches played through each backend (the games service, Unity
    // multiplayer between two peers of the in-process network, and the match kept on this device).
    public class PvpTests
    {
        /// <summary>
        /// Gives a fixed team score to a MatchManager for the matchmaking test.
        /// </summary>
        private sealed class Rating : IRatingProvider
        {
            public int TeamScore { get; set; }
        }

        /// <summary>
        /// Runs 60 frames per simulated second as the given peer: for example 6 seconds is 360
        /// frames and 1.5 seconds is 90.
        /// </summary>
        private static void Run(int peer, float seconds)
        {
            PlayerLoop.Peer = peer;
            for (int i = 0; i < seconds * 60; i++)
            {
                PlayerLoop.RunFrame();
            }
        }

        // The second device of the network, with its own MatchManager: the game keeps one network-events object per
        // device (a singleton), so the second device starts without the first one's.
        private static MatchManager SecondPeer()
        {
            // Peer 1 is current while the manager is built, so it belongs to the second device.
            PlayerLoop.Peer = 1;
            ((IDictionary)typeof(ImmortalBehaviour).GetField("_sInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Remove(typeof(UnityPvPApiEvents));
            MatchManager manager = new MatchManager();
            // Switches back to peer 0 so the caller carries on as the first device.
            PlayerLoop.Peer = 0;
            return manager;
        }

        // Peer 0 hosts a match (it finds none for five seconds), then peer 1 finds and joins it; returns the match
        // each side's start answered with.
        private static GameState[] Join(MatchManager host, MatchManager guest)
        {
            GameState[] started = new GameState[2];
            // Six seconds of frames is longer than the five-second search, so the host finds
            // nothing and starts hosting.
            host.StartNewMatchInternal((state, e, random) => started[0] = state, 0, false);
            Run(0, 6f);
            PlayerLoop.Peer = 1;
            // The guest's search runs on peer 1 for 1.5 seconds; an entry of started stays null if
            // its callback has not run by then.
            guest.StartNewMatchInternal((state, e, random) => started[1] = state, 0, false);
            Run(1, 1.5f);
            return started;
        }

        /// <summary>
        /// Returns null when the callback has not fired within the 0.2 seconds of frames run as the
        /// given peer.
        /// </summary>
        private static T Answer<T>(Action<Action<T>> call, int peer = 0) where T : class
        {
            T answer = null;
            PlayerLoop.Peer = peer;
            call(a => answer = a);
            Run(peer, 0.2f);
            return answer;
        }

        // BackendLocator picks once and keeps its pick: a test makes it pick again.
        internal static void ForgetBackend()
        {
            typeof(BackendLocator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // A match as a MatchUpdated listener saw it: state, turn, players and the first byte of its data.
        private static string Seen(GameState state)
        {
            // For example "Active My 2 -" is an active match, on this side's turn, with two
            // players and no payload.
            return state.MatchState + " " + state.TurnState + " " + state.Players.Count + " " + (state.Payload() == null ? "-" : state.Payload()[0].ToString());
        }

        /// <summary>
        /// Only the case with both settings "true" picks MatchManager; in all four cases the picked
        /// backend reports itself as remote.
        /// </summary>
        [Theory]
        [InlineData(null, null, typeof(TurnBasedMultiplayerApi))]
        [InlineData(null, "true", typeof(TurnBasedMultiplayerApi))]
        [InlineData("true", null, typeof(TurnBasedMultiplayerApi))]
        [InlineData("true", "true", typeof(MatchManager))]
        public void BackendLocatorPicksTheGamesServiceUnlessUnityMultiplayerIsForcedAndAllowed(string force, string allow, Type picked)
        {
            PlayerLoop.Reset();
            TestConfig.Set("ForceUnityPvPApi", force);
            TestConfig.Set("AllowUnityMultiplayer", allow);
            try
            {
                ForgetBackend();
                Assert.IsType(picked, BackendLocator.Instance());
                // Settings and the cached pick are restored in finally so later tests start with
                // neither.
                Assert.True(BackendLocator.IsRemote());
            }
            finally
            {
                TestConfig.Set("ForceUnityPvPApi", null);
                TestConfig.Set("AllowUnityMultiplayer", null);
                ForgetBackend();
            }
        }

        [Fact]
        public void AGamesServiceMatchIsPlayedTurnByTurnBetweenTwoAccounts()
        {
            PlayerLoop.Reset();
            GamesService.Reset();
            GamesService.Account ann = new GamesService.Account("ann", "ann@mail.test", "Ann", null), bob = new GamesService.Account("bob", "bob@mail.test", "Bob", null);
            GamesService.DeviceAccount = ann;
            GamesServiceLocator.GetConnection().Connect();
            ForgetBackend();
            ITurnBasedEventSink backend = BackendLocator.Instance();
            GameState started = null, joined = null, updated = null, finished = null, left = null;
            // The first account starts a match and takes a turn with payload 1, which the second
            // account should receive.
            backend.StartNewMatchInternal((state, e, random) => started = state, 0, true);
            backend.TakeTurn(started.Id, new byte[] { 1 }, (state, e) => { });

            GamesService.DeviceAccount = bob;
            GamesServiceLocator.GetConnection().Connect();
            // The second account's start joins the first account's match instead of opening a new
            // one; the assertions check the shared Id and that it is now its turn.
            backend.StartNewMatchInternal((state, e, random) => joined = state, 0, true);
            backend.TakeTurn(joined.Id, new byte[] { 2 }, (state, e) => { });
            GamesService.DeviceAccount = ann;
            GamesServiceLocator.GetConnection().Connect();
            // Subscribed before LoadMatches so the reload reports the match, now holding the
            // second account's payload 2, as updated.
            backend.MatchUpdated += state => updated = state;
            backend.LoadMatches();
            backend.FinishMatchWithResult(started.Id, new byte[] { 3 }, true, true, (state, e) => finished = state);
            backend.FinishMatch(started.Id, (state, e) => { });
            // A new match is left from inside its own start callback, so it ends up canceled and
            // is the only Id the first account still has.
            backend.StartNewMatchInternal((state, e, random) => backend.LeaveMatch(state.Id, (s, e2) => left = s), 0, true);
            string[] annKeeps = backend.GetLoadedMatchesIds();
            // The other player closes the match the first one finished: it leaves his list too.
            GamesService.DeviceAccount = bob;
            GamesServiceLocator.GetConnection().Connect();
            MatchError closing = null;
            // A success has no error, so a code-0 error is made for it, letting a single field
            // record either outcome.
            backend.FinishMatch(started.Id, (state, e) => closing = e ?? new MatchError(state.Id, 0, null));

            Assert.Equal((started.Id, TurnState.My), (joined.Id, joined.TurnState));
            Assert.Equal(new byte[] { 1 }, joined.Payload());
            Assert.Equal((TurnState.My, 2), (updated.TurnState, updated.Payload()[0]));
            Assert.Equal((MatchState.Finished, TurnState.Completed), (finished.MatchState, finished.TurnState));
            Assert.Equal(MatchState.Canceled, left.MatchState);
            Assert.Equal(new[] { left.Id }, annKeeps);
            Assert.Equal(0, closing.Code);
            Assert.False(backend.HasMatches());
        }

        [Fact]
        public void AUnityMultiplayerMatchIsPlayedTurnByTurnBetweenTwoPeers()
        {
            PlayerLoop.Reset();
            MatchManager host = new MatchManager(), guest = SecondPeer();
            List<string> hostSaw = new List<string>(), guestSaw = new List<string>();
            host.MatchUpdated += state => hostSaw.Add(Seen(state));
            guest.MatchUpdated += state => guestSaw.Add(Seen(state));
            GameState[] started = Join(host, guest);
            string id = started[0].Id;
            // The guest moves before the host's first turn, so it gets error code -4.
            MatchError outOfTurn = Answer<MatchError>(done => guest.TakeTurn(id, new byte[] { 9 }, (s, e) => done(e)), 1);
            Answer<GameState>(done => host.TakeTurn(id, new byte[] { 1 }, (s, e) => done(s)));
            Answer<GameState>(done => guest.TakeTurn(id, new byte[] { 2 }, (s, e) => done(s)), 1);
            GameState finished = Answer<GameState>(done => host.FinishMatchWithResult(id, new byte[] { 3 }, true, false, (s, e) => done(s)));
            MatchError closing = Answer<MatchError>(done => guest.FinishMatch(id, (s, e) => done(e ?? new MatchError(id, 0, null))), 1);

            Assert.Equal((id, TurnState.Others, 2), (started[1].Id, started[1].TurnState, started[1].Players.Count));
            Assert.Equal(-4, outOfTurn.Code);
            // The host sees the match start with no payload, then the guest's turn with payload 2.
            Assert.Equal(new[] { "Active My 2 -", "Active My 2 2" }, hostSaw);
            // The guest sees the host's payload 1, then the finished match with payload 3.
            Assert.Equal(new[] { "Active My 2 1", "Finished Completed 2 3" }, guestSaw);
            Assert.Equal(MatchState.Finished, finished.MatchState);
            Assert.Equal(0, closing.Code);
            Assert.False(host.HasMatches() || guest.HasMatches());
        }

        [Fact]
        public void AUnityMatchTheHostLeavesIsCanceledOnTheOtherPeerAndGone()
        {
            PlayerLoop.Reset();
            MatchManager host = new MatchManager(), guest = SecondPeer();
            GameState guestSaw = null;
            guest.MatchUpdated += state => guestSaw = state;
            string id = Join(host, guest)[0].Id;
            // Leaving as host cancels the match; the guest's listener receives the canceled state.
            GameState left = Answer<GameState>(done => host.LeaveMatch(id, (s, e) => done(s)));
            // The match no longer exists for the guest, so a move gets code -2.
            MatchError gone = Answer<MatchError>(done => guest.TakeTurn(id, new byte[0], (s, e) => done(e)), 1);

            Assert.Equal(MatchState.Canceled, left.MatchState);
            Assert.Equal(MatchState.Canceled, guestSaw.MatchState);
            Assert.Equal(-2, gone.Code);
        }

        [Fact]
        public void ALocalMatchIsPlayedInTurnByTheTwoPlayersOfThisDevice()
        {
            PlayerLoop.Reset();
            LocalBackend backend = new LocalBackend();
            List<string> movers = new List<string>();
            // Records who is to move at each update, since both players take turns on this one
            // device.
            backend.MatchUpdated += state => movers.Add(state.CurrentPlayerId());
            GameState match = Answer<GameState>(done => backend.StartNewMatchInternal((s, e, r) => done(s), 0, false));
            Answer<GameState>(done => backend.TakeTurn(match.Id, new byte[] { 1 }, (s, e) => done(s)));
            Answer<GameState>(done => backend.TakeTurn(match.Id, new byte[] { 2 }, (s, e) => done(s)));
            GameState finished = Answer<GameState>(done => backend.FinishMatchWithResult(match.Id, new byte[] { 3 }, true, false, (s, e) => done(s)));
            Answer<GameState>(done => backend.FinishMatch(match.Id, (s, e) => done(s)));
            GameState other = Answer<GameState>(done => backend.StartNewMatchInternal((s, e, r) => done(s), 0, false));
            GameState left = Answer<GameState>(done => backend.LeaveMatch(other.Id, (s, e) => done(s)));

            Assert.Equal(2, match.Players.Count);
            // The first update's mover equals the match label; the next three are this device's
            // client id.
            Assert.Equal(new[] { match.Label(), backend.GetClientId(), backend.GetClientId(), backend.GetClientId() }, movers);
            Assert.Equal((MatchState.Finished, 3), (finished.MatchState, finished.Payload()[0]));
            Assert.Equal(MatchState.Canceled, left.MatchState);
            Assert.False(backend.HasMatches());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AMoveOnAMissingOrFinishedMatchGivesItsErrorCode(bool gamesService)
        {
            PlayerLoop.Reset();
            GamesService.Reset();
            GamesService.DeviceAccount = new GamesService.Account("ann", "ann@mail.test", "Ann", null);
            GamesServiceLocator.GetConnection().Connect();
            // The same account setup serves both cases; it matters only for the games-service
            // backend.
            ITurnBasedEventSink backend = gamesService ? GamesServiceLocator.GetMultiplayer() : new LocalBackend();
            GameState match = Answer<GameState>(done => backend.StartNewMatchInternal((s, e, r) => done(s), 0, false));
            Answer<GameState>(done => backend.FinishMatchWithResult(match.Id, null, true, true, (s, e) => done(s)));
            // -2 answers a move on an unknown match Id, and -3 a stored turn on a finished match.
            MatchError missing = Answer<MatchError>(done => backend.TakeTurn("none", new byte[0], (s, e) => done(e)));
            MatchError finished = Answer<MatchError>(done => backend.StoreTurn(match.Id, new byte[0], (s, e) => done(e)));

            Assert.Equal((-2, -3), (missing.Code, finished.Code));
        }

        // The host's team score travels in its master-server comment; the limit is UnityMultiplayerTeamLevelMaxDiff.
        [Theory]
        [InlineData(1200, 1203, null, true)]
        [InlineData(1200, 1350, null, false)]
        [InlineData(1200, 1350, "-1", true)]
        [InlineData(0, 1350, null, true)]
        public void MatchmakingJoinsOnlyAHostWithinTheTeamLevelLimit(int hostScore, int guestScore, string limit, bool joins)
        {
            // Rows: a gap of 3 joins and a gap of 150 does not under the default limit; "-1" lets
            // the 150 gap join; a host score of 0 joins anyway.
            PlayerLoop.Reset();
            TestConfig.Set("UnityMultiplayerTeamLevelMaxDiff", limit);
            try
            {
                MatchManager host = new MatchManager(), guest = SecondPeer();
                host.SetRatingProvider(new Rating { TeamScore = hostScore });
                guest.SetRatingProvider(new Rating { TeamScore = guestScore });
                GameState[] started = Join(host, guest);
                // Five more seconds take the guest's search past five seconds, so a guest that
                // joined nothing is hosting its own one-player match when checked.
                Run(1, 5f);

                Assert.Equal(joins, started[1].Id == started[0].Id);
                Assert.Equal(joins ? 2 : 1, started[1].Players.Count);
            }
            finally
            {
                TestConfig.Set("UnityMultiplayerTeamLevelMaxDiff", null);
            }
        }
    }
}
