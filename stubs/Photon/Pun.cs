// Stand-in for the Photon PUN 2 client (not Photon's): the members of Photon.Pun and
// Photon.Realtime that the game's scripts and the example call, over a real loopback connection to
// the server stand-in (stubs/PhotonServer) at the address the setting PHOTON_SERVER names.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName { get; set; } = "";
        public int ActorNumber { get; internal set; } = -1;
    }

    public class Room
    {
        internal readonly List<Player> players = new List<Player>();
        internal int masterActor;
        public int PlayerCount => players.Count;
    }

    public class RoomOptions
    {
        public int MaxPlayers;
    }

    public enum DisconnectCause
    {
        ExceptionOnConnect,
        ServerClosedConnection
    }
}

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    /// <summary>
    /// This stub passes an empty PhotonMessageInfo to OnPhotonSerializeView, so no sender or
    /// timestamp reaches the callback. PUN's PhotonMessageInfo carries the sender and the server
    /// time.
    /// </summary>
    public struct PhotonMessageInfo { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
        internal readonly List<object> values;
        int next;

        internal PhotonStream(bool writing, List<object> values)
        {
            IsWriting = writing;
            this.values = values;
        }

        public bool IsWriting { get; }
        public void SendNext(object value) => values.Add(value);
        public object ReceiveNext() => values[next++];
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    /// <summary>The network's callbacks reach the enabled ones of the loaded scene, on the main thread.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    /// <summary>
    /// A scene view: its ID is given by the scene, the same on every client. It belongs to the
    /// master client until a player requests it.
    /// </summary>
    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        internal int owner;

        public bool IsMine => owner == 0 ? PhotonNetwork.IsMasterClient : owner == PhotonNetwork.LocalPlayer.ActorNumber;

        /// <summary>
        /// In this stub, ownership passes at once on this client and, through the "own" message, on
        /// the others, whatever the view's settings. In PUN, the view's OwnershipTransfer option
        /// decides, and under its default, Fixed, a request changes nothing.
        /// </summary>
        public void RequestOwnership()
        {
            owner = PhotonNetwork.LocalPlayer.ActorNumber;
            PhotonNetwork.Send("own", ViewID);
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            bool local = target == RpcTarget.All || (target == RpcTarget.MasterClient && PhotonNetwork.IsMasterClient);
            if (!local || target == RpcTarget.All)
                PhotonNetwork.Send("rpc", ViewID, target == RpcTarget.MasterClient ? "master" : "others", methodName, parameters);
            if (local) Invoke(methodName, parameters);
        }

        /// <summary>Calls the [PunRPC] method of that name on this object's scripts; missing optional parameters take their defaults.</summary>
        internal void Invoke(string methodName, object[] parameters)
        {
            bool found = false;
            foreach (var mb in gameObject.components.OfType<MonoBehaviour>())
                foreach (var m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var p = m.GetParameters();
                    if (m.Name != methodName || m.GetCustomAttribute<PunRPC>() == null || parameters.Length > p.Length) continue;
                    found = true;
                    var args = new object[p.Length];
                    for (int i = 0; i < p.Length; i++) args[i] = i < parameters.Length ? parameters[i] : p[i].DefaultValue;
                    try { m.Invoke(mb, args); }
                    catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
                    catch (ArgumentException e) { UnityEngine.Debug.LogException(e); }
                }
            if (!found) UnityEngine.Debug.LogError("PhotonView with ID " + ViewID + " has no RPC method '" + methodName + "'");
        }
    }

    public static class PhotonNetwork
    {
        static TcpClient connection;
        static readonly ConcurrentQueue<(TcpClient from, object[] message)> inbox = new ConcurrentQueue<(TcpClient, object[])>();
        static float lastSerialize;

        static PhotonNetwork()
        {
            PlayerLoop.BeforeFrame += Dispatch;
        }

        public static bool AutomaticallySyncScene { get; set; }
        public static string GameVersion { get; set; }
        public static bool IsConnected { get; private set; }
        public static Player LocalPlayer { get; } = new Player();
        public static Room CurrentRoom { get; private set; }

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static bool IsMasterClient => CurrentRoom != null && CurrentRoom.masterActor == LocalPlayer.ActorNumber;
        public static Player MasterClient => CurrentRoom?.players.Find(p => p.ActorNumber == CurrentRoom.masterActor);
        public static Player[] PlayerListOthers => CurrentRoom == null ? new Player[0] : CurrentRoom.players.Where(p => p != LocalPlayer).ToArray();

        /// <summary>Starts connecting to the server stand-in; the outcome comes as OnConnectedToMaster or OnDisconnected.</summary>
        public static bool ConnectUsingSettings()
        {
            // This stub reads no PhotonServerSettings and dials only the address from
            // Protocol.ServerEndPoint. PUN takes the server, AppId and region from the settings
            // asset.
            if (connection != null) return false;
            var tcp = connection = new TcpClient();
            new Thread(() => Receive(tcp)) { IsBackground = true }.Start();
            return true;
        }

        static void Receive(TcpClient tcp)
        {
            try
            {
                tcp.Connect(Protocol.ServerEndPoint());
            }
            catch (SocketException)
            {
                inbox.Enqueue((tcp, new object[] { "disconnected", (int)DisconnectCause.ExceptionOnConnect }));
                return;
            }
            inbox.Enqueue((tcp, new object[] { "connected" }));
            try
            {
                object[] message;
                while ((message = Protocol.Read(tcp.GetStream())) != null) inbox.Enqueue((tcp, message));
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException) { }
            inbox.Enqueue((tcp, new object[] { "disconnected", (int)DisconnectCause.ServerClosedConnection }));
        }

        internal static void Send(params object[] message)
        {
            if (!IsConnected || (CurrentRoom == null && (string)message[0] != "join-random" && (string)message[0] != "create")) return;
            try { Protocol.Write(connection.GetStream(), message); }
            catch (Exception e) when (e is System.IO.IOException || e is InvalidOperationException) { }
        }

        /// <summary>
        /// Here JoinRandomRoom, CreateRoom and LeaveRoom return nothing, and Send drops the request
        /// without a trace when it cannot go out. PUN's versions return a bool that is false when
        /// the operation could not be sent.
        /// </summary>
        public static void JoinRandomRoom() => Send("join-random", GameVersion, NickName);

        public static void CreateRoom(string roomName, RoomOptions roomOptions) => Send("create", roomName, roomOptions.MaxPlayers, GameVersion, NickName);

        public static void LeaveRoom() => Send("leave");

        /// <summary>Loads the level here and, on the master with AutomaticallySyncScene, on the room's other clients.</summary>
        public static void LoadLevel(string levelName)
        {
            if (IsMasterClient && AutomaticallySyncScene) Send("level", levelName);
            SceneManager.LoadScene(levelName);
        }

        /// <summary>
        /// Handles what has arrived, until a level is loaded (the new scene starts before it hears
        /// more), then streams the views this client owns about ten times a second.
        /// </summary>
        static void Dispatch()
        {
            int loads = SceneManager.loads;
            while (loads == SceneManager.loads && inbox.TryDequeue(out var item))
                if (item.from == connection) Handle(item.message);
            if (CurrentRoom != null && Time.time - lastSerialize >= 0.1f)
            {
                lastSerialize = Time.time;
                foreach (var view in Views())
                {
                    if (!view.IsMine) continue;
                    var stream = new PhotonStream(true, new List<object>());
                    foreach (var observable in view.gameObject.components.OfType<MonoBehaviour>().OfType<IPunObservable>())
                        observable.OnPhotonSerializeView(stream, new PhotonMessageInfo());
                    if (stream.values.Count > 0) Send("ser", view.ViewID, stream.values.ToArray());
                }
            }
        }

        static void Handle(object[] m)
        {
            switch ((string)m[0])
            {
                case "connected":
                    IsConnected = true;
                    Callback(c => c.OnConnectedToMaster());
                    break;
                case "disconnected":
                    connection = null;
                    IsConnected = false;
                    CurrentRoom = null;
                    LocalPlayer.ActorNumber = -1;
                    Callback(c => c.OnDisconnected((DisconnectCause)(int)m[1]));
                    break;
                case "join-failed":
                    Callback(c => c.OnJoinRandomFailed(32760, "No open room found"));
                    break;
                case "joined":
                    CurrentRoom = new Room { masterActor = (int)m[2] };
                    LocalPlayer.ActorNumber = (int)m[1];
                    var players = (object[])m[4];
                    for (int i = 0; i < players.Length; i += 2)
                        CurrentRoom.players.Add((int)players[i] == LocalPlayer.ActorNumber ? LocalPlayer : new Player { ActorNumber = (int)players[i], NickName = (string)players[i + 1] });
                    Callback(c => c.OnJoinedRoom());
                    if (AutomaticallySyncScene && m[3] is string level && level != SceneManager.GetActiveScene().name) SceneManager.LoadScene(level);
                    break;
                case "entered":
                    var entered = new Player { ActorNumber = (int)m[1], NickName = (string)m[2] };
                    CurrentRoom?.players.Add(entered);
                    Callback(c => c.OnPlayerEnteredRoom(entered));
                    break;
                case "left-player":
                    var left = CurrentRoom?.players.Find(p => p.ActorNumber == (int)m[1]);
                    if (left == null) break;
                    CurrentRoom.players.Remove(left);
                    CurrentRoom.masterActor = (int)m[2];
                    foreach (var view in Views())
                        if (view.owner == left.ActorNumber) view.owner = 0;
                    Callback(c => c.OnPlayerLeftRoom(left));
                    break;
                case "left":
                    CurrentRoom = null;
                    LocalPlayer.ActorNumber = -1;
                    Callback(c => c.OnLeftRoom());
                    break;
                case "level":
                    if (AutomaticallySyncScene) SceneManager.LoadScene((string)m[1]);
                    break;
                case "rpc":
                    var target = View((int)m[2]);
                    if (target == null) UnityEngine.Debug.LogError("Received RPC '" + m[3] + "' for a missing PhotonView " + m[2]);
                    else target.Invoke((string)m[3], (object[])m[4]);
                    break;
                case "own":
                    var owned = View((int)m[1]);
                    if (owned != null) owned.owner = (int)m[2];
                    break;
                case "ser":
                    var observed = View((int)m[1]);
                    if (observed == null || observed.IsMine) break;
                    var reading = new PhotonStream(false, ((object[])m[2]).ToList());
                    foreach (var observable in observed.gameObject.components.OfType<MonoBehaviour>().OfType<IPunObservable>())
                        observable.OnPhotonSerializeView(reading, new PhotonMessageInfo());
                    break;
            }
        }

        static IEnumerable<PhotonView> Views() => SceneManager.AllObjects().Select(go => go.GetComponent<PhotonView>()).Where(v => v != null);

        static PhotonView View(int id) => Views().FirstOrDefault(v => v.ViewID == id);

        static void Callback(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (var mb in PlayerLoop.Behaviours)
                if (mb is MonoBehaviourPunCallbacks target && target && target.awoken && target.enabled && target.gameObject.activeInHierarchy)
                {
                    try { call(target); }
                    catch (Exception e) { UnityEngine.Debug.LogException(e); }
                }
        }
    }
}
