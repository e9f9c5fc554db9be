/*
 * Runs the whole game scene under xUnit. The constructor sends Console output into a log, seeds
 * Unity's random generator and loads the scene. It then runs the player loop until the first match
 * is under way, so each test starts with the clock running. Tests set state directly (positions,
 * kill counts, match time, Input fields, Photon room events) and advance simulated time with
 * PlayerLoop.Frame or Run. They then check UI text, actor lists and logged messages. Parallel runs
 * are disabled for the assembly because the tests share Game.instance, Console output, Input and
 * PhotonNetwork.
 */
using System;
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test a job, through the scene that example/ builds, then the rules that the jobs rest on.
public class JobTests {
	/// <summary>
	/// Collects everything written to Console, so tests can check logged messages such as "sound
	/// explosion". Some tests clear it first so that they count or exclude only their own output.
	/// </summary>
	StringWriter log = new StringWriter();
	Game game;
	UI ui;

	//The scene, run until the match has started
	public JobTests() {
		// Redirecting before the scene loads means messages from setup and from the match start
		// also reach the log; the clock test relies on "Match started!" already being there.
		Console.SetOut(log);
		// A fixed seed makes Unity's random draws repeat on every run, so the scene and the exact
		// values checked below stay the same.
		UnityEngine.Random.InitState(5);
		Scene.Load();
		// Connecting and joining take about 0.5 s, as the first test shows; the rest of the 1.5 s
		// lets the match begin.
		PlayerLoop.Run(1.5f);
		game = Game.instance;
		ui = game.ui;
	}

	/// <summary>
	/// Spawns the local player's plane and runs one frame, then returns the controller the network
	/// layer now holds for the player.
	/// </summary>
	PlaneController Play() {
		game.net.SpawnMyActor();
		PlayerLoop.Frame();
		return game.net.MyController;
	}

	/// <summary>
	/// Looks up an AI plane by its AI id among the live actors. It returns null after that plane is
	/// destroyed and before it respawns.
	/// </summary>
	PlaneController Ai(int id) {
		return game.Actors.Find(a => a.isAI && a.aiId == id);
	}

	/// <summary>
	/// Teleports a plane and points its nose along forward; the game reacts on the next frame the
	/// test runs.
	/// </summary>
	static void Place(PlaneController plane, Vector3 position, Vector3 forward) {
		plane.transform.position = position;
		plane.transform.rotation = Quaternion.LookRotation(forward);
	}

	/// <summary>
	/// Stores the count in the player's Photon custom properties under "kills". Game.GetKills reads
	/// from there, as the restart check that reads 0 shows.
	/// </summary>
	static void SetKills(PhotonPlayer player, int kills) {
		player.SetCustomProperties(new Hashtable { { "kills", kills } });
	}

	[Fact]
	public void ConnectsAndJoinsARoomWithFourAIPlanes() {
		// This test loads the scene again itself, so the constructor's log is cleared and only
		// this load's AI messages are counted.
		log.GetStringBuilder().Clear();
		Scene.Load();
		PlayerLoop.Frame();
		Assert.Equal("popupInfo", Game.instance.ui.curScreen);
		Assert.Equal("Connecting to nearest region..", Game.instance.ui.PopupInfoText.text);
		PlayerLoop.Run(0.5f);
		Assert.True(PhotonNetwork.isMasterClient);
		// One slot per room member: the local player plus the four AI players counted below.
		Assert.Equal(5, Game.instance.ui.LbSlots.Count);
		// Splitting on the phrase gives one more piece than there are matches, hence the minus
		// one.
		Assert.Equal(4, log.ToString().Split("identified ai actor").Length - 1);
		Assert.Equal("menu", Game.instance.ui.curScreen);
		Assert.Equal("- Waiting for Players -", Game.instance.ui.matchTimeText.text);
	}

	[Fact]
	public void MatchClockCountsDownEndsAndStartsANewMatch() {
		Assert.Contains("Match started!", log.ToString());
		PlayerLoop.Run(1f);
		// A match lasts 60 s. About 1.x s have passed since it started, which leaves 58.x s, shown
		// rounded down as 0:58.
		Assert.Equal("0:58", ui.matchTimeText.text);
		SetKills(game.fakePlayers[1], 2);
		// A near-zero match time ends the match on the next frame instead of waiting out the
		// minute.
		game.net.matchTime = 0.01f;
		PlayerLoop.Frame();
		Assert.Equal("- Match Ended -", ui.matchTimeText.text);
		Assert.Contains("New Match Starting in <color=orange>10</color>", ui.WinnerInfoText.text);
		// The 10 s countdown from the winner text must pass before the restart is logged and kills
		// are reset.
		PlayerLoop.Run(10f);
		Assert.Contains("Match restarting!", log.ToString());
		Assert.Equal(0, Game.GetKills(game.fakePlayers[1]));
		PlayerLoop.Run(1.1f);
		// The restarted match runs on a longer clock than the first 60 s one: 1.1 s in, it still
		// reads over two minutes.
		Assert.Equal("2:19", ui.matchTimeText.text);
	}

	[Fact]
	public void ClockReadsWholeSecondsRoundedDown() {
		// 9.5 s shows 0:09 and 59.7 s shows 0:59, so seconds are truncated and padded to two
		// digits, not rounded to the nearest second.
		game.net.matchTime = 9.5f;
		PlayerLoop.Frame();
		Assert.Equal("0:09", ui.matchTimeText.text);
		game.net.matchTime = 59.7f;
		PlayerLoop.Frame();
		Assert.Equal("0:59", ui.matchTimeText.text);
	}

	[Fact]
	public void WinningPlayerIsNamedAndRespawnedWithTheCameraOnIt() {
		// 50 kills puts the local player on top, so the end of the match picks it and gives it a
		// plane for the camera to follow.
		SetKills(PhotonNetwork.player, 50);
		game.net.matchTime = 0.01f;
		PlayerLoop.Run(0.1f);
		Assert.Same(PhotonNetwork.player, game.Winner);
		Assert.NotNull(game.net.MyController);
		Assert.Same(game.net.MyController, game.gameCamera.target);
		Assert.True(ui.WinnerInfo.activeSelf);
		Assert.StartsWith("<color=cyan>" + PhotonNetwork.playerName + "</color> won!", ui.WinnerInfoText.text);
	}

	[Fact]
	public void WinnerIsThePlayerWithTheMostKills() {
		// Here an AI player outranks the local player; unlike the test above, the local player is
		// then left with no actor.
		SetKills(PhotonNetwork.player, 3);
		SetKills(game.fakePlayers[2], 9);
		game.net.matchTime = 0.01f;
		PlayerLoop.Run(0.1f);
		Assert.Same(game.fakePlayers[2], game.Winner);
		Assert.Null(game.net.MyActor);
	}

	[Fact]
	public void PlaySpawnsThePlaneAndEverySecondPressShowsAnAd() {
		// A spawn point within 2 units of the plane shows that it started at one of them.
		PlaneController me = Play();
		Assert.Contains(game.SpawnPoints, p => Vector3.Distance(p.position, me.transform.position) < 2f);
		Assert.Same(me, game.gameCamera.target);
		Assert.Equal("ingame", ui.curScreen);
		Assert.False(Cursor.visible);
		// The theme music drops to 0.2 while flying.
		Assert.Equal(0.2f, game.audioThemeTVolume);
		// A second press while the plane exists shows an ad.
		game.net.SpawnMyActor();
		Assert.Contains("An ad was shown.", log.ToString());
		// A third press is refused with a logged message, and the existing controller stays in
		// place.
		game.net.SpawnMyActor();
		Assert.Contains("Can't spawn player actor: actor already exists.", log.ToString());
		Assert.Same(me, game.net.MyController);
		//A press before the first match, when the player has no kills yet
		Scene.Load();
		// Only 0.5 s runs, the point where the first test still sees the menu waiting for players;
		// spawning must still add the plane to the actors.
		PlayerLoop.Run(0.5f);
		Game.instance.net.SpawnMyActor();
		PlayerLoop.Frame();
		Assert.Contains(Game.instance.net.MyController, Game.instance.Actors);
	}

	[Fact]
	public void PlayerPlaneSpeedsUpSteersToTheMouseAndHearsTheWater() {
		PlaneController me = Play();
		// The mouse sits right of the nose crosshair (x 400 in the crosshair test), so the nose
		// should swing toward +x; holding LeftArrow drives yawAngle to -200.
		Input.mousePosition = new Vector3(700, 300, 0);
		Input.key = KeyCode.LeftArrow;
		PlayerLoop.Run(2f);
		// Within two seconds the speed reaches its cap, compared to two decimals.
		Assert.Equal(me.maxForwardsVelocity, me.velocity.magnitude, 2);
		Assert.True(me.transform.forward.x > 0.2f);
		Assert.Equal(-200f, me.yawAngle);
		// The skybox follows the plane along z and stays within 2 units of it.
		Assert.InRange(game.skybox.transform.position.z - me.transform.position.z, -2f, 2f);
		float white = me.whiteNoise.volume, wind = me.windNoise.volume;
		// Diving down at y -96, just above the water (a plane at -101 dies in the crash test),
		// starts the spray particles and raises both noise volumes.
		Place(me, new Vector3(0, -96, 0), Vector3.down);
		PlayerLoop.Frame();
		Assert.True(me.NearWaterParticles.isPlaying);
		Assert.True(me.whiteNoise.volume > white);
		Assert.True(me.windNoise.volume > wind);
	}

	[Fact]
	public void AIPlaneShootsTheClosestPlaneAheadAndRespawnsAfterDying() {
		PlaneController ai = Ai(0), other = Ai(1);
		// Both planes face the (1,1,1) diagonal, and other's offset (200,200,200) lies exactly
		// ahead of ai along it.
		Place(ai, new Vector3(0, 1500, 0), Vector3.one);
		Place(other, new Vector3(200, 1700, 200), Vector3.one);
		PlayerLoop.Frame();
		Assert.Same(other, ai.ai.closestActor);
		Assert.True(ai.combatSystem.IsShooting);
		string name = ai.playerName;
		// 200 damage is more than the full 100 health seen in the other tests.
		ai.photonView.RPC("GetDamage", PhotonTargets.All, 200, other.player.ID);
		PlayerLoop.Run(2f);
		// Unity's overloaded == reports a destroyed object as null; Assert.Null would check only
		// the reference.
		Assert.True(ai == null);
		Assert.Null(Ai(0));
		// The respawn comes between 2 and 2.6 s after the hit and keeps the same player name.
		PlayerLoop.Run(0.6f);
		Assert.Equal(name, Ai(0).playerName);
	}

	[Fact]
	public void AIPlaneAloneFliesToWaypoints() {
		PlaneController ai = Ai(0);
		// Placed far above the others, the AI has no plane to chase and follows its waypoints.
		Place(ai, new Vector3(0, 5000, 0), new Vector3(1, 0, 0));
		Transform waypoint = ai.wp.CurWaypoint;
		PlayerLoop.Run(2f);
		// A dot product above 0.5 means the nose points within 60 degrees of the waypoint.
		Assert.True(Vector3.Dot(ai.transform.forward, (waypoint.position - ai.transform.position).normalized) > 0.5f);
		// Reaching the waypoint makes it move on to another one.
		ai.transform.position = waypoint.position;
		PlayerLoop.Frame();
		Assert.NotSame(waypoint, ai.wp.CurWaypoint);
	}

	[Fact]
	public void AIPlaneTurnsToWhoeverHitIt() {
		PlaneController ai = Ai(0), near = Ai(1), hitter = Ai(2);
		Place(ai, new Vector3(0, 1500, 0), Vector3.one);
		// near is about 173 units away and hitter is 300, so turning toward hitter shows that a
		// hit outranks the closest-plane choice.
		Place(near, new Vector3(100, 1600, 100), Vector3.one);
		Place(hitter, new Vector3(0, 1500, -300), Vector3.one);
		ai.photonView.RPC("GetDamage", PhotonTargets.All, 10, hitter.player.ID);
		PlayerLoop.Run(2f);
		Assert.Same(hitter, ai.hitter);
		// hitter lies along -z, so a forward z below -0.3 means the AI has turned round toward it.
		Assert.True(ai.transform.forward.z < -0.3f);
	}

	[Fact]
	public void BulletsDamageAnotherPlaneAndFlashTheMarks() {
		PlaneController me = Play(), target = Ai(0);
		Place(me, new Vector3(0, 1500, 0), new Vector3(0, 0, 1));
		// The target sits 40 units straight ahead; the mouse button then fires for half a second.
		Place(target, new Vector3(0, 1500, 40), new Vector3(0, 0, 1));
		PlayerLoop.Frame();
		Input.mouseButton = true;
		PlayerLoop.Run(0.5f);
		// Below 77 means more than 23 of its 100 health was lost.
		Assert.True(target.health < 77);
		Assert.True(ui.hitMarkScript.image.color.a > 0f);
		// The shooter takes no harm from its own fire.
		Assert.Equal(100, me.health);
		// Damage to the local plane makes the damage screen fully opaque at once, before any frame
		// runs.
		me.photonView.RPC("GetDamage", PhotonTargets.All, 10, target.player.ID);
		Assert.Equal(1f, ui.damageScreen.image.color.a);
		Assert.Contains("sound ownhit", log.ToString());
	}

	[Fact]
	public void OwnBulletsDoNoHarmAndABulletCountsOnce() {
		PlaneController target = Ai(0);
		Place(target, new Vector3(0, 1500, 0), new Vector3(0, 0, 1));
		GameObject own = Game.GetObjectFromPool("Projectile");
		// A pooled projectile placed on its owner's own plane must do no damage.
		own.GetComponent<ProjectileBehaviour>().owner = target;
		own.transform.position = target.transform.position;
		PlayerLoop.Frame();
		Assert.Equal(100, target.health);
		GameObject bullet = Game.GetObjectFromPool("Projectile");
		bullet.GetComponent<ProjectileBehaviour>().owner = Ai(1);
		// A bullet owned by another plane, 4 units behind the target, hits it and is switched off.
		bullet.transform.position = target.transform.position - new Vector3(0, 0, 4);
		PlayerLoop.Frame();
		int health = target.health;
		Assert.True(health < 100);
		Assert.False(bullet.activeSelf);
		PlayerLoop.Frame();
		// Switching the same bullet object back on and placing it again must not count as a second
		// hit.
		bullet.SetActive(true);
		bullet.transform.position = target.transform.position - new Vector3(0, 0, 4);
		PlayerLoop.Frame();
		Assert.Equal(health, target.health);
	}

	[Fact]
	public void BulletsSplashOnTheWaterAndRicochetOffMountains() {
		PlaneController me = Play();
		Input.mouseButton = true;
		// Pointing straight down at y -40 sends the bullets into the water; later, at x 500 facing
		// +x, they strike a mountain.
		Place(me, new Vector3(0, -40, 0), Vector3.down);
		PlayerLoop.Run(0.5f);
		Assert.Contains("sound watersplash", log.ToString());
		Place(me, new Vector3(500, 0, 0), new Vector3(1, 0, 0));
		PlayerLoop.Run(0.8f);
		Assert.Contains("sound gunhit", log.ToString());
		Assert.Contains("sound ricochet", log.ToString());
	}

	[Fact]
	public void KillGoesToTheLastDamagerAndTheVictimSeesItsKiller() {
		PlaneController me = Play(), victim = Ai(1), killer = Ai(2);
		// victim has 5 health, so the 10 damage credited to me kills it; me starts at 90 to show
		// that a kill refills health to 100.
		victim.health = 5;
		me.health = 90;
		victim.photonView.RPC("GetDamage", PhotonTargets.All, 10, me.player.ID);
		// The kill is counted at once, both on the plane and in the player's properties, without
		// waiting for a frame.
		Assert.Equal(1, me.kills);
		Assert.Equal(1, Game.GetKills(PhotonNetwork.player));
		Assert.Equal(100, me.health);
		PlayerLoop.Frame();
		Assert.True(victim == null);
		Assert.Contains("sound explosion", log.ToString());
		// killer dealt the last damage, so the death screen names that player.
		me.photonView.RPC("GetDamage", PhotonTargets.All, 200, killer.player.ID);
		Assert.Equal(killer.playerName + " killed you.", ui.KilledInfoText.text);
		Assert.Equal("killed", ui.curScreen);
		// The killed screen gives way to the menu within 2.5 s.
		PlayerLoop.Run(2.5f);
		Assert.Equal("menu", ui.curScreen);
	}

	[Fact]
	public void KillsCountOnlyWhileTheClockRuns() {
		PlaneController me = Play();
		// A negative match time means no match is running, so this lethal hit counts no kill.
		game.net.matchTime = -1f;
		Ai(1).photonView.RPC("GetDamage", PhotonTargets.All, 200, me.player.ID);
		Assert.Equal(0, me.kills);
		Assert.Equal(0, Game.GetKills(PhotonNetwork.player));
	}

	[Fact]
	public void MountainsWaterAndOtherPlanesKill() {
		PlaneController me = Play(), low = Ai(1), a = Ai(2), b = Ai(3);
		// me flies toward a mountain from x 720, low is below the water line, and a and b are 2
		// units apart, so they collide.
		Place(me, new Vector3(720, 0, 0), new Vector3(1, 0, 0));
		Place(low, new Vector3(0, -101, 0), Vector3.down);
		Place(a, new Vector3(0, 1500, 0), Vector3.one);
		Place(b, new Vector3(0, 1500, 2), Vector3.one);
		//Another player's plane that hits a mountain doesn't kill this player
		PhotonServer.Join("Bob");
		// Ownership is handed to Bob after the plane is created, so the plane counts as his.
		PhotonNetwork.Instantiate("PlaneController", new Vector3(0, 0, 1000), Quaternion.identity, 0).GetComponent<PhotonView>().owner = PhotonNetwork.playerList[1];
		PlayerLoop.Frame();
		// One frame in, the local player is still flying.
		Assert.Equal("ingame", ui.curScreen);
		PlayerLoop.Run(1.5f);
		Assert.Equal("You crashed!", ui.KilledInfoText.text);
		Assert.True(me == null && low == null && a == null && b == null);
	}

	[Fact]
	public void LeaderboardRanksByKillsAndDropsPlayersWhoLeave() {
		PhotonServer.Join("Zed");
		// A player with an empty nickname appears as Guest followed by a number.
		PhotonServer.Join("");
		SetKills(game.fakePlayers[2], 30);
		PlayerLoop.Run(0.1f);
		LeaderboardSlot best = ui.LbSlots.Find(s => s.owner == game.fakePlayers[2]);
		Assert.Equal("#1 " + best.owner.NickName + "(30 kills)", best.slotActor.GetComponent<LeaderboardSlotBehaviour>().text.text);
		// The top-ranked slot is moved to the height of the first leaderboard spot.
		Assert.Equal(ui.LbSpots[0].position.y, best.slotActor.transform.position.y);
		LeaderboardSlot guest = ui.LbSlots.Find(s => s.owner.NickName.Length == 0);
		Assert.Matches("^#\\d+ Guest \\d+$", guest.slotActor.GetComponent<LeaderboardSlotBehaviour>().text.text);
		LeaderboardSlot zed = ui.LbSlots.Find(s => s.owner.NickName == "Zed");
		// Leaving removes the slot from the list, and its object is destroyed by the next frame.
		PhotonServer.Leave("Zed");
		PlayerLoop.Frame();
		Assert.DoesNotContain(zed, ui.LbSlots);
		Assert.True(zed.slotActor == null);
	}

	[Fact]
	public void RadarArrowPointsToItsPlaneAndGoesWithIt() {
		PlaneController me = Play();
		EnemyPointerBehaviour pointer = ui.radar.transform.Find("EnemyPointer(Clone)").GetComponent<EnemyPointerBehaviour>();
		Place(me, new Vector3(0, 1500, 0), new Vector3(0, 0, 1));
		// The arrow's target is moved so that the test sets the direction.
		pointer.target.position = new Vector3(300, 1500, 0);
		PlayerLoop.Frame();
		// The target is 300 units along +x while the player faces +z, so the arrow's up vector
		// turns right, with x about 1.
		Assert.Equal(1f, (pointer.transform.rotation * Vector3.up).x, 1);
		PhotonNetwork.Destroy(pointer.target.gameObject);
		PlayerLoop.Run(0.1f);
		// Destroying the target plane removes its arrow within 0.1 s.
		Assert.True(pointer == null);
	}

	[Fact]
	public void ScreensSlideTheOldWindowOutAndTheNewOneIn() {
		ui.ShowKilled(null);
		Assert.Same(ui.right, ui.Menu.current);
		Assert.True(ui.KilledInfo.activeSelf && ui.matchTime.activeSelf && Cursor.visible);
		Assert.False(ui.menuBarOne.activeSelf || ui.radar.activeSelf || ui.mousePointer.activeSelf);
		PlayerLoop.Run(0.3f);
		Assert.Same(ui.center, ui.KilledInfoWindow.current);
		// 0.3 s in, the window is heading for the centre but is still more than 50 units left of
		// it, so the move is animated.
		Assert.True(ui.KilledInfoWindow.transform.position.x < ui.center.position.x - 50f);
		PlayerLoop.Run(1f);
		Assert.Equal(ui.center.position.x, ui.KilledInfoWindow.transform.position.x, 0);
		// After 1.3 s the window has arrived, and the menu sits more than 700 units right of the
		// centre.
		Assert.True(ui.Menu.transform.position.x > ui.center.position.x + 700f);
	}

	[Fact]
	public void CrosshairsFollowTheMouseAndTheNose() {
		Play();
		PlayerLoop.Run(0.5f);
		// Just after spawning, the nose crosshair sits at about (400, 298).
		Assert.Equal(400f, ui.planePointer.transform.position.x, 0);
		Assert.Equal(298f, ui.planePointer.transform.position.y, 0);
		Input.mousePosition = new Vector3(500, 350, 0);
		PlayerLoop.Frame();
		Assert.Equal(500f, ui.mousePointer.transform.position.x);
		Assert.Equal(350f, ui.mousePointer.transform.position.y);
		// The hit mark shares the nose crosshair's height.
		Assert.Equal(ui.planePointer.transform.position.y, ui.hitMark.transform.position.y);
	}

	[Fact]
	public void SoundButtonSilencesTheGame() {
		PlaneController me = Play();
		PlayerLoop.Run(1f);
		float theme = game.audioTheme.volume;
		// Turning sound off swaps the button sprite, silences engine and wind, and lowers the
		// theme volume over time.
		ui.ToggleSound();
		Assert.Same(ui.SoundOff, ui.SoundOnOff.sprite);
		PlayerLoop.Run(0.5f);
		Assert.Equal(0f, me.engineSound.volume);
		Assert.Equal(0f, me.windNoise.volume);
		Assert.True(game.audioTheme.volume < theme);
		// With sound off, playing a 3D sound writes nothing, where sounds would otherwise log
		// "sound <name>".
		log.GetStringBuilder().Clear();
		game.audio.PlayRandomSound3D(new[] { "explosion" }, 1f, new Vector3(), 1f);
		Assert.Equal("", log.ToString());
		ui.ToggleSound();
		Assert.Same(ui.SoundOn, ui.SoundOnOff.sprite);
	}

	[Fact]
	public void RoomEventsMoveSlotsTheMasterRoleAndPlaneState() {
		PhotonServer.Join("Ann");
		// Each join adds a slot: five becomes six.
		Assert.Equal(6, ui.LbSlots.Count);
		PlayerLoop.Pause();
		// Once Ann has joined, this client is no longer master.
		Assert.False(PhotonNetwork.isMasterClient);
		game.net.matchTime = -1f;
		PhotonServer.Leave("Ann");
		Assert.Equal(5, ui.LbSlots.Count);
		Assert.True(PhotonNetwork.isMasterClient);
		// When it becomes master again with no match running, this client restarts the clock at 60
		// s.
		Assert.Equal(60f, game.net.matchTime);
		game.net.matchTime = -1f;
		game.net.matchStarted = true;
		// Dropping the connection clears the started flag.
		PhotonServer.Drop();
		Assert.False(game.net.matchStarted);

		PlaneController ai = Ai(0);
		ai.combatSystem.IsShooting = true;
		PhotonServer.Join("Bob");
		PlaneController copy = PhotonNetwork.Instantiate("PlaneController", new Vector3(), Quaternion.identity, 0).GetComponent<PlaneController>();
		copy.photonView.owner = PhotonNetwork.playerList[1];
		// One stream is written by the AI's serializer and read back into Bob's copy, which checks
		// that the AI flags, shooting state and health travel across.
		PhotonStream stream = new PhotonStream(true);
		ai.OnPhotonSerializeView(stream, new PhotonMessageInfo());
		stream.isWriting = false;
		copy.OnPhotonSerializeView(stream, new PhotonMessageInfo());
		Assert.True(copy.isAI && copy.aiId == 0 && copy.combatSystem.IsShooting);
		Assert.Equal(ai.health, copy.health);
		Vector3 position = ai.transform.position;
		// Within a second the copy moves to within 5 units of the position the stream carried.
		PlayerLoop.Run(1f);
		Assert.True(Vector3.Distance(position, copy.transform.position) < 5f);
	}

	[Fact]
	public void WaterTextureScrolls() {
		Vector2 offset = Scene.water.GetComponent<Renderer>().material.mainTextureOffset;
		PlayerLoop.Run(1f);
		// The water's texture offset moves 0.1 along x per second, checked to three decimals.
		Assert.Equal(offset.x + 0.1f, Scene.water.GetComponent<Renderer>().material.mainTextureOffset.x, 3);
	}
}
