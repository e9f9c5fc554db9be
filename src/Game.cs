using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Holds the game's parts, ends the match with a winner and pools reused objects.
public class Game : MonoBehaviour {
	public static Game instance;

	public UI ui;
	public Net net;
	public GameCamera gameCamera;
	public AudioManager audio;

	public List<PlaneController> Actors = new List<PlaneController>(); //Every plane in the match
	public List<PhotonPlayer> fakePlayers = new List<PhotonPlayer>(); //The players the AI planes fly for
	public List<Transform> SpawnPoints = new List<Transform>();

	//Winner of the last match
	public PhotonPlayer Winner;
	public GameObject WinnerActor;
	public string winnerNickname;

	//Audio
	public AudioSource audioTheme;
	public float audioThemeTVolume = 1f; //Volume the theme fades to
	public bool SoundOn = true;

	public GameObject skybox;

	List<GameObject> pool = new List<GameObject>();

	void Awake() {
		instance = this;
	}

	void Start() {
		net.Connect();
	}

	void Update() {
		audioTheme.volume = Mathf.Lerp(audioTheme.volume, SoundOn ? audioThemeTVolume : 0f, Time.deltaTime);

		//The clock ran out: the player with the most kills wins
		if (net.matchStarted && net.matchTime <= 0 && Winner == null) {
			List<PhotonPlayer> players = new List<PhotonPlayer>(PhotonNetwork.playerList);
			players.AddRange(fakePlayers);
			foreach (PhotonPlayer player in players) {
				if (Winner == null || GetKills(player) > GetKills(Winner)) {
					Winner = player;
				}
			}
			ui.ShowWinner(Winner);

			//Respawn the winner's plane on their own client
			if (PhotonNetwork.isMasterClient) {
				PhotonNetwork.RaiseEvent(Net.EvMatchRespawnPlayer, null, true, null);
				net.OnEvent(Net.EvMatchRespawnPlayer, null, 0);
			}
		}
	}

	//Show the winner and follow their respawned plane, once it is among the actors
	public IEnumerator MatchEndRoutine() {
		yield return null;
		ui.ShowWinner(Winner);
		gameCamera.target = WinnerActor.GetComponent<PlaneController>();
	}

	//A player's kills, 0 when they have none yet
	public static int GetKills(PhotonPlayer player) {
		if (player.CustomProperties["kills"] != null) {
			return (int)player.CustomProperties["kills"];
		}
		return 0;
	}

	//Reuse an inactive object of that name, else make one
	public static GameObject GetObjectFromPool(string name) {
		GameObject obj = instance.pool.Find(o => !o.activeSelf && o.name == name + "(Clone)");
		if (obj != null) {
			obj.SetActive(true);
		} else {
			obj = Instantiate(Resources.Load(name)) as GameObject;
			instance.pool.Add(obj);
		}
		return obj;
	}
}
