using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the HUD between the menu, popup, in-game and killed views, slides windows between the
/// left, center and right anchors, and builds leaderboard rows and radar markers.
/// </summary>
public class UI : MonoBehaviour {
	public Transform left;
	public Transform center;
	public Transform right;

	public string curScreen;
	public GameWindow PopupInfo; //Popup window
	public GameWindow Menu; //The game's menu
	public GameWindow KilledInfoWindow; //Window to inform the player they were killed by another player.
	public GameWindow lastWindow; // The last used window

	//Positions for in-game leaderboard
	public List<Transform> LbSpots = new List<Transform>();
	public List<LeaderboardSlot> LbSlots = new List<LeaderboardSlot>();

	public GameObject menuBarOne; //Contains all menu widgets in the first screen
	public GameObject menuBarTwo; // Contains all menu widgets in the second screen
	public GameObject radar; //The radar the player has in the left corner of the screen.

	//Crosshair images or actors
	public GameObject mousePointer;
	public GameObject planePointer;
	public GameObject hitMark;

	public GameObject matchTime;
	public Text matchTimeText;

	//Scripts
	public HitMark hitMarkScript;
	public DamageScreen damageScreen;

	//Audio On/OFF
	public Image SoundOnOff; //Image component to set the sprite of.
	public Sprite SoundOn; //Sprite for when the game's audio is enabled.
	public Sprite SoundOff; //Game sprite for when the game's audio is disabled.

	//Popup
	public Text PopupInfoText; //The actor containing the text for the Info Popup window.
	//Winner Info
	public GameObject WinnerInfo; //WinnerInfo actor
	public Text WinnerInfoText; //The actor containing the text for the Winner Info window
	//Killed Info
	public GameObject KilledInfo; //KilledInfo actor
	public Text KilledInfoText; //The actor containing the text for the killed Info window

	//Change current Screen
	public void SetScreen(string screen) {
		curScreen = screen;

		switch (screen) {
		default:
			menuBarOne.SetActive(false);
			menuBarTwo.SetActive(false);
			radar.SetActive(false);
			mousePointer.SetActive(false);
			planePointer.SetActive(false);
			hitMark.SetActive(false);
			matchTime.SetActive(false);
			WinnerInfo.SetActive(false);
			KilledInfo.SetActive(false);
			StartCoroutine(ScreenTransition(null));
			Cursor.visible = true;
			break;

		case "popupInfo":
			menuBarOne.SetActive(true);
			menuBarTwo.SetActive(true);
			radar.SetActive(false);
			mousePointer.SetActive(false);
			planePointer.SetActive(false);
			hitMark.SetActive(false);
			matchTime.SetActive(false);
			WinnerInfo.SetActive(false);
			KilledInfo.SetActive(false);
			StartCoroutine(ScreenTransition(PopupInfo));
			Cursor.visible = true;
			break;

		case "menu":
			//Bring theme to full volume
			Game.instance.audioThemeTVolume = 1f;

			menuBarOne.SetActive(true);
			menuBarTwo.SetActive(true);
			radar.SetActive(false);
			mousePointer.SetActive(false);
			planePointer.SetActive(false);
			hitMark.SetActive(false);
			matchTime.SetActive(true);
			WinnerInfo.SetActive(false);
			KilledInfo.SetActive(false);
			StartCoroutine(ScreenTransition(Menu));
			Cursor.visible = true;
			break;

		case "ingame":
			//Fade in theme, but slightly quieter to allow for ingame sound effects
			Game.instance.audioThemeTVolume = 0.2f;

			menuBarOne.SetActive(false);
			menuBarTwo.SetActive(false);
			radar.SetActive(true);
			mousePointer.SetActive(true);
			planePointer.SetActive(true);
			hitMark.SetActive(true);
			matchTime.SetActive(true);
			WinnerInfo.SetActive(false);
			KilledInfo.SetActive(false);
			StartCoroutine(ScreenTransition(null));
			// The cursor is hidden only in game, where the mouse crosshair stands in for it.
			Cursor.visible = false;
			break;

		case "killed":

			//Bring theme to full volume
			Game.instance.audioThemeTVolume = 1f;

			menuBarOne.SetActive(false);
			menuBarTwo.SetActive(false);
			radar.SetActive(false);
			mousePointer.SetActive(false);
			planePointer.SetActive(false);
			hitMark.SetActive(false);
			matchTime.SetActive(true);
			WinnerInfo.SetActive(false);
			KilledInfo.SetActive(true);
			StartCoroutine(ScreenTransition(KilledInfoWindow));
			Cursor.visible = true;
			break;
		}
	}

	//Animate the screen transition
	//Slide window currently in the center of the screen to the right
	//slide new window from the left to the center
	IEnumerator ScreenTransition(GameWindow newWindow) {
		//Move current window to the right
		if (lastWindow != null) {
			// Only the target anchor changes here; the GameWindow itself moves the window toward
			// it.
			lastWindow.current = right;
		}

		// The quarter second lets the old window start sliding out before the new one arrives.
		yield return new WaitForSeconds(0.25f);

		if (newWindow != null) {
			//Set new window to the center
			if (newWindow.current != center) {
				newWindow.transform.position = left.transform.position;
			}

			newWindow.current = center;
			lastWindow = newWindow;
			// This matches the GameObject name, so renaming the killed window in the scene turns
			// off the automatic return to the menu.
			if (newWindow.name == "Killed") {
				yield return new WaitForSeconds(2);
				//Switch to menu window automatically after 2 seconds
				if (Game.instance.net.matchTime > 0) {
					// Every SetScreen call starts a new transition, so two can run at once and
					// both change lastWindow.
					SetScreen("menu");
				}
			}
		}
	}

	//Show a popup containing a message, You probably need this a lot, make sure to use it.
	public void ShowPopup(string msg) {
		PopupInfoText.text = msg;
		SetScreen("popupInfo");
	}

	//Show the winners nickname.
	public void ShowWinner(PhotonPlayer player) {
		//Find playercontroller of player with the specified ID.
		PlaneController pc = Game.instance.Actors.Find(a => a.player.ID == player.ID);
		//Safety check, makes sure we don't mess up some other player
		if (pc != null) {
			Game.instance.winnerNickname = pc.playerName;
			WinnerInfo.SetActive(true);
			// The 10 seconds is fixed text and does not follow any timer.
			WinnerInfoText.text = "<color=cyan>" + pc.playerName + "</color> won!" + "\n<size=12>New Match Starting in <color=orange>10</color> seconds</size>";
		} else {
			Debug.Log("ShowWinner failed: couldn't find the actor of the player that won the match.");
		}
	}

	//Hide the Winner screen, it's no longer necessary
	public void HideWinner() {
		WinnerInfo.SetActive(false);
	}

	//Announce you have been killed and by whom.
	public void ShowKilled(PlaneController player) {
		// A null killer means the player crashed, and the camera then targets the player's own
		// plane.
		if (player != null) {
			KilledInfo.SetActive(true);
			KilledInfoText.text = player.playerName + " killed you.";
			//Set the target to the fire particle on the killer's plane.
			Game.instance.gameCamera.killer = player;
			SetScreen("killed");

		} else {
			KilledInfo.SetActive(true);
			KilledInfoText.text = "You crashed!";
			//Set the target to the fire particle on your own plane
			Game.instance.gameCamera.killer = null;
			SetScreen("killed");

		}
	}

	//Add a slot to the leaderboard for a specified player.
	public void AddLeaderboardSlotForPhotonPlayer(PhotonPlayer player) {
		LeaderboardSlot newSlot = new LeaderboardSlot {
			spot = 10,
			owner = player,
			slotActor = Instantiate(Resources.Load("LeaderboardSlot"), Game.instance.ui.transform) as GameObject
		};

		newSlot.slotActor.transform.position = LbSpots[0].position;

		LeaderboardSlotBehaviour lb = newSlot.slotActor.GetComponent<LeaderboardSlotBehaviour>();
		lb.slot = newSlot;

		lb.text.text = "#" + newSlot.spot;

		//if player.NickName is nothing, then they didn't set a name. Players without a name become "Guest 454" with a random number.
		if (newSlot.owner.NickName.Length == 0) {
			// Random.Range with ints leaves out the upper bound, so the number runs from 1 to 998
			// and changes each time a slot is built.
			lb.text.text += " Guest " + Random.Range(1, 999);
		} else {
			lb.text.text += " " + newSlot.owner.NickName;
		}

		//Safety check, but this'll almost always work, unless the plane is spawning in, which shouldn't happen.
		//Add the amount of kills the player has to the end.
		if (newSlot.owner.CustomProperties["kills"] != null) {
			lb.text.text += "(" + (int)newSlot.owner.CustomProperties["kills"] + " kills)";
		}
		Game.instance.ui.LbSlots.Add(newSlot);
	}

	//Switch the game's audio on or off, the menu's sound button
	public void ToggleSound() {
		Game.instance.SoundOn = !Game.instance.SoundOn;
		SoundOnOff.sprite = Game.instance.SoundOn ? SoundOn : SoundOff;
	}

	//Adds an indicator on the radar pointing to an enemy
	public void AddEnemyIndicator(Transform target) {
		//Create an actor from the object "EnemyPointer"
		GameObject pointer = Instantiate(Resources.Load("EnemyPointer"), radar.transform) as GameObject;
		//defines target
		pointer.GetComponent<EnemyPointerBehaviour>().target = target;
	}

	//Update crosshair positions etc.
	void Update() {
		if (Game.instance.net.MyController != null) {
			mousePointer.transform.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			// Projects a point 500 units ahead of the plane onto the screen, so the plane
			// crosshair shows where the nose points.
			Vector3 targetPos = Game.instance.net.MyController.transform.position + Game.instance.net.MyController.transform.forward * 500;
			planePointer.transform.position = Camera.main.WorldToScreenPoint(targetPos);

			// The hit marker follows the plane crosshair, not the mouse.
			hitMark.transform.position = planePointer.transform.position;
		}
	}



}
