// Stand-in for the Java side of the games-service plug-in, com.bravirex.googleapi.GamesService, and the Google Play
// Games services behind it. The service's state is kept in memory: the signed-in account (each account holds its
// friends and achievements), leaderboard scores, gift requests and turn-based matches. getXxxControls() hands
// Core.JavaApiBase one controls object per API. Answers go back as UnitySendMessage sends them: GameObject.SendMessage
// on "Tools.GoogleApi.ApiCallbackHandler", with base64 messages in App.BinaryBuffer's layout (int32 little-endian;
// a string is its UTF-8 length then the bytes, -1 for null). The plug-in's views are not drawn: ShownView names the
// last one opened. The host (a test) sets the device's account and may run the service's clock ahead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace com.bravirex.googleapi
{
    public class GamesService
    {
        // A Google account as the service knows it.
        public sealed class Account
        {
            public readonly string Id, Email, Name, ImageUrl;
            public readonly List<Account> Friends = new List<Account>();
            internal readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

            public Account(string id, string email, string name, string imageUrl)
            {
                Id = id;
                Email = email;
                Name = name;
                ImageUrl = imageUrl;
            }
        }

        internal sealed class Achievement
        {
            public string Id, Title;
            public bool Unlocked, Hidden;
            public int Steps;
        }

        private sealed class Gift
        {
            public string Id, Sender, Recipient, Payload;
            public DateTime Expiry;
        }

        // A two-player match. Turn is the player to move; null while the second seat waits for auto-match.
        private sealed class Match
        {
            public string Id;
            public int Variant, Version, State;
            public bool Finished;
            public byte[] Data;
            public Account Turn;
            public readonly List<Account> Players = new List<Account>();
            // The players who closed the match: it has left their lists.
            public readonly List<Account> Closed = new List<Account>();
        }

        private const string Receiver = "Tools.GoogleApi.ApiCallbackHandler";
        private const int Active = 0, Canceled = 1, Finished = 2;
        private static readonly TimeSpan GiftLifetime = TimeSpan.FromDays(14);

        // The Google account on the device; null: none, so sign-in fails.
        public static Account DeviceAccount;
        // How far the service's clock runs ahead of this machine's.
        public static TimeSpan ClockOffset;
        public static string ShownView;
        // Best score per leaderboard id and player id.
        public static readonly Dictionary<string, Dictionary<string, long>> Leaderboards = new Dictionary<string, Dictionary<string, long>>();

        private static Account player;
        private static bool autoconnect;
        private static readonly List<Gift> gifts = new List<Gift>();
        private static readonly List<Match> matches = new List<Match>();

        // Back to a fresh service: no account on the device, nobody signed in, no scores, gifts or matches.
        public static void Reset()
        {
            DeviceAccount = player = null;
            autoconnect = false;
            ClockOffset = TimeSpan.Zero;
            ShownView = null;
            Leaderboards.Clear();
            gifts.Clear();
            matches.Clear();
        }

        public static void launchMarket() { ShownView = "market"; }
        public static ConnectionControls getConnectionApiControls() { return new ConnectionControls(); }
        public static AchievementsControls getAchievementsApiControls() { return new AchievementsControls(); }
        public static LeadersboardsControls getLeadersboardsApiControls() { return new LeadersboardsControls(); }
        public static GiftsControls getGiftsApiControls() { return new GiftsControls(); }
        public static PlusControls getPlusApiControls() { return new PlusControls(); }
        public static TurnBasedMultiplayerControls getTurnBasedMultiplayerApiControls() { return new TurnBasedMultiplayerControls(); }

        public sealed class ConnectionControls
        {
            public void connect()
            {
                player = DeviceAccount;
                autoconnect = player != null;
                Send("OnConnectionChanged", player != null ? new Message().Int(1).Int(0) : new Message().Int(0).Int(1).Str("SIGN_IN_REQUIRED"));
            }

            public void disconnect()
            {
                player = null;
                autoconnect = false;
                Send("OnConnectionChanged", new Message().Int(0).Int(0));
            }

            public bool isServiceConnected() { return player != null; }
            // Sign-in answers at once here, so it is never under way.
            public bool isServiceConnecting() { return false; }
            public bool isAutoconnectEnabled() { return autoconnect; }
        }

        public sealed class AchievementsControls
        {
            // Takes in what the game has earned (unlocks and steps only ever grow) and answers with the player's list.
            public void syncAchievements(string data)
            {
                if (!SignedIn("syncAchievements"))
                {
                    return;
                }
                BinaryReader reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(data)));
                for (int count = reader.ReadInt32(), i = 0; i < count; i++)
                {
                    Achievement known = Find(ReadString(reader));
                    known.Title = ReadString(reader);
                    known.Unlocked |= reader.ReadInt32() != 0;
                    known.Steps = Math.Max(known.Steps, reader.ReadInt32());
                    known.Hidden = reader.ReadInt32() != 0;
                }
                Message answer = new Message().Int(player.achievements.Count);
                foreach (Achievement a in player.achievements.Values)
                {
                    answer.Str(a.Id).Str(a.Title).Bool(a.Unlocked).Int(a.Steps).Bool(a.Hidden);
                }
                Send("AchievementsSyncEvent", answer);
            }

            public void incrementAchievement(string id, int steps)
            {
                if (SignedIn("incrementAchievement"))
                {
                    Find(id).Steps += steps;
                }
            }

            public void unlockAchievement(string id)
            {
                if (SignedIn("unlockAchievement"))
                {
                    Find(id).Unlocked = true;
                }
            }

            public void showAchievementsView() { Show("achievements"); }

            private static Achievement Find(string id)
            {
                Achievement achievement;
                if (!player.achievements.TryGetValue(id, out achievement))
                {
                    player.achievements[id] = achievement = new Achievement { Id = id };
                }
                return achievement;
            }
        }

        public sealed class LeadersboardsControls
        {
            // A leaderboard keeps each player's best (highest) score.
            public void updateLeadersboard(string id, int score)
            {
                if (!SignedIn("updateLeadersboard"))
                {
                    return;
                }
                Dictionary<string, long> board;
                if (!Leaderboards.TryGetValue(id, out board))
                {
                    Leaderboards[id] = board = new Dictionary<string, long>();
                }
                long best;
                if (!board.TryGetValue(player.Id, out best) || score > best)
                {
                    board[player.Id] = score;
                }
            }

            public void showExplictLeadersboardView(string id) { Show("leaderboard " + id); }
            public void showLeadersboardView() { Show("leaderboards"); }
        }

        public sealed class GiftsControls
        {
            public void sendGift(string recipient, string payload)
            {
                if (SignedIn("sendGift"))
                {
                    gifts.Add(new Gift { Id = Guid.NewGuid().ToString("N"), Sender = player.Id, Recipient = recipient, Payload = payload, Expiry = Now() + GiftLifetime });
                    Send("GiftsSentEvent", "");
                }
            }

            // The inbox lists the player's pending requests, marked new (not yet accepted).
            public void showInbox()
            {
                if (Show("inbox"))
                {
                    Send("GiftRequestEvent", GiftList(Pending(), true));
                }
            }

            // Accepts requests by id (comma-separated) and answers with those accepted. An expired request is refused:
            // it leaves the inbox without being accepted.
            public void acceptRequests(string requestIds)
            {
                if (!SignedIn("acceptRequests"))
                {
                    return;
                }
                string[] ids = requestIds.Split(',');
                List<Gift> accepted = Pending().Where(g => ids.Contains(g.Id)).ToList();
                gifts.RemoveAll(g => g.Recipient == player.Id && ids.Contains(g.Id));
                Send("GiftRequestEvent", GiftList(accepted, false));
            }

            public void checkStartRequests()
            {
                if (SignedIn("checkStartRequests"))
                {
                    Send("RequestCountEvent", Pending().Count.ToString());
                }
            }

            private static List<Gift> Pending()
            {
                DateTime now = Now();
                return gifts.Where(g => g.Recipient == player.Id && g.Expiry > now).ToList();
            }

            // Each gift: sender, request id, new, payload, special (a wish, never sent here), seconds left.
            private static Message GiftList(List<Gift> list, bool isNew)
            {
                Message message = new Message().Int(list.Count);
                foreach (Gift g in list)
                {
                    message.Str(g.Sender).Str(g.Id).Bool(isNew).Str(g.Payload).Bool(false).Int((int)(g.Expiry - Now()).TotalSeconds);
                }
                return message;
            }
        }

        public sealed class PlusControls
        {
            public string accountName() { return player == null ? null : player.Email; }
            public string personName() { return player == null ? null : player.Name; }

            public void getFriends()
            {
                if (!SignedIn("getFriends"))
                {
                    return;
                }
                Message message = new Message().Int(player.Friends.Count);
                foreach (Account friend in player.Friends)
                {
                    message.Str(friend.Id).Str(friend.Name).Str(friend.ImageUrl);
                }
                Send("OnPlusFriendsLoaded", message);
            }
        }

        // Two-player matches made by auto-match (no invitations). Requests on a match check what MatchManager checks,
        // with its codes: -2 not found, -3 not active, -4 not this player's turn; before sign-in no request is made.
        public sealed class TurnBasedMultiplayerControls
        {
            // The matches are kept here in memory: there is no PvP server to reach, and no rating to match by.
            public void setPvPServerUrl(string url) { }
            public void sendSelfData(int value) { }
            public void writeDebug(string message) { Debug.Log("GamesService: " + message); }

            public string getSelfPlayerId() { return player == null ? null : player.Id; }
            public bool hasMatches() { return Mine().Any(); }
            public string[] getLoadedMatchesIds() { return player == null ? null : Mine().Select(m => m.Id).ToArray(); }

            public byte[] getMatchInfo(string matchId)
            {
                Match match = Mine().FirstOrDefault(m => m.Id == matchId);
                return match == null ? null : State(match).ToArray();
            }

            public int getInvitationsCount() { return 0; }
            public byte[] getInvitations() { return new Message().Int(0).ToArray(); }

            public void loadInvites()
            {
                if (SignedIn("loadInvites"))
                {
                    Send("OnTurnBasedMultiplayerInvitationLoaded", "");
                }
            }

            public void selectInvite() { Send("OnTurnBasedMultiplayerAcceptInviteFailed", Error(null, -2, "No invitation")); }

            public bool declineInvitation(string invitationId)
            {
                if (player == null)
                {
                    return false;
                }
                Send("OnTurnBasedMultiplayerInvitationLoadFailed", Error(invitationId, -2, "Invitation with id = " + invitationId + " not found"));
                return true;
            }

            public void loadMatches()
            {
                if (!SignedIn("loadMatches"))
                {
                    return;
                }
                foreach (Match match in Mine())
                {
                    Send("OnTurnBasedMultiplayerApiMatchUpdate", State(match));
                }
                Send("OnTurnBasedMultiplayerMatchesLoaded", "");
            }

            public void startNewMatch(int variant) { Start(variant, false); }
            // A random start takes the open seat of another player's match of the same variant, or opens a match.
            public void startNewMatchRandom(int variant) { Start(variant, true); }

            public bool takeTurn(string matchId, byte[] data)
            {
                return Request(matchId, true, "OnTurnBasedMatchUpdateTurnOk", "OnTurnBasedMatchUpdateTurnFailed", m =>
                {
                    m.Data = data;
                    m.Version++;
                    m.Turn = m.Players.FirstOrDefault(p => p != player);
                });
            }

            // Saves the match data without passing the turn.
            public bool storeTurn(string matchId, byte[] data)
            {
                return Request(matchId, true, "OnTurnBasedMatchUpdateTurnOk", "OnTurnBasedMatchUpdateTurnFailed", m =>
                {
                    m.Data = data;
                    m.Version++;
                });
            }

            // The result (won) is the service's to rank; the match carries only its last data.
            public bool finishMatchWithResult(string matchId, byte[] data, bool won, bool finished)
            {
                return Request(matchId, true, "OnTurnBasedMatchFinishOk", "OnTurnBasedMatchFinishFailed", m =>
                {
                    m.Data = data;
                    m.Version++;
                    m.Finished = finished;
                    End(m, Finished);
                });
            }

            // Finishes an active match, or closes one the other player finished; either way it leaves the caller's list.
            public bool finishMatch(string matchId)
            {
                return Request(matchId, false, "OnTurnBasedMatchFinishOk", "OnTurnBasedMatchFinishFailed", m =>
                {
                    End(m, Finished);
                    m.Closed.Add(player);
                }, true);
            }

            public bool leaveMatch(string matchId)
            {
                return Request(matchId, false, "OnTurnBasedMatchLeaveOk", "OnTurnBasedMatchLeaveFailed", m => End(m, Canceled));
            }

            public bool cancelMatch(string matchId)
            {
                return Request(matchId, false, "OnTurnBasedMultiplayerMatchCancelOk", "OnTurnBasedMultiplayermatchCancelFailed", m => End(m, Canceled));
            }

            private static void Start(int variant, bool random)
            {
                if (player == null)
                {
                    Send(random ? "OnTurnBasedMultiplayerSelectPlayerFailed" : "OnTurnBasedMultiplayerNewMatchStartFailed", Error(null, -10, "Not signed in"));
                    return;
                }
                Match match = !random ? null : matches.FirstOrDefault(m => m.State == Active && m.Variant == variant && m.Turn == null && m.Players.Count == 1 && m.Players[0] != player);
                if (match == null)
                {
                    matches.Add(match = new Match { Id = Guid.NewGuid().ToString("N"), Variant = variant });
                }
                match.Players.Add(player);
                match.Turn = player;
                if (!random)
                {
                    Send("OnTurnBasedMultiplayerSelectPlayerOk", "");
                }
                Send("OnTurnBasedMultiplayerNewMatchStarted", State(match));
            }

            private static bool Request(string matchId, bool myTurn, string ok, string failed, Action<Match> change, bool finishedToo = false)
            {
                if (player == null)
                {
                    return false;
                }
                Match match = Mine().FirstOrDefault(m => m.Id == matchId);
                if (match == null)
                {
                    Send(failed, Error(matchId, -2, "Match with id = " + matchId + " not found"));
                }
                else if (match.State != Active && !(finishedToo && match.State == Finished))
                {
                    Send(failed, Error(matchId, -3, "Match with id = " + matchId + " not Active"));
                }
                else if (myTurn && match.Turn != player)
                {
                    Send(failed, Error(matchId, -4, "Wrong turn"));
                }
                else
                {
                    change(match);
                    Send(ok, State(match));
                }
                return true;
            }

            private static void End(Match match, int state)
            {
                match.State = state;
                match.Turn = null;
            }

            private static IEnumerable<Match> Mine()
            {
                return matches.Where(m => m.Players.Contains(player) && !m.Closed.Contains(player));
            }

            // Backends.GameState as the signed-in player sees it: id, match state, turn state (0 mine, 1 others',
            // 2 completed), version, player version, the players (id, then name, detail, extra), data, the player to
            // move, the label (the other player) and the finished flag.
            private static Message State(Match m)
            {
                Message message = new Message().Str(m.Id).Int(m.State).Int(m.State != Active ? 2 : m.Turn == player ? 0 : 1).Int(m.Version).Int(m.Players.Count).Int(m.Players.Count);
                foreach (Account p in m.Players)
                {
                    message.Str(p.Id).Str(p.Name).Str(null).Str(null);
                }
                Account other = m.Players.FirstOrDefault(p => p != (m.Turn ?? player));
                return message.Bytes(m.Data).Str(m.Turn == null ? null : m.Turn.Id).Str(other == null ? null : other.Id).Bool(m.Finished);
            }

            // Backends.MatchError: match id, code, message.
            private static Message Error(string matchId, int code, string text)
            {
                return new Message().Str(matchId).Int(code).Str(text);
            }
        }

        private static DateTime Now()
        {
            return DateTime.Now + ClockOffset;
        }

        // Calls that need a signed-in player are dropped before sign-in, with a warning.
        private static bool SignedIn(string call)
        {
            if (player == null)
            {
                Debug.LogWarning("GamesService." + call + ": not signed in");
            }
            return player != null;
        }

        private static bool Show(string view)
        {
            if (SignedIn("show " + view))
            {
                ShownView = view;
            }
            return player != null;
        }

        private static void Send(string method, Message message)
        {
            Send(method, message.ToString());
        }

        private static void Send(string method, string data)
        {
            GameObject receiver = GameObject.Find(Receiver);
            if (receiver == null)
            {
                Debug.Log("GamesService: " + Receiver + " not found for " + method);
                return;
            }
            receiver.SendMessage(method, data);
        }

        private static string ReadString(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return length < 0 ? null : Encoding.UTF8.GetString(reader.ReadBytes(length));
        }

        // A message in App.BinaryBuffer's layout (BinaryWriter writes int32 little-endian).
        private sealed class Message
        {
            private readonly BinaryWriter writer = new BinaryWriter(new MemoryStream());

            public Message Int(int value)
            {
                writer.Write(value);
                return this;
            }

            public Message Bool(bool value)
            {
                return Int(value ? 1 : 0);
            }

            public Message Str(string value)
            {
                return Bytes(value == null ? null : Encoding.UTF8.GetBytes(value));
            }

            public Message Bytes(byte[] value)
            {
                writer.Write(value == null ? -1 : value.Length);
                if (value != null)
                {
                    writer.Write(value);
                }
                return this;
            }

            public byte[] ToArray()
            {
                return ((MemoryStream)writer.BaseStream).ToArray();
            }

            public override string ToString()
            {
                return Convert.ToBase64String(ToArray());
            }
        }
    }
}
