using UnityEngine;
using UnityEngine.UI;

// Builds in code what the Unity scene and its prefabs hold: only the objects and fields that the scripts use.
public static class Scene {
	public const int WaterLayer = 4, MousePlaneLayer = 8, ProjectileLayer = 9, AwarenessLayer = 10;
	public static GameObject water;

	public static void Load() {
		PlayerLoop.Reset();
		PhotonServer.Reset();
		for (int i = 0; i < 32; i++) Physics.IgnoreLayerCollision(MousePlaneLayer, i);
		Physics.IgnoreLayerCollision(ProjectileLayer, AwarenessLayer);
		Physics.IgnoreLayerCollision(ProjectileLayer, ProjectileLayer);

		GameObject gameObject = new GameObject("Game");
		Game game = gameObject.AddComponent<Game>();
		game.net = gameObject.AddComponent<Net>();
		game.audio = gameObject.AddComponent<AudioManager>();
		foreach (string clip in new[] { "explosion", "gunhit", "ricochet1", "ricochet2", "ricochet3", "watersplash", "ownhit" }) {
			game.audio.clips.Add(new AudioClip { name = clip });
		}
		game.audioTheme = gameObject.AddComponent<AudioSource>();
		game.skybox = new GameObject("Skybox");

		GameObject camera = Make("Camera", null, new Vector3(0, 50, -300));
		camera.AddComponent<Camera>();
		game.gameCamera = camera.AddComponent<GameCamera>();
		camera.AddComponent<AudioListener>();

		for (int i = 0; i < 8; i++) {
			game.SpawnPoints.Add(Make("SpawnPoint", null, Quaternion.Euler(0, 45 * i, 0) * new Vector3(0, 10 * i, 300)).transform);
		}
		foreach (Vector3 point in new[] { new Vector3(900, 0, 0), new Vector3(-900, 0, 300), new Vector3(0, 0, 1000) }) {
			Box(Make("mountain", null, point), new Vector3(300, 400, 300), false);
		}

		water = Make("WaterPlane", null, new Vector3(0, -101, 0));
		water.layer = WaterLayer;
		water.AddComponent<Renderer>().materials = new[] { new Material() };
		water.AddComponent<MeshFilter>();
		Box(water, new Vector3(20000, 2, 20000), true);
		water.AddComponent<WaterBehaviour>().offsetSpeed = new Vector2(0.1f, 0);

		game.ui = BuildUI();
		RegisterPrefabs();
	}

	static UI BuildUI() {
		GameObject canvas = new GameObject("UI");
		UI ui = canvas.AddComponent<UI>();
		ui.left = Make("Left", canvas.transform, new Vector3(-400, 300, 0)).transform;
		ui.center = Make("Center", canvas.transform, new Vector3(400, 300, 0)).transform;
		ui.right = Make("Right", canvas.transform, new Vector3(1200, 300, 0)).transform;
		ui.PopupInfo = Window("PopupInfo", ui);
		ui.Menu = Window("Menu", ui);
		ui.KilledInfoWindow = Window("Killed", ui);
		ui.PopupInfoText = Make("PopupInfoText", ui.PopupInfo.transform, new Vector3()).AddComponent<Text>();

		ui.menuBarOne = Make("MenuBarOne", canvas.transform, new Vector3());
		ui.menuBarTwo = Make("MenuBarTwo", canvas.transform, new Vector3());
		ui.radar = Make("Radar", canvas.transform, new Vector3(80, 80, 0));
		ui.mousePointer = Make("MousePointer", canvas.transform, new Vector3());
		ui.planePointer = Make("PlanePointer", canvas.transform, new Vector3());
		ui.hitMark = Make("HitMark", canvas.transform, new Vector3());
		ui.hitMarkScript = ui.hitMark.AddComponent<HitMark>();
		ui.hitMarkScript.image = ui.hitMark.AddComponent<Image>();
		ui.hitMarkScript.image.color = new Color(1, 1, 1, 0);
		GameObject damageScreen = Make("DamageScreen", canvas.transform, new Vector3());
		ui.damageScreen = damageScreen.AddComponent<DamageScreen>();
		ui.damageScreen.image = damageScreen.AddComponent<Image>();
		ui.damageScreen.image.color = new Color(1, 0, 0, 0);

		ui.matchTime = Make("MatchTime", canvas.transform, new Vector3(400, 580, 0));
		ui.matchTimeText = ui.matchTime.AddComponent<Text>();
		ui.SoundOnOff = Make("SoundButton", ui.menuBarOne.transform, new Vector3()).AddComponent<Image>();
		ui.SoundOn = new Sprite { name = "SoundOn" };
		ui.SoundOff = new Sprite { name = "SoundOff" };
		ui.SoundOnOff.sprite = ui.SoundOn;
		ui.WinnerInfo = Make("WinnerInfo", canvas.transform, new Vector3());
		ui.WinnerInfoText = ui.WinnerInfo.AddComponent<Text>();
		ui.KilledInfo = Make("KilledInfo", ui.KilledInfoWindow.transform, new Vector3());
		ui.KilledInfoText = ui.KilledInfo.AddComponent<Text>();
		for (int i = 0; i < 8; i++) {
			ui.LbSpots.Add(Make("LbSpot", canvas.transform, new Vector3(700, 560 - 20 * i, 0)).transform);
		}
		return ui;
	}

	static void RegisterPrefabs() {
		Resources.Register("PlaneController", Plane);
		Resources.Register("LeaderboardSlot", () => {
			GameObject slot = new GameObject("LeaderboardSlot");
			slot.AddComponent<LeaderboardSlotBehaviour>().text = slot.AddComponent<Text>();
			return slot;
		});
		Resources.Register("EnemyPointer", () => {
			GameObject pointer = new GameObject("EnemyPointer");
			pointer.AddComponent<EnemyPointerBehaviour>();
			return pointer;
		});
		Resources.Register("Projectile", () => {
			GameObject projectile = new GameObject("Projectile");
			projectile.layer = ProjectileLayer;
			projectile.AddComponent<Rigidbody>();
			Box(projectile, Vector3.one, false);
			projectile.AddComponent<ProjectileBehaviour>();
			return projectile;
		});
		foreach (string name in new[] { "WaterSplash", "DirtSplash" }) {
			Resources.Register(name, () => {
				GameObject splash = new GameObject(name);
				splash.AddComponent<ParticleSystem>();
				return splash;
			});
		}
		foreach (string name in new[] { "debrisbody", "debriswing" }) {
			Resources.Register(name, () => {
				GameObject debris = new GameObject(name);
				debris.AddComponent<Rigidbody>();
				return debris;
			});
		}
	}

	//The plane: its body, a hitbox around it, the mountain awareness trigger and the mouse plane ahead
	static GameObject Plane() {
		GameObject plane = new GameObject("PlaneController");
		plane.AddComponent<Rigidbody>();
		Box(plane, new Vector3(6, 6, 6), false);
		plane.AddComponent<PhotonView>();
		PlaneController pc = plane.AddComponent<PlaneController>();
		pc.health = 100;
		pc.maxForwardsVelocity = 40f;
		pc.MouseMask = 1 << MousePlaneLayer;
		pc.waterMask = 1 << WaterLayer;
		pc.MousePlane = Make("MousePlane", plane.transform, new Vector3(0, 0, 100));
		pc.MousePlane.layer = MousePlaneLayer;
		Box(pc.MousePlane, new Vector3(100, 100, 100), true);
		pc.MouseRef = Make("MouseRef", plane.transform, new Vector3()).transform;
		pc.model = Make("Model", plane.transform, new Vector3()).transform;
		pc.model.gameObject.AddComponent<Renderer>().materials = new[] { new Material(), new Material(), new Material() };
		pc.NearWaterParticles = Make("NearWaterParticles", plane.transform, new Vector3()).AddComponent<ParticleSystem>();
		pc.engineSound = plane.AddComponent<AudioSource>();
		pc.whiteNoise = plane.AddComponent<AudioSource>();
		pc.windNoise = plane.AddComponent<AudioSource>();
		pc.combatSystem = plane.AddComponent<CombatSystem>();
		pc.wp = plane.AddComponent<WaypointController>();
		pc.ai = plane.AddComponent<AIController>();
		Box(Make("Hitbox", plane.transform, new Vector3()), new Vector3(24, 24, 24), true);
		GameObject awareness = Make("AwarenessTrigger", plane.transform, new Vector3());
		awareness.layer = AwarenessLayer;
		Box(awareness, new Vector3(300, 300, 300), true);
		return plane;
	}

	static GameWindow Window(string name, UI ui) {
		GameWindow window = Make(name, ui.transform, ui.right.position).AddComponent<GameWindow>();
		window.current = ui.right;
		return window;
	}

	static GameObject Make(string name, Transform parent, Vector3 position) {
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = position;
		return obj;
	}

	static void Box(GameObject obj, Vector3 size, bool isTrigger) {
		Collider box = obj.AddComponent<Collider>();
		box.size = size;
		box.isTrigger = isTrigger;
	}
}
