/*
 * Wraps a Java turn-based multiplayer object in C# calls and callback delegates. Outgoing requests
 * go by Java method name through the JavaApiBase helpers CallVoid, CallTyped and CallForArray.
 * Results come back later through the internal On* methods, and each of those invokes exactly one
 * delegate field. Callers attach to those fields through events and Add/Remove method pairs; the
 * body of each pair, not its name, decides which field it writes (AddInviteListChangedHandler, for
 * example, feeds matchCanceled). The nested operation classes turn one request and its result and
 * error delegates into a single callback: they subscribe, make the call, and unsubscribe on the
 * first result, error or synchronous failure.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using App;
using Backends;
using Core;

namespace Tools.GoogleApi
{
    /// <summary>
    /// One instance holds every result and error delegate, so all operations and outside handlers
    /// started through it share the same delegate fields.
    /// </summary>
    public class TurnBasedMultiplayerApi : JavaApiBase, ITurnBasedEventSink
    {
        /// <summary>
        /// Turns one turn submission into one callback. TakeTurn and StoreTurn both use it, and in
        /// both cases it waits only on takeTurnResult and takeTurnError, because those are the only
        /// delegates it subscribes to.
        /// </summary>
        public class TakeTurnOperation
        {
            /// <summary>
            /// Set by Start and read again by Complete to unsubscribe, so Start must run before any
            /// handler can fire.
            /// </summary>
            private TurnBasedMultiplayerApi api;
            private Action<GameState, MatchError> callback;

            public TakeTurnOperation()
            {
            }

            /// <summary>
            /// The handlers are attached before the Java call; attaching them afterwards would lose
            /// any result raised during the call. When the call returns false, the callback runs
            /// before Start returns, still on the caller's stack.
            /// </summary>
            public void Start(TurnBasedMultiplayerApi owner, string method, string matchId, byte[] data, Action<GameState, MatchError> onDone)
            {
                api = owner;
                callback = onDone;
                // Nothing but these delegates held by api refers to the operation, and they keep
                // it alive until Complete removes them.
                api.takeTurnResult += new Action<GameState>(this.OnResult);
                this.api.takeTurnError += new Action<MatchError>(this.OnError);
                // A false return produces a locally built MatchError that carries matchId, and no
                // Java event is awaited.
                if (!this.api.CallTurnMethod(method, matchId, data))
                {
                    this.Complete(null, new MatchError(matchId, -1, null));
                }
            }

            /// <summary>
            /// Any takeTurnResult raised while this operation is subscribed completes it, even one
            /// that belongs to another turn in flight. Two concurrent turns therefore both complete
            /// on the first event.
            /// </summary>
            private void OnResult(GameState state)
            {
                this.Complete(state, null);
            }

            private void OnError(MatchError error)
            {
                this.Complete(null, error);
            }

            /// <summary>
            /// Removing freshly created delegates works because delegate equality compares target
            /// and method, so these lines remove exactly the handlers that Start added.
            /// Unsubscribing before the callback stops a later event from calling it a second time.
            /// A null callback just skips notification.
            /// </summary>
            private void Complete(GameState state, MatchError error)
            {
                this.api.takeTurnResult -= new Action<GameState>(this.OnResult);
                this.api.takeTurnError -= new Action<MatchError>(this.OnError);
                if (this.callback != null)
                {
                    this.callback(state, error);
                }
            }
        }

        /// <summary>
        /// Follows the subscribe, call, unsubscribe pattern of TakeTurnOperation, over
        /// finishMatchResult and finishMatchError. FinishMatchOperation waits on the same two
        /// delegates, so one finish event completes every waiting operation of both kinds.
        /// </summary>
        public class FinishMatchWithResultOperation
        {
            private TurnBasedMultiplayerApi api;
            private Action<GameState, MatchError> callback;

            public FinishMatchWithResultOperation()
            {
            }

            /// <summary>
            /// won and finished go to TryFinishMatchWithResult unchanged; this class does not read
            /// them.
            /// </summary>
            public void Start(TurnBasedMultiplayerApi owner, string matchId, byte[] data, bool won, bool finished, Action<GameState, MatchError> onDone)
            {
                api = owner;
                callback = onDone;
                api.finishMatchResult += new Action<GameState>(OnResult);
                api.finishMatchError += new Action<MatchError>(OnError);
                // A false return from the Java call completes at once with a MatchError holding
                // matchId.
                if(!api.TryFinishMatchWithResult(matchId, data, won, finished))
                {
                    Complete(null, new MatchError(matchId, -1, null));
                }
            }

            private void OnResult(GameState state)
            {
                Complete(state, null);
            }

            private void OnError(MatchError error)
            {
                Complete(null, error);
            }

            /// <summary>
            /// Unsubscribes before notifying, so a later finish event cannot reach this callback
            /// again.
            /// </summary>
            private void Complete(GameState state, MatchError error)
            {
                api.finishMatchResult -= new Action<GameState>(OnResult);
                api.finishMatchError -= new Action<MatchError>(OnError);
                if(callback != null)
                {
                    callback(state, error);
                }
            }
        }

        /// <summary>
        /// Same pattern as FinishMatchWithResultOperation, but it sends only the match id to the
        /// Java finishMatch method.
        /// </summary>
        public class FinishMatchOperation
        {
            private TurnBasedMultiplayerApi api;
            private Action<GameState, MatchError> callback;

            public FinishMatchOperation()
            {
            }

            public void Start(TurnBasedMultiplayerApi owner, string matchId, Action<GameState, MatchError> onDone)
            {
                api = owner;
                callback = onDone;
                api.finishMatchResult += new Action<GameState>(OnResult);
                api.finishMatchError += new Action<MatchError>(OnError);
                // On a false return, Complete runs inside Start and the callback gets a null
                // state.
                if(!api.TryFinishMatch(matchId))
                {
                    Complete(null, new MatchError(matchId, -1, null));
                }
            }

            private void OnResult(GameState state)
            {
                Complete(state, null);
            }

            private void OnError(MatchError error)
            {
                Complete(null, error);
            }

            private void Complete(GameState state, MatchError error)
            {
                api.finishMatchResult -= new Action<GameState>(OnResult);
                api.finishMatchError -= new Action<MatchError>(OnError);
                if(callback != null)
                {
                    callback(state, error);
                }
            }
        }

        /// <summary>
        /// Completes on leaveMatchResult or leaveMatchError. Handlers added through
        /// AddLeaveMatchResultHandler and AddLeaveMatchErrorHandler also see these events.
        /// </summary>
        public class LeaveMatchOperation
        {
            private TurnBasedMultiplayerApi api;
            private Action<GameState, MatchError> callback;

            public LeaveMatchOperation()
            {
            }

            public void Start(TurnBasedMultiplayerApi owner, string matchId, Action<GameState, MatchError> onDone)
            {
                api = owner;
                callback = onDone;
                api.leaveMatchResult += new Action<GameState>(OnResult);
                api.leaveMatchError += new Action<MatchError>(OnError);
                // A false return fails the operation right away, without waiting for a Java event.
                if(!api.TryLeaveMatch(matchId))
                {
                    Complete(null, new MatchError(matchId, -1, null));
                }
            }

            private void OnResult(GameState state)
            {
                Complete(state, null);
            }

            private void OnError(MatchError error)
            {
                Complete(null, error);
            }

            private void Complete(GameState state, MatchError error)
            {
                api.leaveMatchResult -= new Action<GameState>(OnResult);
                api.leaveMatchError -= new Action<MatchError>(OnError);
                if(callback != null)
                {
                    callback(state, error);
                }
            }
        }

        /// <summary>
        /// Listens on three delegates. The callback's bool is true only when completion came
        /// through startMatchRandomError.
        /// </summary>
        public class StartMatchOperation
        {
            private TurnBasedMultiplayerApi api;
            private Action<GameState, MatchError, bool> callback;

            public StartMatchOperation()
            {
            }

            /// <summary>
            /// Both Java start calls return nothing, so there is no synchronous failure path. The
            /// operation ends only when OnStartMatchResult, OnStartMatchError or
            /// OnStartMatchRandomError fires; until then it stays subscribed.
            /// </summary>
            public void Start(TurnBasedMultiplayerApi owner, Action<GameState, MatchError, bool> onDone, int variant, bool random)
            {
                api = owner;
                callback = onDone;
                api.startMatchResult += new Action<GameState>(OnResult);
                api.startMatchError += new Action<MatchError>(OnError);
                api.startMatchRandomError += new Action<MatchError>(OnRandomError);
                // random picks the Java method only. All three handlers are attached either way,
                // so a random-match error event also completes a non-random start.
                if(random)
                {
                    api.StartNewMatchRandom(variant);
                } else
                {
                    api.StartNewMatch(variant);
                }
            }

            private void OnResult(GameState state)
            {
                Complete(state, null, false);
            }

            private void OnError(MatchError error)
            {
                Complete(null, error, false);
            }

            /// <summary>
            /// Example: StartNewMatchInternal(cb, 2, true) answered through OnStartMatchRandomError
            /// ends with cb(null, error, true); the same error through OnStartMatchError gives
            /// false.
            /// </summary>
            private void OnRandomError(MatchError error)
            {
                Complete(null, error, true);
            }

            /// <summary>
            /// Removes all three handlers, whichever of them fired.
            /// </summary>
            private void Complete(GameState state, MatchError error, bool randomFailed)
            {
                api.startMatchResult -= new Action<GameState>(OnResult);
                api.startMatchError -= new Action<MatchError>(OnError);
                api.startMatchRandomError -= new Action<MatchError>(OnRandomError);
                if(callback != null)
                {
                    callback(state, error, randomFailed);
                }
            }
        }

        /// <summary>
        /// SelectInvite returns nothing, so like StartMatchOperation this completes only through
        /// selectInviteResult or selectInviteError.
        /// </summary>
        public class SelectInviteOperation
        {
            private TurnBasedMultiplayerApi api;
            private Action<GameState, MatchError> callback;

            public SelectInviteOperation()
            {
            }

            public void Start(TurnBasedMultiplayerApi owner, Action<GameState, MatchError> onDone)
            {
                api = owner;
                callback = onDone;
                api.selectInviteResult += new Action<GameState>(OnResult);
                api.selectInviteError += new Action<MatchError>(OnError);
                // Any handlers added through AddSelectInviteResultHandler also receive the result
                // that completes this operation.
                api.SelectInvite();
            }

            private void OnResult(GameState state)
            {
                Complete(state, null);
            }

            private void OnError(MatchError error)
            {
                Complete(null, error);
            }

            private void Complete(GameState state, MatchError error)
            {
                api.selectInviteResult -= new Action<GameState>(OnResult);
                api.selectInviteError -= new Action<MatchError>(OnError);
                if(callback != null)
                {
                    callback(state, error);
                }
            }
        }

        /// <summary>
        /// Filled through the MatchUpdated event and raised by OnMatchUpdate.
        /// </summary>
        private Action<GameState> matchUpdate;
        /// <summary>
        /// Raised by OnMatchListLoaded; ScheduledPlayerInfoChangeHandler adds and removes handlers
        /// on this field.
        /// </summary>
        public Action MatchListLoaded;
        /// <summary>
        /// Filled through the MatchFinished event and raised by OnMatchStateChanged.
        /// </summary>
        private Action matchStateChanged;
        private Action<GameState> selectInviteResult;
        private Action<MatchError> selectInviteError;
        private Action turnBasedReady;
        private Action<MatchError> startMatchRandomError;
        /// <summary>
        /// Filled by AddInviteListChangedHandler and raised by OnMatchCanceled.
        /// </summary>
        private Action<MatchError> matchCanceled;
        /// <summary>
        /// Filled through the MatchCanceled event and raised by OnInviteListChanged.
        /// </summary>
        private Action inviteListChanged;
        private Action<MatchError> declineInvitationError;
        private Action<GameState> startMatchResult;
        private Action<MatchError> startMatchError;
        /// <summary>
        /// Filled by the AddDeclineInvitationErrorHandler overload that takes
        /// Action&lt;GameState&gt;, and raised by OnStoreTurnResult. No nested operation subscribes
        /// to it.
        /// </summary>
        private Action<GameState> storeTurnResult;
        /// <summary>
        /// Filled by the AddFinishMatchResultHandler overload that takes Action&lt;MatchError&gt;,
        /// and raised by OnStoreTurnError.
        /// </summary>
        private Action<MatchError> storeTurnError;
        private Action<GameState> leaveMatchResult;
        private Action<MatchError> leaveMatchError;
        private Action<GameState> finishMatchResult;
        private Action<MatchError> finishMatchError;
        /// <summary>
        /// Shared by every pending TakeTurnOperation and by AddTakeTurnResultHandler subscribers;
        /// one OnTakeTurnResult call reaches all of them.
        /// </summary>
        private Action<GameState> takeTurnResult;
        private Action<MatchError> takeTurnError;
        /// <summary>
        /// Filled and emptied through ScheduledRequestsChangeHandler.
        /// </summary>
        private Action<string[]> newMatchStarted;

        /// <summary>
        /// Sends GameConfig.PvPServerUrl() to the Java object; it is the first call this class
        /// makes after base construction.
        /// </summary>
        internal TurnBasedMultiplayerApi(AndroidJavaClass javaClass) : base(javaClass)
        {
            base.CallVoid("setPvPServerUrl", new object[] {
                GameConfig.PvPServerUrl()
            });
        }

        /// <summary>
        /// Passes a null class to the base and skips the URL setup. How later base calls behave
        /// with a null class is decided in JavaApiBase.
        /// </summary>
        internal TurnBasedMultiplayerApi() : base(null)
        {
        }

        /// <summary>
        /// Unlike most accessors here, these are not Synchronized. Each add or remove logs the
        /// handler's string form.
        /// </summary>
        public event Action<GameState> MatchUpdated
        {
            add
            {
                DebugLog.LogDebug("For unsubscribe bug: MatchUpdate.add(" + value + ")");
                matchUpdate += value;
            }
            remove
            {
                DebugLog.LogDebug("For unsubscribe bug: MatchUpdate.remove(" + value + ")");
                matchUpdate -= value;
            }
        }

        /// <summary>
        /// Backs matchStateChanged, so subscribers run when OnMatchStateChanged is called.
        /// </summary>
        public event Action MatchFinished
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                matchStateChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                matchStateChanged -= value;
            }
        }

        /// <summary>
        /// On an instance method, Synchronized locks this object for the call, so the synchronized
        /// add and remove members exclude one another. The On* raise methods and the logged
        /// accessors take no lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddSelectInviteResultHandler(Action<GameState> handler)
        {
            selectInviteResult += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveSelectInviteResultHandler(Action<GameState> handler)
        {
            selectInviteResult -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddSelectInviteErrorHandler(Action<MatchError> handler)
        {
            selectInviteError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveSelectInviteErrorHandler(Action<MatchError> handler)
        {
            selectInviteError -= handler;
        }

        /// <summary>
        /// Handlers added here run from OnTurnBasedReady.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddTurnBasedReadyHandler(Action handler)
        {
            turnBasedReady += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveTurnBasedReadyHandler(Action handler)
        {
            turnBasedReady -= handler;
        }

        /// <summary>
        /// Handlers added here run when StartMatchOperation's random-error path fires, alongside
        /// any pending operation.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddStartMatchRandomErrorHandler(Action<MatchError> handler)
        {
            startMatchRandomError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveStartMatchRandomErrorHandler(Action<MatchError> handler)
        {
            startMatchRandomError -= handler;
        }

        /// <summary>
        /// MatchListLoaded is also a public field, so callers can change it without going through
        /// this event or its log line.
        /// </summary>
        public event Action ScheduledPlayerInfoChangeHandler
        {
            // The log text uses the name LoadMatchListOk, and the handler lands on
            // MatchListLoaded.
            add
            {
                DebugLog.LogDebug("For unsubscribe bug: LoadMatchListOk.add(" + value + ")");
                MatchListLoaded += value;
            }
            remove
            {
                DebugLog.LogDebug("For unsubscribe bug: LoadMatchListOk.remove(" + value + ")");
                MatchListLoaded -= value;
            }
        }

        /// <summary>
        /// Writes matchCanceled, so these handlers receive the MatchError passed to
        /// OnMatchCanceled, and OnInviteListChanged does not reach them.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddInviteListChangedHandler(Action<MatchError> handler)
        {
            matchCanceled += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveInviteListChangedHandler(Action<MatchError> handler)
        {
            matchCanceled -= handler;
        }

        /// <summary>
        /// Backs inviteListChanged, so these subscribers run from OnInviteListChanged.
        /// </summary>
        public event Action MatchCanceled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                inviteListChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                inviteListChanged -= value;
            }
        }

        /// <summary>
        /// The MatchError overload writes declineInvitationError, which OnDeclineInvitationError
        /// raises.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddDeclineInvitationErrorHandler(Action<MatchError> handler)
        {
            declineInvitationError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveDeclineInvitationErrorHandler(Action<MatchError> handler)
        {
            declineInvitationError -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddStartMatchResultHandler(Action<GameState> handler)
        {
            startMatchResult += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveStartMatchResultHandler(Action<GameState> handler)
        {
            startMatchResult -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddStartMatchErrorHandler(Action<MatchError> handler)
        {
            startMatchError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveStartMatchErrorHandler(Action<MatchError> handler)
        {
            startMatchError -= handler;
        }

        /// <summary>
        /// Overload resolution picks this version for an Action&lt;GameState&gt; argument; it
        /// writes storeTurnResult, which OnStoreTurnResult raises.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddDeclineInvitationErrorHandler(Action<GameState> handler)
        {
            storeTurnResult += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveDeclineInvitationErrorHandler(Action<GameState> handler)
        {
            storeTurnResult -= handler;
        }

        /// <summary>
        /// The MatchError overload writes storeTurnError, so these handlers run from
        /// OnStoreTurnError. The Action&lt;GameState&gt; overload below writes finishMatchResult.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddFinishMatchResultHandler(Action<MatchError> handler)
        {
            storeTurnError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveFinishMatchResultHandler(Action<MatchError> handler)
        {
            storeTurnError -= handler;
        }

        /// <summary>
        /// Shares leaveMatchResult with LeaveMatchOperation, so these handlers also see results
        /// that complete operations.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddLeaveMatchResultHandler(Action<GameState> handler)
        {
            leaveMatchResult += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveLeaveMatchResultHandler(Action<GameState> handler)
        {
            leaveMatchResult -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddLeaveMatchErrorHandler(Action<MatchError> handler)
        {
            leaveMatchError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveLeaveMatchErrorHandler(Action<MatchError> handler)
        {
            leaveMatchError -= handler;
        }

        /// <summary>
        /// Shares finishMatchResult with both finish operations, so these handlers also see each
        /// result that completes one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddFinishMatchResultHandler(Action<GameState> handler)
        {
            finishMatchResult += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveFinishMatchResultHandler(Action<GameState> handler)
        {
            finishMatchResult -= handler;
        }

        /// <summary>
        /// Receives the same error events that complete FinishMatchOperation and
        /// FinishMatchWithResultOperation.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddFinishMatchErrorHandler(Action<MatchError> handler)
        {
            finishMatchError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveFinishMatchErrorHandler(Action<MatchError> handler)
        {
            finishMatchError -= handler;
        }

        /// <summary>
        /// Handlers added here also fire for every turn result that completes a TakeTurnOperation.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddTakeTurnResultHandler(Action<GameState> handler)
        {
            takeTurnResult += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveTakeTurnResultHandler(Action<GameState> handler)
        {
            takeTurnResult -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddTakeTurnErrorHandler(Action<MatchError> handler)
        {
            takeTurnError += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveTakeTurnErrorHandler(Action<MatchError> handler)
        {
            takeTurnError -= handler;
        }

        /// <summary>
        /// Adds and removes handlers on newMatchStarted.
        /// </summary>
        public event Action<string[]> ScheduledRequestsChangeHandler
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                newMatchStarted += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                newMatchStarted -= value;
            }
        }

        public void SetRatingProvider(IRatingProvider provider)
        {
        }

        /// <summary>
        /// Always answers true, without asking the Java side.
        /// </summary>
        public bool IsSupported()
        {
            return true;
        }

        public bool HasMatches()
        {
            return base.CallTyped<bool>("hasMatches", new object[0], false);
        }

        public string[] GetLoadedMatchesIds()
        {
            return base.CallForArray<string[]>("getLoadedMatchesIds", new object[0], null);
        }

        /// <summary>
        /// Returns null when the Java side gives no bytes; otherwise GameState is built from the
        /// returned bytes, so callers must check for null.
        /// </summary>
        public GameState GetMatchInfo(string matchId)
        {
            byte[] data = base.CallForArray<byte[]>("getMatchInfo", new object[] {
                matchId
            }, null);
            GameState state;
            if(data == null)
            {
                state = null;
            } else
            {
                state = new GameState(data);
            }
            return state;
        }

        public int GetInvitationsCount()
        {
            return base.CallTyped<int>("getInvitationsCount", new object[0], 0);
        }

        /// <summary>
        /// The operation is not stored anywhere here. When the Java call returns false, the
        /// callback runs before TakeTurn returns.
        /// </summary>
        public void TakeTurn(string matchId, byte[] data, Action<GameState, MatchError> callback)
        {
            TakeTurnOperation operation = new TakeTurnOperation();
            operation.Start(this, "takeTurn", matchId, data, callback);
        }

        /// <summary>
        /// Subscribes nothing. The later outcome goes only to whatever is attached to
        /// takeTurnResult and takeTurnError, including any pending TakeTurnOperation.
        /// </summary>
        public bool TryTakeTurn(string matchId, byte[] data)
        {
            return CallTurnMethod("takeTurn", matchId, data);
        }

        /// <summary>
        /// Calls the Java storeTurn method, but the operation waits on takeTurnResult and
        /// takeTurnError, so results delivered through OnStoreTurnResult do not complete it.
        /// </summary>
        public void StoreTurn(string matchId, byte[] data, Action<GameState, MatchError> callback)
        {
            TakeTurnOperation operation = new TakeTurnOperation();
            operation.Start(this, "storeTurn", matchId, data, callback);
        }

        public bool TryStoreTurn(string matchId, byte[] data)
        {
            return CallTurnMethod("storeTurn", matchId, data);
        }

        /// <summary>
        /// TakeTurn, StoreTurn and their Try forms all pass through here, and the Java method name
        /// decides which one runs.
        /// </summary>
        private bool CallTurnMethod(string method, string matchId, byte[] data)
        {
            return base.CallTyped<bool>(method, new object[] {
                matchId,
                data
            }, false);
        }

        /// <summary>
        /// The operation's callback runs on finishMatchResult or finishMatchError, or at once if
        /// the Java call returns false.
        /// </summary>
        public void FinishMatchWithResult(string matchId, byte[] data, bool won, bool finished, Action<GameState, MatchError> callback)
        {
            FinishMatchWithResultOperation operation = new FinishMatchWithResultOperation();
            operation.Start(this, matchId, data, won, finished, callback);
        }

        /// <summary>
        /// Arguments go to the Java side in the order matchId, data, won, finished.
        /// </summary>
        public bool TryFinishMatchWithResult(string matchId, byte[] data, bool won, bool finished)
        {
            return base.CallTyped<bool>("finishMatchWithResult", new object[] {
                matchId,
                data,
                won,
                finished
            }, false);
        }

        /// <summary>
        /// Returns the Java answer directly; no operation or delegate is involved.
        /// </summary>
        public bool CancelMatch(string matchId)
        {
            return base.CallTyped<bool>("cancelMatch", new object[] {
                matchId
            }, false);
        }

        /// <summary>
        /// Returns the Java boolean at once and sets up no callback.
        /// </summary>
        public bool DeclineInvitation(string invitationId)
        {
            return base.CallTyped<bool>("declineInvitation", new object[] {
                invitationId
            }, false);
        }

        /// <summary>
        /// The operation completes on any finish event, including one that belongs to a concurrent
        /// FinishMatchWithResult.
        /// </summary>
        public void FinishMatch(string matchId, Action<GameState, MatchError> callback)
        {
            FinishMatchOperation operation = new FinishMatchOperation();
            operation.Start(this, matchId, callback);
        }

        public bool TryFinishMatch(string matchId)
        {
            return base.CallTyped<bool>("finishMatch", new object[] {
                matchId
            }, false);
        }

        /// <summary>
        /// The callback runs once, on leaveMatchResult, leaveMatchError or a false synchronous
        /// return.
        /// </summary>
        public void LeaveMatch(string matchId, Action<GameState, MatchError> callback)
        {
            LeaveMatchOperation operation = new LeaveMatchOperation();
            operation.Start(this, matchId, callback);
        }

        public bool TryLeaveMatch(string matchId)
        {
            return base.CallTyped<bool>("leaveMatch", new object[] {
                matchId
            }, false);
        }

        /// <summary>
        /// Always starts a non-random match with variant 0 through StartNewMatchInternal.
        /// </summary>
        public void StartNewMatchWithCallback(string[] playerIds, Action<GameState, MatchError, bool> callback)
        {
            StartNewMatchInternal(callback, 0, false);
        }

        /// <summary>
        /// random chooses between StartNewMatchRandom and StartNewMatch inside the operation.
        /// </summary>
        public void StartNewMatchInternal(Action<GameState, MatchError, bool> callback, int variant, bool random)
        {
            StartMatchOperation operation = new StartMatchOperation();
            operation.Start(this, callback, variant, random);
        }

        /// <summary>
        /// Returns nothing; the outcome arrives only through OnStartMatchResult or
        /// OnStartMatchError.
        /// </summary>
        public void StartNewMatch(int variant)
        {
            base.CallVoid("startNewMatch", new object[] {
                variant
            });
        }

        public void StartNewMatchRandom(int variant)
        {
            base.CallVoid("startNewMatchRandom", new object[] {
                variant
            });
        }

        /// <summary>
        /// The callback fires when OnSelectInviteResult or OnSelectInviteError is called.
        /// </summary>
        public void Invite(Action<GameState, MatchError> callback)
        {
            SelectInviteOperation operation = new SelectInviteOperation();
            operation.Start(this, callback);
        }

        public void SelectInvite()
        {
            base.CallVoid("selectInvite", new object[0]);
        }

        /// <summary>
        /// Forwards the text to the Java writeDebug method.
        /// </summary>
        public void Log(string message)
        {
            base.CallVoid("writeDebug", new object[] {
                message
            });
        }

        /// <summary>
        /// Same null rule as GetMatchInfo: no bytes gives null, otherwise PlayerRoster parses the
        /// bytes.
        /// </summary>
        public PlayerRoster GetInvitations()
        {
            byte[] data = base.CallForArray<byte[]>("getInvitations", new object[0], null);
            PlayerRoster roster;
            if(data == null)
            {
                roster = null;
            } else
            {
                roster = new PlayerRoster(data);
            }
            return roster;
        }

        /// <summary>
        /// Returns as soon as the Java call returns; nothing here waits for loading.
        /// </summary>
        public void LoadMatches()
        {
            base.CallVoid("loadMatches", new object[0]);
        }

        public void LoadInvites()
        {
            base.CallVoid("loadInvites", new object[0]);
        }

        /// <summary>
        /// Reads the Java getSelfPlayerId method.
        /// </summary>
        public string GetClientId()
        {
            return base.CallTyped<string>("getSelfPlayerId", new object[0], null);
        }

        /// <summary>
        /// The log line runs before the null check, so every update is logged even when there are
        /// no subscribers.
        /// </summary>
        internal void OnMatchUpdate(GameState state)
        {
            DebugLog.LogDebug("For unsubscribe bug: MatchUpdate(" + state + ")");
            if (matchUpdate != null)
            {
                matchUpdate(state);
            }
        }

        /// <summary>
        /// Reaches handlers attached through the MatchFinished event.
        /// </summary>
        internal void OnMatchStateChanged()
        {
            if (matchStateChanged != null)
            {
                matchStateChanged();
            }
        }

        internal void OnSelectInviteResult(GameState state)
        {
            if (selectInviteResult != null)
            {
                selectInviteResult(state);
            }
        }

        internal void OnSelectInviteError(MatchError error)
        {
            if (selectInviteError != null)
            {
                selectInviteError(error);
            }
        }

        internal void OnTurnBasedReady()
        {
            if(turnBasedReady != null)
            {
                turnBasedReady();
            }
        }

        internal void OnStartMatchRandomError(MatchError error)
        {
            if(startMatchRandomError != null)
            {
                startMatchRandomError(error);
            }
        }

        /// <summary>
        /// Invokes the public MatchListLoaded field, including handlers assigned to it directly.
        /// </summary>
        internal void OnMatchListLoaded()
        {
            if(MatchListLoaded != null)
            {
                MatchListLoaded();
            }
        }

        /// <summary>
        /// Reaches the handlers added by AddInviteListChangedHandler.
        /// </summary>
        internal void OnMatchCanceled(MatchError error)
        {
            if(matchCanceled != null)
            {
                matchCanceled(error);
            }
        }

        /// <summary>
        /// Reaches the subscribers of the MatchCanceled event.
        /// </summary>
        internal void OnInviteListChanged()
        {
            if(inviteListChanged != null)
            {
                inviteListChanged();
            }
        }

        internal void OnDeclineInvitationError(MatchError error)
        {
            if(declineInvitationError != null)
            {
                declineInvitationError(error);
            }
        }

        internal void OnStartMatchResult(GameState state)
        {
            if(startMatchResult != null)
            {
                startMatchResult(state);
            }
        }

        internal void OnStartMatchError(MatchError error)
        {
            if(startMatchError != null)
            {
                startMatchError(error);
            }
        }

        /// <summary>
        /// Reaches the handlers added by the Action&lt;GameState&gt; overload of
        /// AddDeclineInvitationErrorHandler.
        /// </summary>
        internal void OnStoreTurnResult(GameState state)
        {
            if(storeTurnResult != null)
            {
                storeTurnResult(state);
            }
        }

        /// <summary>
        /// Reaches the handlers added by the Action&lt;MatchError&gt; overload of
        /// AddFinishMatchResultHandler.
        /// </summary>
        internal void OnStoreTurnError(MatchError error)
        {
            if(storeTurnError != null)
            {
                storeTurnError(error);
            }
        }

        internal void OnLeaveMatchResult(GameState state)
        {
            if(leaveMatchResult != null)
            {
                leaveMatchResult(state);
            }
        }

        internal void OnLeaveMatchError(MatchError error)
        {
            if(leaveMatchError != null)
            {
                leaveMatchError(error);
            }
        }

        /// <summary>
        /// Completes every pending FinishMatchOperation and FinishMatchWithResultOperation and also
        /// calls the outside handlers.
        /// </summary>
        internal void OnFinishMatchResult(GameState state)
        {
            if(finishMatchResult != null)
            {
                finishMatchResult(state);
            }
        }

        internal void OnFinishMatchError(MatchError error)
        {
            if(finishMatchError != null)
            {
                finishMatchError(error);
            }
        }

        /// <summary>
        /// Completes every pending TakeTurnOperation, including those that StoreTurn started.
        /// </summary>
        internal void OnTakeTurnResult(GameState state)
        {
            if(takeTurnResult != null)
            {
                takeTurnResult(state);
            }
        }

        internal void OnTakeTurnError(MatchError error)
        {
            if(takeTurnError != null)
            {
                takeTurnError(error);
            }
        }

        /// <summary>
        /// Passes the integer to the Java sendSelfData method and returns nothing.
        /// </summary>
        public void SendSelfData(int value)
        {
            base.CallVoid("sendSelfData", new object[] {
                value
            });
        }
    }
}
