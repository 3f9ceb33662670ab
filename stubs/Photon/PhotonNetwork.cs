// Stand-in for Photon PUN (PhotonNetwork, Room, PhotonPlayer and the state enums): not Photon itself, written from what src/ calls.
// There is no server: connecting succeeds at once on this machine, creating a room puts the local player in it as master,
// and no other room or player ever exists here, so joining a named or random room fails. Callbacks (OnConnectedToPhoton,
// OnJoinedRoom, OnPhotonJoinRoomFailed, ...) are sent by name to every MonoBehaviour, as PUN does.
using System;
using System.Reflection;
using UnityEngine;

public enum ConnectionState { Disconnected, Connected }

public enum PeerState { PeerCreated, ConnectedToMaster, Joined, Disconnected }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5 }

public class PhotonPlayer
{
}

public class Room
{
	public string name;
	public bool visible;
}

public static class PhotonNetwork
{
	public static ConnectionState connectionState { get; private set; } = ConnectionState.Disconnected;
	public static PeerState connectionStateDetailed { get; private set; } = PeerState.PeerCreated;
	public static Room room { get; private set; }

	public static bool inRoom { get { return room != null; } }
	// The local player created the only room there is, so it is the master while in it.
	public static bool isMasterClient { get { return inRoom; } }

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

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		if (!OnMaster("CreateRoom")) return false;
		room = new Room { name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, visible = isVisible };
		connectionStateDetailed = PeerState.Joined;
		Send("OnCreatedRoom");
		Send("OnJoinedRoom");
		return true;
	}

	// No room exists on this machine unless the local player is in it, so both joins fail.
	public static bool JoinRoom(string roomName)
	{
		if (!OnMaster("JoinRoom")) return false;
		Send("OnPhotonJoinRoomFailed");
		return true;
	}

	public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!OnMaster("JoinRandomRoom")) return false;
		Send("OnPhotonRandomJoinFailed");
		return true;
	}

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
		room = null;
		connectionStateDetailed = PeerState.ConnectedToMaster;
		Send("OnLeftRoom");
	}

	// Calls the parameterless method of that name on every MonoBehaviour that has one.
	static void Send(string method)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			for (Type t = o.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					PhotonView.Call(m, o, null);
					break;
				}
			}
		}
	}
}
