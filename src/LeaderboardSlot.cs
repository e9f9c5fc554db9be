using UnityEngine;

//A row of the leaderboard: its place, its player and the actor that shows it.
public class LeaderboardSlot {
	public int spot;
	public PhotonPlayer owner;
	public GameObject slotActor;
}
