// Stand-in for Photon PUN (PhotonNetwork, Room, PhotonPlayer and the state enums): not Photon itself, written from what src/ calls.
// There is no Photon server: connecting succeeds at once, and the rooms are folders on this machine (the setting
// PHOTON_ROOMS, by default "photon-rooms" in the temp folder), so the games started here meet in them. A room's folder
// holds its options ("room": visible, open, max players), a file per player in it (named by its process id, the oldest
// is the master) and its outgoing RPCs ("<id>.rpc", one a line, kept after it leaves until the room is empty), which
// the others read, a line a fixed step.
// Callbacks (OnConnectedToPhoton, OnJoinedRoom, OnPhotonJoinRoomFailed, ...) are sent by name to every MonoBehaviour, as PUN does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public enum ConnectionState { Disconnected, Connected }

public enum PeerState { PeerCreated, ConnectedToMaster, Joined, Leaving, Disconnected }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5 }

public class PhotonPlayer
{
}

public class Room
{
	public string name;
	internal string dir;

	public bool visible
	{
		get { return Options(dir)[0] == "True"; }
		set { string[] o = Options(dir); o[0] = value.ToString(); File.WriteAllText(Path.Combine(dir, "room"), string.Join(" ", o)); }
	}

	// visible, open, max players
	internal static string[] Options(string dir)
	{
		string f = Path.Combine(dir, "room");
		return File.Exists(f) ? File.ReadAllText(f).Split(' ') : new[] { "False", "False", "0" };
	}
}

public static class PhotonNetwork
{
	static readonly string Root = Environment.GetEnvironmentVariable("PHOTON_ROOMS") ?? Path.Combine(Path.GetTempPath(), "photon-rooms");
	static readonly string Me = Environment.ProcessId.ToString();
	// How far each other player's RPCs are read.
	static readonly Dictionary<string, long> read = new Dictionary<string, long>();
	// Set on leaving a room: as in PUN, the client is back on the master server, ready for the next operation, a step later.
	static bool backToMaster;

	static PhotonNetwork()
	{
		Engine.PhysicsStep += dt =>
		{
			if (backToMaster)
			{
				backToMaster = false;
				connectionStateDetailed = PeerState.ConnectedToMaster;
				Send("OnConnectedToMaster");
			}
			Receive();
		};
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (inRoom) Leave(); };
	}

	public static ConnectionState connectionState { get; private set; } = ConnectionState.Disconnected;
	public static PeerState connectionStateDetailed { get; private set; } = PeerState.PeerCreated;
	public static Room room { get; private set; }

	public static bool inRoom { get { return room != null; } }
	public static bool isMasterClient { get { return inRoom && Players(room.dir).FirstOrDefault() == Me; } }

	public static bool ConnectToBestCloudServer(string gameVersion) { return Connect(); }

	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) { return Connect(); }

	static bool Connect()
	{
		if (connectionState != ConnectionState.Disconnected)
		{
			Debug.Log("Connect failed. Can only connect while in state 'Disconnected'. Current state: " + connectionState);
			return false;
		}
		connectionState = ConnectionState.Connected;
		connectionStateDetailed = PeerState.ConnectedToMaster;
		Send("OnConnectedToPhoton");
		Send("OnConnectedToMaster");
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected) return;
		if (inRoom) LeftRoom();
		backToMaster = false;
		connectionState = ConnectionState.Disconnected;
		connectionStateDetailed = PeerState.Disconnected;
		Send("OnDisconnectedFromPhoton");
	}

	static bool OnMaster(string op)
	{
		if (connectionStateDetailed == PeerState.ConnectedToMaster) return true;
		Debug.Log(op + " failed. Client is not on Master Server or not yet ready to call operations. State: " + connectionStateDetailed);
		return false;
	}

	static string RoomDir(string name) { return Path.Combine(Root, Uri.EscapeDataString(name)); }

	// The players in a room, oldest first; those whose game has ended are dropped.
	static string[] Players(string dir)
	{
		if (!Directory.Exists(dir)) return new string[0];
		var players = new List<FileInfo>();
		foreach (FileInfo f in new DirectoryInfo(dir).GetFiles())
		{
			if (!int.TryParse(f.Name, out int pid)) continue;
			try { System.Diagnostics.Process.GetProcessById(pid).Dispose(); players.Add(f); }
			catch (ArgumentException) { f.Delete(); File.Delete(f.FullName + ".rpc"); }
		}
		return players.OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name).Select(f => f.Name).ToArray();
	}

	static bool Joinable(string dir)
	{
		string[] o = Room.Options(dir);
		int n = Players(dir).Length;
		return n > 0 && o[1] == "True" && n < int.Parse(o[2]);
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		if (!OnMaster("CreateRoom")) return false;
		if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
		string dir = RoomDir(roomName);
		if (Players(dir).Length > 0)
		{
			Send("OnPhotonCreateRoomFailed");
			return true;
		}
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "room"), isVisible + " " + isOpen + " " + maxPlayers);
		Send("OnCreatedRoom");
		Enter(roomName, dir);
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!OnMaster("JoinRoom")) return false;
		string dir = RoomDir(roomName);
		if (Joinable(dir)) Enter(roomName, dir);
		else Send("OnPhotonJoinRoomFailed");
		return true;
	}

	// The first open, visible room with a free place.
	public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!OnMaster("JoinRandomRoom")) return false;
		string dir = Directory.Exists(Root) ? Directory.GetDirectories(Root).FirstOrDefault(d => Joinable(d) && Room.Options(d)[0] == "True") : null;
		if (dir != null) Enter(Uri.UnescapeDataString(Path.GetFileName(dir)), dir);
		else Send("OnPhotonRandomJoinFailed");
		return true;
	}

	// The players already here are read from where their RPCs stand now: what was sent before the join is not received.
	static void Enter(string roomName, string dir)
	{
		read.Clear();
		foreach (string p in Players(dir)) read[p] = Length(Path.Combine(dir, p + ".rpc"));
		File.WriteAllText(Path.Combine(dir, Me + ".rpc"), "");
		File.WriteAllText(Path.Combine(dir, Me), "");
		room = new Room { name = roomName, dir = dir };
		connectionStateDetailed = PeerState.Joined;
		Send("OnJoinedRoom");
	}

	static long Length(string f) { return File.Exists(f) ? new FileInfo(f).Length : 0; }

	public static bool LeaveRoom()
	{
		if (!inRoom)
		{
			Debug.Log("PhotonNetwork.LeaveRoom() failed: not in a room.");
			return false;
		}
		LeftRoom();
		return true;
	}

	static void LeftRoom()
	{
		Leave();
		connectionStateDetailed = PeerState.Leaving;
		backToMaster = true;
		Send("OnLeftRoom");
	}

	static void Leave()
	{
		string dir = room.dir;
		room = null;
		File.Delete(Path.Combine(dir, Me));
		if (Players(dir).Length == 0) Directory.Delete(dir, true);
	}

	// Appends an RPC for the other players: the view's name, the method, then each argument.
	internal static void SendRPC(string view, string method, object[] args)
	{
		var line = new StringBuilder(Uri.EscapeDataString(view)).Append('\t').Append(method);
		foreach (object a in args) line.Append('\t').Append(Encode(a));
		File.AppendAllText(Path.Combine(room.dir, Me + ".rpc"), line.Append('\n').ToString());
	}

	static string Encode(object a)
	{
		switch (a)
		{
			case int i: return "i" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
			case float f: return "f" + f.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
			case bool b: return b ? "b1" : "b0";
			case string s: return "s" + Uri.EscapeDataString(s);
			case Vector3 v: return "v" + Encode(v.x).Substring(1) + " " + Encode(v.y).Substring(1) + " " + Encode(v.z).Substring(1);
		}
		throw new ArgumentException("Photon cannot send a " + a.GetType().Name);
	}

	static object Decode(string s)
	{
		string v = s.Substring(1);
		switch (s[0])
		{
			case 'i': return int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
			case 'f': return float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
			case 'b': return v == "1";
			case 's': return Uri.UnescapeDataString(v);
		}
		float[] c = Array.ConvertAll(v.Split(' '), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
		return new Vector3(c[0], c[1], c[2]);
	}

	// Each fixed step in a room: a message from each other player; those who left are read to the end (their last
	// words were sent before they went), then their going is told; newcomers are told of.
	static void Receive()
	{
		if (!inRoom) return;
		string[] players = Players(room.dir).Where(p => p != Me).ToArray();
		foreach (string p in read.Keys.ToArray())
		{
			bool gone = !players.Contains(p);
			for (string line = Next(p); line != null; line = gone ? Next(p) : null)
			{
				string[] parts = line.Split('\t');
				object[] args = parts.Skip(2).Select(Decode).ToArray();
				foreach (PhotonView pv in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)))
					if (pv.gameObject.name == Uri.UnescapeDataString(parts[0])) pv.Run(parts[1], args, true);
				if (!inRoom) return;
			}
			if (gone)
			{
				read.Remove(p);
				Send("OnPhotonPlayerDisconnected", new PhotonPlayer());
			}
		}
		foreach (string p in players.Where(p => !read.ContainsKey(p)))
		{
			read[p] = 0;
			Send("OnPhotonPlayerConnected", new PhotonPlayer());
		}
	}

	// The next whole line a player sent, or null: one message a sender each step, as they would arrive over time, so a
	// game that waited its turn while the other played drains the backlog step by step (and a ship one message
	// spawns has started before the next).
	static string Next(string player)
	{
		byte[] rest;
		try
		{
			using (var f = new FileStream(Path.Combine(room.dir, player + ".rpc"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			{
				f.Seek(read[player], SeekOrigin.Begin);
				rest = new byte[f.Length - read[player]];
				f.ReadExactly(rest);
			}
		}
		catch (FileNotFoundException) { return null; }
		int end = Array.IndexOf(rest, (byte)'\n');
		if (end < 0) return null;
		read[player] += end + 1;
		return Encoding.UTF8.GetString(rest, 0, end);
	}

	// Calls the method of that name, taking these arguments, on every MonoBehaviour that has one.
	static void Send(string method, params object[] args)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			for (Type t = o.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Array.ConvertAll(args, a => a.GetType()), null);
				if (m != null)
				{
					PhotonView.Call(m, o, args);
					break;
				}
			}
		}
	}
}
