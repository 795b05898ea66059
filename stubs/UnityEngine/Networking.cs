// Stand-in for Unity's legacy networking (the Unity 4 API): Network, MasterServer, NetworkView and its RPCs, HostData
// and the network messages. The peers live inside this process, each one a device: PlayerLoop.Peer says which peer
// the host's calls are made as, a GameObject belongs to the peer it was made on, and a peer's FindObjectOfType sees
// only its own objects. The master server is a registry of hosts in memory. As over a network, nothing arrives at
// once: connections, host lists, RPCs and the messages Unity sends (OnServerInitialized, OnConnectedToServer,
// OnPlayerConnected, OnPlayerDisconnected, OnDisconnectedFromServer, OnFailedToConnect, OnMasterServerEvent) reach
// their peer on the next frame, a message to every script of that peer, an RPC to the scripts beside the NetworkView
// of the same view ID (views are numbered per peer in the order they are made); while they run, calls are made as
// the receiving peer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum NetworkConnectionError
    {
        NoError,
        ConnectionFailed,
        TooManyConnectedPlayers
    }

    public enum NetworkDisconnection
    {
        LostConnection,
        Disconnected
    }

    public enum MasterServerEvent
    {
        RegistrationFailedNoServer,
        RegistrationSucceeded,
        HostListReceived
    }

    public enum RPCMode
    {
        Others
    }

    public enum NetworkStateSynchronization
    {
        Off,
        ReliableDeltaCompressed,
        Unreliable
    }

    // A player of a connection: 0 is the server, the clients count from 1.
    public struct NetworkPlayer
    {
        private readonly int number;

        internal NetworkPlayer(int number)
        {
            this.number = number;
        }

        public override string ToString()
        {
            return number.ToString();
        }
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender;
    }

    // A host as the master server lists it.
    public class HostData
    {
        public string gameType;
        public string gameName;
        public string comment;
        public string guid;
        public string[] ip;
        public int port;
        public int connectedPlayers;
        public int playerLimit;
    }

    public static class Network
    {
        internal sealed class Peer
        {
            public readonly int number;
            public readonly string guid = Guid.NewGuid().ToString("N");
            public bool server;
            public int connections, port, views, players;
            public Peer host;
            public readonly Dictionary<Peer, int> clients = new Dictionary<Peer, int>();
            public HostData[] hostList = new HostData[0];

            public Peer(int number)
            {
                this.number = number;
            }
        }

        internal static int current;
        private static readonly Dictionary<int, Peer> peers = new Dictionary<int, Peer>();
        private static readonly List<Action> pending = new List<Action>();

        internal static Peer Current
        {
            get
            {
                Peer peer;
                if (!peers.TryGetValue(current, out peer))
                {
                    peers[current] = peer = new Peer(current);
                }
                return peer;
            }
        }

        public static bool isClient
        {
            get { return Current.host != null; }
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            Peer self = Current;
            self.server = true;
            self.connections = connections;
            self.port = listenPort;
            Later(() => Send(self, "OnServerInitialized", null));
            return NetworkConnectionError.NoError;
        }

        // Nothing leaves this process, so there is nothing to encrypt.
        public static void InitializeSecurity()
        {
        }

        // The peers are on 127.0.0.1, a private address.
        public static bool HavePublicAddress()
        {
            return false;
        }

        // Connects to a listed host: the server must still run and have a free connection.
        public static NetworkConnectionError Connect(HostData host)
        {
            Peer self = Current;
            Later(() =>
            {
                Peer server = peers.Values.FirstOrDefault(p => p.server && p.guid == host.guid);
                if (server == null || server.clients.Count >= server.connections)
                {
                    Send(self, "OnFailedToConnect", server == null ? NetworkConnectionError.ConnectionFailed : NetworkConnectionError.TooManyConnectedPlayers);
                    return;
                }
                self.host = server;
                server.clients[self] = ++server.players;
                Send(self, "OnConnectedToServer", null);
                Send(server, "OnPlayerConnected", new NetworkPlayer(server.players));
            });
            return NetworkConnectionError.NoError;
        }

        // A client leaves its server; a server closes every connection and stops.
        public static void Disconnect()
        {
            Peer self = Current;
            if (self.host != null)
            {
                Peer server = self.host;
                NetworkPlayer player = new NetworkPlayer(server.clients[self]);
                server.clients.Remove(self);
                self.host = null;
                Later(() => Send(server, "OnPlayerDisconnected", player));
                Later(() => Send(self, "OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
            }
            else if (self.server)
            {
                foreach (Peer client in self.clients.Keys)
                {
                    client.host = null;
                    Later(() => Send(client, "OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
                }
                self.clients.Clear();
                self.server = false;
                Later(() => Send(self, "OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
            }
        }

        internal static int NextViewID()
        {
            return ++Current.views;
        }

        // The peers a peer's RPCs to the others reach: a server's clients, or a client's server and its other clients.
        internal static List<Peer> Others(int number)
        {
            Peer self;
            peers.TryGetValue(number, out self);
            if (self == null || self.host == null && self.clients.Count == 0)
            {
                return new List<Peer>();
            }
            return self.host == null ? self.clients.Keys.ToList() : self.host.clients.Keys.Where(p => p != self).Concat(new[] { self.host }).ToList();
        }

        internal static void Later(Action delivery)
        {
            pending.Add(delivery);
        }

        // Runs an action as the given peer.
        internal static void As(Peer peer, Action action)
        {
            int caller = current;
            current = peer.number;
            try
            {
                action();
            }
            finally
            {
                current = caller;
            }
        }

        internal static void Send(Peer to, string message, object argument)
        {
            As(to, () =>
            {
                foreach (GameObject g in World.objects.ToArray())
                {
                    if (g.peer == to.number && g.activeInHierarchy)
                    {
                        foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray())
                        {
                            World.Invoke(behaviour, message, argument);
                        }
                    }
                }
            });
        }

        // What was sent during the last frame arrives (once per frame, before the scripts update).
        internal static void Deliver()
        {
            Action[] arrived = pending.ToArray();
            pending.Clear();
            foreach (Action delivery in arrived)
            {
                delivery();
            }
        }

        internal static bool Sees(Object found)
        {
            GameObject g = found as GameObject ?? ((Component)found).go;
            return g.peer == current;
        }

        internal static void Reset()
        {
            current = 0;
            peers.Clear();
            pending.Clear();
            MasterServer.hosts.Clear();
        }
    }

    public static class MasterServer
    {
        internal sealed class Registration
        {
            public Network.Peer host;
            public string gameType, gameName, comment;
        }

        internal static readonly List<Registration> hosts = new List<Registration>();

        // The calling peer's server is listed (again, in place of its earlier listing).
        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            Network.Peer self = Network.Current;
            if (!self.server)
            {
                Network.Later(() => Network.Send(self, "OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer));
                return;
            }
            UnregisterHost();
            hosts.Add(new Registration { host = self, gameType = gameTypeName, gameName = gameName, comment = comment });
            Network.Later(() => Network.Send(self, "OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
        }

        public static void UnregisterHost()
        {
            Network.Peer self = Network.Current;
            hosts.RemoveAll(h => h.host == self);
        }

        // The list of the hosts of a game type, as they are when the answer arrives; PollHostList returns it.
        public static void RequestHostList(string gameTypeName)
        {
            Network.Peer self = Network.Current;
            Network.Later(() =>
            {
                self.hostList = hosts.Where(h => h.gameType == gameTypeName).Select(h => new HostData
                {
                    gameType = h.gameType,
                    gameName = h.gameName,
                    comment = h.comment,
                    guid = h.host.guid,
                    ip = new[] { "127.0.0.1" },
                    port = h.host.port,
                    connectedPlayers = 1 + h.host.clients.Count,
                    playerLimit = 1 + h.host.connections
                }).ToArray();
                Network.Send(self, "OnMasterServerEvent", MasterServerEvent.HostListReceived);
            });
        }

        public static HostData[] PollHostList()
        {
            return Network.Current.hostList;
        }

        public static void ClearHostList()
        {
            Network.Current.hostList = new HostData[0];
        }
    }

    public class NetworkView : Behaviour
    {
        internal readonly int viewID = Network.NextViewID();

        public NetworkStateSynchronization stateSynchronization { get; set; } = NetworkStateSynchronization.ReliableDeltaCompressed;

        // Calls the [RPC] method of that name on the other peers' view of this view ID; arrays travel as copies.
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            List<Network.Peer> targets = Network.Others(go.peer);
            if (targets.Count == 0)
            {
                Debug.LogError("Can't send RPC function since no connection was started");
                return;
            }
            object[] sent = args.Select(a => a is Array array ? array.Clone() : a).ToArray();
            foreach (Network.Peer target in targets)
            {
                Network.Later(() => Network.As(target, () => Receive(target, name, sent)));
            }
        }

        private void Receive(Network.Peer target, string name, object[] args)
        {
            NetworkView view = World.objects.ToArray().Where(g => g.peer == target.number && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<NetworkView>()).FirstOrDefault(v => !v.destroyed && v.viewID == viewID);
            if (view == null)
            {
                Debug.LogWarning("View ID " + viewID + " not found during lookup. Strange behaviour may occur");
                return;
            }
            foreach (MonoBehaviour behaviour in view.go.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.IsDefined(typeof(RPC), true) && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    return;
                }
            }
            Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + view.go.name + "'");
        }
    }
}
