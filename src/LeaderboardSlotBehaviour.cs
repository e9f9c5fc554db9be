using UnityEngine;
using UnityEngine.UI;

//Ranks a leaderboard row by its player's kills and moves it to its place.
public class LeaderboardSlotBehaviour : MonoBehaviour {
	public LeaderboardSlot slot;
	public Text text;

	string guestName; //The name UI gave a player without one

	void Start() {
		guestName = text.text.Substring(text.text.IndexOf(' ') + 1).Split('(')[0];
	}

	void Update() {
		UI ui = Game.instance.ui;
		int kills = Game.GetKills(slot.owner);
		slot.spot = ui.LbSlots.FindAll(s => Game.GetKills(s.owner) > kills).Count;
		transform.position = ui.LbSpots[Mathf.Min(slot.spot, ui.LbSpots.Count - 1)].position;

		text.text = "#" + (slot.spot + 1) + " " + (slot.owner.NickName.Length == 0 ? guestName : slot.owner.NickName);
		if (slot.owner.CustomProperties["kills"] != null) {
			text.text += "(" + kills + " kills)";
		}
	}
}
