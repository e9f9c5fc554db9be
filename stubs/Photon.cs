// A plain stand-in for Photon PUN's client and the Photon server, not Photon: one local client in one process.
// The server holds no room but the one this client creates. Remote players are only names that the host makes
// join or leave: they run no client, so an event raised to them reaches no one and an RPC runs here alone.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon {
	//A missing key reads null
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}
	}
}

namespace Photon {
	public class PunBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }

		public virtual void OnJoinedLobby() { }

		public virtual void OnJoinedRoom() { }

		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }

		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }

		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }

		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }

		public virtual void OnDisconnectedFromPhoton() { }
	}
}

public class PunRPC : Attribute { }

public enum PhotonTargets { All, AllBuffered }

public struct PhotonMessageInfo { }

public class RoomOptions {
	public byte MaxPlayers;
}

public class Room {
	public string Name;
}

public delegate void EventCallback(byte eventCode, object content, int senderId);

public class PhotonPlayer {
	public string NickName = "";
	public int ID;
	public Hashtable CustomProperties;

	public PhotonPlayer(bool isLocal, int actorID, Hashtable properties) {
		ID = actorID;
		CustomProperties = properties;
	}

	public bool IsMasterClient { get { return PhotonNetwork.masterClient == this; } }

	public void SetCustomProperties(Hashtable propertiesToSet) {
		foreach (KeyValuePair<object, object> property in propertiesToSet) CustomProperties[property.Key] = property.Value;
	}
}

public class PhotonView : MonoBehaviour {
	public PhotonPlayer owner;

	public bool isMine { get { return owner == PhotonNetwork.player; } }

	//Runs the [PunRPC] method of that name on this object, at once
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList()) {
			System.Reflection.MethodInfo method = b.GetType().GetMethod(methodName);
			if (method != null && method.IsDefined(typeof(PunRPC), true)) PlayerLoop.Send(b, methodName, parameters);
		}
	}
}

//Serialize writes the value, or reads the written values back in order
public class PhotonStream {
	public bool isWriting;
	List<object> values = new List<object>();
	int next;

	public PhotonStream(bool write) { isWriting = write; }

	public void Serialize<T>(ref T value) {
		if (isWriting) values.Add(value);
		else value = (T)values[next++];
	}
}

public static class PhotonNetwork {
	public static PhotonPlayer player;
	internal static PhotonPlayer masterClient;
	public static Room room;
	public static EventCallback OnEventCall;
	internal static List<PhotonPlayer> players = new List<PhotonPlayer>();

	public static string playerName { get { return player.NickName; } set { player.NickName = value; } }

	public static PhotonPlayer[] playerList { get { return players.ToArray(); } }

	public static bool isMasterClient { get { return room != null && masterClient == player; } }

	//The server answers on a later frame
	public static void ConnectUsingSettings(string gameVersion) { PlayerLoop.Later(() => PlayerLoop.Broadcast("OnJoinedLobby")); }

	public static void JoinRandomRoom() { PlayerLoop.Later(() => PlayerLoop.Broadcast("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" })); }

	public static void CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby) {
		room = new Room { Name = roomName };
		players.Add(player);
		masterClient = player;
		PlayerLoop.Later(() => PlayerLoop.Broadcast("OnJoinedRoom"));
	}

	//The Resources prefab's copy, owned by this client
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) {
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName));
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.GetComponent<PhotonView>().owner = player;
		return go;
	}

	public static void Destroy(GameObject targetGo) { UnityEngine.Object.Destroy(targetGo); }

	//To the other clients of the room: none runs in this process
	public static void RaiseEvent(byte eventCode, object eventContent, bool sendReliable, object options) { }

	public static void SetMasterClient(PhotonPlayer masterClientPlayer) {
		masterClient = masterClientPlayer;
		PlayerLoop.Broadcast("OnMasterClientSwitched", masterClientPlayer);
	}
}

//The server's side, called by the host: a fresh server, remote players joining or leaving, a dropped connection
public static class PhotonServer {
	public static void Reset() {
		PhotonNetwork.player = new PhotonPlayer(true, 1, new Hashtable());
		PhotonNetwork.players.Clear();
		PhotonNetwork.masterClient = null;
		PhotonNetwork.room = null;
		PhotonNetwork.OnEventCall = null;
	}

	public static void Join(string nickName) {
		PhotonPlayer newPlayer = new PhotonPlayer(false, PhotonNetwork.players.Max(p => p.ID) + 1, new Hashtable()) { NickName = nickName };
		PhotonNetwork.players.Add(newPlayer);
		PlayerLoop.Broadcast("OnPhotonPlayerConnected", newPlayer);
	}

	//The lowest id becomes master when the master leaves
	public static void Leave(string nickName) {
		PhotonPlayer otherPlayer = PhotonNetwork.players.Find(p => p.NickName == nickName && p != PhotonNetwork.player);
		if (otherPlayer == null) return;
		PhotonNetwork.players.Remove(otherPlayer);
		PlayerLoop.Broadcast("OnPhotonPlayerDisconnected", otherPlayer);
		if (otherPlayer.IsMasterClient) PhotonNetwork.SetMasterClient(PhotonNetwork.players.OrderBy(p => p.ID).First());
	}

	public static void Drop() { PlayerLoop.Broadcast("OnDisconnectedFromPhoton"); }
}
