#if !UNITY_PROTO
using UnityEngine;
using Backends;
using App;

namespace Tools.GameApi
{
    internal class UnityPvPApiEvents: ImmortalBehaviour
    {
        private MatchManager model;
        private NetworkView networkView;

        internal static UnityPvPApiEvents Create(MatchManager model)
        {
            UnityPvPApiEvents result = GetInstance<UnityPvPApiEvents>();
            result.model = model;
            result.networkView = result.gameObject.GetComponent<NetworkView>();
            if (result.networkView == null)
                result.networkView = result.gameObject.AddComponent<NetworkView>();
            result.networkView.stateSynchronization = NetworkStateSynchronization.Off;
            return result;
        }

        internal void SendMatchInfo(GameState info)
        {
            model.Log("Try send match info...");
            byte[] bytes = info == null ? null : info.SerializeToBytes();
            if (bytes != null)
            {
                GameState newInfo = new GameState(bytes);
                TurnState turnState = newInfo.TurnState;
                if (turnState == TurnState.My)
                    turnState = TurnState.Others;
                else if (turnState == TurnState.Others)
                    turnState = TurnState.My;
                newInfo.ApplyTurnState(turnState);
                newInfo.SwapLabels();
                bytes = newInfo.SerializeToBytes();
            }
            networkView.RPC("TurnUpdateReport", RPCMode.Others, bytes);
        }

        internal void SendClientInfo()
        {
            model.Log("Try send client info...");
            string id = model.GetClientId();
            Player info = new Player("SecondPlayer", null, null);
            networkView.RPC("ClientConnectedIdReport", RPCMode.Others, id, info.SerializeToBytes());
        }

        [RPC]
        public void TurnUpdateReport(byte[] matchInfo)
        {
            model.Log("Match info received");
            model.SetCurrentMatch(new GameState(matchInfo));
        }

        [RPC]
        public void ClientConnectedIdReport(string clientId, byte[] participantInfo)
        {
            model.Log("Client info received");
            model.RegisterHostedMatch(clientId, new Player(participantInfo));
        }

	    public void OnConnectedToServer()
	    {
	        model.Log("EVENTS: OnConnectedToServer()");
	        model.SetOnlineState(true);
	    }

	    public void OnDisconnectedFromServer(NetworkDisconnection info)
        {
            model.Log("EVENTS: OnDisconnectedFromServer(): " + info);
            model.SetOnlineState(false);
        }

        public void OnFailedToConnect(NetworkConnectionError error)
        {
            model.Log("EVENTS: OnFailedToConnect(): " + error);
            model.HandleConnectionFailed(error);
        }

        public void OnNetworkInstantiate(NetworkMessageInfo info)
	    {
            model.Log("EVENTS: OnNetworkInstantiate(): " + info.sender);
	    }

        public void OnPlayerConnected(NetworkPlayer player)
        {
            model.Log("EVENTS: OnPlayerConnected(): " + player);
            model.SetOnlineState(true);
        }

        public void OnPlayerDisconnected(NetworkPlayer player)
        {
            model.Log("EVENTS: OnPlayerDisconnected(): " + player);
            model.SetOnlineState(false);
        }
        
        public void OnServerInitialized()
	    {
            model.Log("EVENTS: OnServerInitialized()");
	    }
        
        public void OnFailedToConnectToMasterServer(NetworkConnectionError info)
        {
            model.Log("EVENTS: OnFailedToConnectToMasterServer(): " + info);
        }

        public void OnMasterServerEvent(MasterServerEvent msEvent)
        {
            model.Log("EVENTS: OnMasterServerEvent(): " + msEvent);
        }
    }
}
#endif
