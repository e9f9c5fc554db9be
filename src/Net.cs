/*
 * Runs the Photon side of a multiplayer plane match: it connects, joins a random room or creates
 * one, fills the leaderboard with real players plus four placeholder players, and has the master
 * client spawn AI planes. Update counts down a shared match clock. The master broadcasts
 * EvMatchSync about once a second, and every client overwrites its own matchTime from that event
 * in OnEvent. While no match is running, the master checks once a second and starts one by
 * applying EvMatchStart locally and then broadcasting it. After the clock passes zero, a
 * ten-second winner phase follows before the match resets. All shared state lives on
 * Game.instance.
 */
using System;
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

public class Net : Photon.PunBehaviour {
	public GameObject MyActor;
	public PlaneController MyController;
	public bool matchStarted;
	private float matchTimeSyncTimer;
	private float matchCheckStartTimer;
	public float matchTime = 60.0f;
	public string joinedRoomName;
	public bool isFirstConnect = true;
	public int numPlays;

	// Use this for initialization
	void Start () {
		// Subscribes to custom events sent with RaiseEvent, which are all routed through OnEvent.
		PhotonNetwork.OnEventCall += this.OnEvent;
		// Random.Range with ints excludes its upper bound, so the suffix is 1 to 998.
		PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1, 999);
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID",false);
	}

	public void Connect() {
		PhotonNetwork.ConnectUsingSettings("sr1.0");
		Game.instance.ui.ShowPopup("Connecting to nearest region..");
	}

	public override void OnJoinedLobby() {
		Game.instance.ui.SetScreen(string.Empty);
		// The placeholder players are created only on the first lobby join, so a reconnect does
		// not add them again.
		if (isFirstConnect) {
			for (int i = 0; i < 4; i++) {
				ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable ();
				hash.Add ("kills", 0);
				// Negative ids from -100 to -103 keep these players apart from real Photon actor
				// numbers, which are positive.
				var fakePlayer = new PhotonPlayer(true, -100 - i, hash);
				fakePlayer.NickName = "Guest " + UnityEngine.Random.Range(1, 999);
				Game.instance.fakePlayers.Add (fakePlayer);
				Game.instance.ui.AddLeaderboardSlotForPhotonPlayer (fakePlayer);
			}
			isFirstConnect = false;
		}
		// If no room can be joined, OnPhotonRandomJoinFailed creates one.
		PhotonNetwork.JoinRandomRoom ();
	}

	public override void OnJoinedRoom() {
		joinedRoomName = PhotonNetwork.room.Name;
		foreach (var plr in PhotonNetwork.playerList) {
			Game.instance.ui.AddLeaderboardSlotForPhotonPlayer (plr);
		}
		// Only the master spawns AI. Other clients instead look up the AI planes that already
		// exist.
		if (PhotonNetwork.isMasterClient) {
			SpawnAI ();
		} else {
			StartCoroutine (IdentifyAIDelayed ());
		}
		Game.instance.ui.SetScreen("menu");
		Game.instance.ui.matchTimeText.text = "- Waiting for Players -";
	}
		
	public void SpawnAI() {
		if (PhotonNetwork.isMasterClient) {
			for (int i = 0; i < 4; i++) {
				// The index always falls inside the list, but at least one spawn point is needed
				// or the lookup below throws.
				int rndSpawnPoint = UnityEngine.Random.Range(0, Game.instance.SpawnPoints.Count);
				Vector3 spawnPos = Game.instance.SpawnPoints[rndSpawnPoint].position;
				var actor = PhotonNetwork.Instantiate("PlaneController", spawnPos, Quaternion.identity, 0);
				actor.GetComponent<PlaneController>().isAI = true;
				// aiId 0 to 3 lines up with the index of each placeholder player in fakePlayers.
				actor.GetComponent<PlaneController>().aiId = i;	
			}
		}
	}

	public IEnumerator RespawnAI(PhotonPlayer aiPlayer, int id, string playerName) {
		if (PhotonNetwork.isMasterClient) {
			yield return new WaitForSeconds(2.5f);
			int rndSpawnPoint = UnityEngine.Random.Range(0, Game.instance.SpawnPoints.Count);
			Vector3 spawnPos = Game.instance.SpawnPoints [rndSpawnPoint].position;
			var aiActor = PhotonNetwork.Instantiate ("PlaneController", spawnPos, Quaternion.identity, 0);
			aiActor.GetComponent<PlaneController> ().isAI = true;
			aiActor.GetComponent<PlaneController> ().aiId = id;
			aiActor.GetComponent<PlaneController> ().playerName = playerName;
			// Carries the kill count over from the player's "kills" property. That property must
			// hold an int, which every placeholder player gets when it is created.
			aiActor.GetComponent<PlaneController> ().kills = (int)aiPlayer.CustomProperties["kills"];
		}
	}

	private IEnumerator IdentifyAIDelayed() {
		yield return new WaitForSeconds(0.1f);
		// Matches each placeholder index to the actor whose aiId equals it, after waiting 0.1
		// seconds.
		for (int i = 0; i < Game.instance.fakePlayers.Count; i++) {
			PlaneController ai = Game.instance.Actors.Find(a => a.aiId == i);
			if (ai != null) {
				ai.IdentifyDelayed();
			}
		}
	}

	public override void OnPhotonRandomJoinFailed (object[] codeAndMsg) {
		RoomOptions roomOpts = new RoomOptions ();
		roomOpts.MaxPlayers = 12;
		PhotonNetwork.CreateRoom ("room" + UnityEngine.Random.Range(1, 777), roomOpts, null);
	}
		
	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		Game.instance.ui.AddLeaderboardSlotForPhotonPlayer (newPlayer);
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		// Drops the leaving player's leaderboard slot and destroys the actor object attached to
		// it.
		LeaderboardSlot slot = Game.instance.ui.LbSlots.Find (s => s.owner == otherPlayer);
		if (slot != null) {
			if (slot.slotActor != null) {
				Destroy (slot.slotActor);
			}
			Game.instance.ui.LbSlots.Remove (slot);
		}
	}

	public override void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
		//not specific to match start/end
		if (matchTime < 0) {
			matchStarted = false;
			matchTime = 60.0f;
			Debug.Log ("Match restarting!");
		} else if (Game.instance.Actors.Count == 1) {
			if (PhotonNetwork.isMasterClient) {
				SpawnAI ();
			} else {
				StartCoroutine (IdentifyAIDelayed ());
			}
		}
	}

	public override void OnDisconnectedFromPhoton() {
		//match ended
		if (matchTime < 0) {
			matchStarted = false;
			matchTime = 60.0f;
			Game.instance.ui.HideWinner ();
		}
	}

	private void OnApplicationPause(bool pause) {
		// Hands the master role to the first other player, because clock syncing and AI spawning
		// depend on isMasterClient.
		if (pause && PhotonNetwork.isMasterClient) {
			var otherPlrs = PhotonNetwork.playerList.ToList();
			otherPlrs.RemoveAll (p => p.IsMasterClient);
			if (otherPlrs.Count > 0) {
				PhotonNetwork.SetMasterClient (otherPlrs [0]);
			}
		}
	}


	const byte EvMatchStart = 0;
	const byte EvMatchSync = 1;
	/// <summary>
	/// Public so that code outside this class can raise the respawn event.
	/// </summary>
	public const byte EvMatchRespawnPlayer = 2;

	public void OnEvent(byte eCode, object content, int senderId) {
		switch (eCode) {
		case EvMatchStart:
			//Destroy it here to avoid issues
			if (Game.instance.net.MyActor != null) {
				PhotonNetwork.Destroy (Game.instance.net.MyActor);
			}
			ExitGames.Client.Photon.Hashtable hashUpdate = new ExitGames.Client.Photon.Hashtable ();
			hashUpdate.Add ("kills", 0);
			PhotonNetwork.player.SetCustomProperties (hashUpdate);
			Game.instance.ui.SetScreen("menu");
			Game.instance.Winner = null;
			Game.instance.WinnerActor = null;
			matchStarted = true;
			Debug.Log ("Match started!");
			break;
		case EvMatchSync:
			if (!matchStarted) {
				matchStarted = true;
			}
			// The master's time replaces the local countdown, so clients never drift by more than
			// about one sync interval.
			matchTime = (float)content;
			break;
		case EvMatchRespawnPlayer:
			// Only the client that won respawns on this event.
			if (Game.instance.Winner == PhotonNetwork.player) {
				Game.instance.net.SpawnMyActor ();
			}
			break;
		}
	}

	//spawns own actor controller if doesn't exist
	public void SpawnMyActor() {
		// Calls alternate between spawning and showing an ad. Starting from 0, the count goes to 1
		// and the plane spawns; the next call makes it 2, which shows an ad and resets it to 0.
		numPlays++;
		if (numPlays > 1) {
			Game.instance.audioThemeTVolume = 0f;
			//ADS
			Advertisement.Show();
			numPlays = 0;
			return;
		}
		Game.instance.audioThemeTVolume = 0.3f;
		if (MyActor == null) {
			//spawn player controller
			int rndSpawnPoint = UnityEngine.Random.Range(0, Game.instance.SpawnPoints.Count);
			Vector3 spawnPos = Game.instance.SpawnPoints[rndSpawnPoint].position;
			var myActor = PhotonNetwork.Instantiate ("PlaneController", spawnPos, Quaternion.identity, 0);
			Game.instance.gameCamera.target = myActor.GetComponent<PlaneController> ();
			MyController = myActor.GetComponent<PlaneController> ();
			Game.instance.ui.SetScreen ("ingame");
			MyActor = myActor;
		} else {
			Debug.Log ("Can't spawn player actor: actor already exists.");
		}
	}

	// Update is called once per frame
	void Update () {
		if (matchStarted) {
			matchTime -= UnityEngine.Time.deltaTime;
			// Example: 75.4 gives 1 and 15, shown as "1:15". 65.2 gives 1 and 5, shown as "1:05".
			float matchTimeMinutes = Mathf.Floor(matchTime / 60f);
			float matchTimeSeconds = Mathf.FloorToInt(matchTime % 60f);

			if (PhotonNetwork.isMasterClient) {
				matchTimeSyncTimer += UnityEngine.Time.deltaTime;
				if (matchTimeSyncTimer >= 1.00f) {
					object content = matchTime;
					// The false argument sends the event unreliably. That is acceptable because
					// the next sync replaces any lost one.
					PhotonNetwork.RaiseEvent (EvMatchSync, content, false, null);
					matchTimeSyncTimer = 0;
				}
			}
			//update match timer
			if (matchTime > 0) {
				if (matchTimeSeconds > 9) {
					Game.instance.ui.matchTimeText.text = matchTimeMinutes + ":" + matchTimeSeconds;
				} else {
					Game.instance.ui.matchTimeText.text = matchTimeMinutes + ":0" + matchTimeSeconds;
				}
			} else {
				Game.instance.ui.matchTimeText.text = "- Match Ended -";
				// Example: matchTime -3.2 gives 6.8, which displays as "7" seconds.
				float newMatchIn = (matchTime + 10f);
				Game.instance.ui.WinnerInfoText.text = "<color=cyan>"+Game.instance.winnerNickname+"</color> won!\n"+"<size=12>New Match Starting in <color=orange>" + newMatchIn.ToString("F0") + "</color> seconds</size>";
				// At -10 the placeholder kills reset and the match stops, so the start check below
				// can launch the next match.
				if (matchTime <= -10) {
					//reset fake players kills
					foreach (var fPlr in Game.instance.fakePlayers) {
						ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable ();
						hash.Add ("kills", 0);
						fPlr.SetCustomProperties (hash);
					}

					//start a new match
					matchStarted = false;
					matchTime = 140.0f;
					Debug.Log ("Match restarting!");
				}
			}
			// Resetting here makes the start check wait a full second after a match stops.
			matchCheckStartTimer = 0.0f;
		} else {
			matchCheckStartTimer += UnityEngine.Time.deltaTime;
			if (matchCheckStartTimer >= 1.00f) {
				if (PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length > 0) {
					//RAISE match start event
					OnEvent (EvMatchStart, null, 0);
					PhotonNetwork.RaiseEvent (EvMatchStart, null, true, null);
				}
				matchCheckStartTimer = 0.0f;
			}
		}
	}
}
