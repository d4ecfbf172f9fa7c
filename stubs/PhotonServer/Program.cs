// Stand-in for the Photon server (not Photon's): a console program that listens on loopback at
// the setting PHOTON_SERVER (default 127.0.0.1:5055), holds the rooms (players, master, max
// players, game version, current level) and relays the players' messages to each other.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

class Program
{
    class Peer
    {
        public TcpClient Tcp;
        public int Actor;
        public string NickName;
        public Room Room;
    }

    class Room
    {
        public string Name, GameVersion, Level;
        public int MaxPlayers, NextActor = 1;
        public Peer Master;
        public readonly List<Peer> Players = new List<Peer>();
    }

    static readonly object gate = new object();
    static readonly List<Room> rooms = new List<Room>();
    static int roomsMade;

    static void Main()
    {
        var endPoint = Protocol.ServerEndPoint();
        var listener = new TcpListener(endPoint);
        listener.Start();
        Console.WriteLine("Photon server stand-in listening on " + endPoint);
        while (true)
        {
            var peer = new Peer { Tcp = listener.AcceptTcpClient() };
            new Thread(() => Serve(peer)) { IsBackground = true }.Start();
        }
    }

    static void Serve(Peer peer)
    {
        try
        {
            object[] message;
            while ((message = Protocol.Read(peer.Tcp.GetStream())) != null)
                lock (gate) Handle(peer, message);
        }
        catch (IOException) { }
        lock (gate) Leave(peer);
        peer.Tcp.Close();
    }

    static void Handle(Peer peer, object[] m)
    {
        // What a player sent for a room it has just left is dropped.
        if (peer.Room == null && (string)m[0] != "join-random" && (string)m[0] != "create") return;
        switch ((string)m[0])
        {
            case "join-random":
                var open = rooms.Find(r => r.GameVersion == (string)m[1] && r.Players.Count < r.MaxPlayers);
                if (open == null) Send(peer, "join-failed");
                else Join(peer, open, (string)m[2]);
                break;
            case "create":
                // With no name given, the room gets a counter name such as "Room3", whereas the
                // Photon server generates a unique name. A name that is already taken makes a
                // second room here, where Photon rejects the create.
                var room = new Room { Name = (string)m[1] ?? "Room" + ++roomsMade, MaxPlayers = (int)m[2], GameVersion = (string)m[3] };
                rooms.Add(room);
                Join(peer, room, (string)m[4]);
                break;
            case "leave":
                Leave(peer);
                Send(peer, "left");
                break;
            case "level":
                peer.Room.Level = (string)m[1];
                ToOthers(peer, "level", m[1]);
                break;
            case "rpc":
                var relayed = new object[] { "rpc", peer.Actor, m[1], m[3], m[4] };
                if ((string)m[2] == "master") Send(peer.Room.Master, relayed);
                else ToOthers(peer, relayed);
                break;
            case "own":
                ToOthers(peer, "own", m[1], peer.Actor);
                break;
            case "ser":
                ToOthers(peer, "ser", m[1], m[2]);
                break;
        }
    }

    static void Join(Peer peer, Room room, string nickName)
    {
        peer.NickName = nickName;
        peer.Actor = room.NextActor++;
        peer.Room = room;
        room.Players.Add(peer);
        room.Master ??= peer;
        var players = room.Players.SelectMany(p => new object[] { p.Actor, p.NickName }).ToArray();
        Send(peer, "joined", peer.Actor, room.Master.Actor, room.Level, players);
        ToOthers(peer, "entered", peer.Actor, peer.NickName);
        Console.WriteLine(nickName + " joined " + room.Name + " (" + room.Players.Count + "/" + room.MaxPlayers + ")");
    }

    /// <summary>When the master leaves, the next player becomes master, and hears so with the leave.</summary>
    static void Leave(Peer peer)
    {
        var room = peer.Room;
        if (room == null) return;
        peer.Room = null;
        room.Players.Remove(peer);
        if (room.Master == peer) room.Master = room.Players.FirstOrDefault();
        if (room.Players.Count == 0) rooms.Remove(room);
        ToAll(room, "left-player", peer.Actor, room.Master?.Actor ?? 0);
        Console.WriteLine(peer.NickName + " left " + room.Name + " (" + room.Players.Count + "/" + room.MaxPlayers + ")");
    }

    static void ToOthers(Peer peer, params object[] message)
    {
        foreach (var other in peer.Room.Players)
            if (other != peer) Send(other, message);
    }

    static void ToAll(Room room, params object[] message)
    {
        foreach (var p in room.Players) Send(p, message);
    }

    static void Send(Peer peer, params object[] message)
    {
        try { Protocol.Write(peer.Tcp.GetStream(), message); }
        catch (Exception e) when (e is IOException || e is InvalidOperationException || e is ObjectDisposedException) { }
    }
}
