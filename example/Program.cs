// The start: a console host that builds the scene the editor would hold, runs its frames and takes
// the player's commands from standard input. It draws nothing: `show` prints what the screen shows.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the three objects that Command checks before it acts on a player's command. Everything
/// else is reached through the game's static instances.
/// </summary>
public class Host {

	/// <summary>
	/// content is the scroll area's Content, where the menu items live. replay and home are the end
	/// screen's buttons; their activeInHierarchy tells Command whether they can be pressed.
	/// </summary>
	Transform content;
	GameObject replay, home;

	static void Main(string[] args){
		// Create mode needs two arguments, as in "create 2", which builds song 2's line. With one
		// argument the values fall back to false and 0, and a second argument that is not a number
		// makes int.Parse throw.
		Host host = Build (args.Length > 1 && args [0] == "create", args.Length > 1 ? int.Parse (args [1]) : 0);
		string line;
		// Reading stops at the end of input, when ReadLine gives null.
		while ((line = Console.ReadLine ()) != null)
			host.Command (line);
	}

	static GameObject Node(string name, GameObject parent, float y = 0){
		GameObject node = new GameObject (name);
		node.transform.parent = parent.transform;
		node.transform.localPosition = new Vector3 (0, y, 0);
		return node;
	}

	/// <summary>
	/// Only a tk2dSprite takes the sprite name. For any other component the as-cast gives null, so
	/// the call is skipped.
	/// </summary>
	static T Add<T>(string name, GameObject parent, string sprite = null, float y = 0) where T : Component, new(){
		T component = Node (name, parent, y).AddComponent<T> ();
		(component as tk2dSprite)?.SetSprite (sprite);
		return component;
	}

	/// <summary>
	/// Builds a menu item template whose name doubles as its sprite, with the name text 100 above
	/// and the percent 100 below.
	/// </summary>
	static tk2dUILayout SongItem(string name, GameObject prefabs){
		tk2dUILayout layout = Add<tk2dUILayout> (name, prefabs);
		layout.gameObject.AddComponent<tk2dSprite> ().SetSprite (name);
		InfoSong info = layout.gameObject.AddComponent<InfoSong> ();
		info.txtNameSong = Add<tk2dTextMesh> ("Name", layout.gameObject, null, 100);
		info.txtPercent = Add<tk2dTextMesh> ("Percent", layout.gameObject, null, -100);
		info.star = Add<tk2dSprite> ("Star", layout.gameObject, "star_0");
		info.lockSong = Add<tk2dSprite> ("Lock", layout.gameObject, "lock");
		return layout;
	}

	/// <summary>
	/// Builds and activates the scene, then makes each song's map prefab "Map/Map<id>" with
	/// CreateMapSong, as the editor did.
	/// </summary>
	public static Host Build(bool isCreateLine, int idSongCreate){
		Host host = new Host ();
		GameObject scene = new GameObject ("Scene"), prefabs = new GameObject ("Prefabs");
		// Both roots start inactive, so no Awake runs while the references are still being wired.
		// Prefabs stays inactive for good, so templates under it never wake or update.
		scene.SetActive (false);
		prefabs.SetActive (false);

		LoadingManager loading = Add<LoadingManager> ("LoadingManager", scene);
		GameManager game = Add<GameManager> ("GameManager", scene);
		tk2dCamera camera = Add<tk2dCamera> ("Camera", scene);
		camera.transform.position = new Vector3 (0, 0, -800);
		camera.nativeResolutionWidth = 1080;
		camera.nativeResolutionHeight = 1920;
		CameraController cameraController = camera.gameObject.AddComponent<CameraController> ();

		// The background hangs under the camera so it moves with it. It stays disabled until the
		// first tap of a run enables it.
		BGController bg = Add<BGController> ("Background", camera.gameObject);
		bg.enabled = false;
		Add<tk2dSprite> ("Bg0", bg.gameObject, "bg3").transform.localPosition = new Vector3 (0, 0, -0.1f);
		Add<tk2dSprite> ("Bg1", bg.gameObject, "bg3");
		bg.parNextBg = Add<ParticleSystem> ("Burst", bg.gameObject);
		bg.parNextBg.gameObject.SetActive (false);

		PlayerController player = Add<PlayerController> ("PlayGame", scene);
		player.gameObject.AddComponent<tk2dSprite> ().SetSprite ("head");
		CreateMapSong createLine = Add<CreateMapSong> ("PlayCreateLine", scene);
		loading.PlayGame = player.gameObject;
		loading.PlayCreateLine = createLine.gameObject;
		cameraController.PlayGame = player.transform;
		cameraController.PlayCreateLine = createLine.transform;

		// The chained assignments give GameManager and LoadingManager the very same objects.
		game.GAMEMENU = loading.GAMEMENU = Node ("GAMEMENU", scene);
		game.UILevel = loading.UiLevel = Node ("UILevel", scene);
		loading.scrollArea = Add<tk2dUIScrollableArea> ("ScrollArea", game.UILevel);
		host.content = game.contentSong = loading.Content = Node ("Content", loading.scrollArea.gameObject).transform;

		loading.CirLoad = Node ("CirLoad", scene);
		loading.BGCirLoad = Add<tk2dSprite> ("BGCirLoad", loading.CirLoad, "circle").gameObject;
		loading.cirLoading = Add<UnityEngine.UI.Image> ("CirLoading", loading.CirLoad);
		loading.txtLoading = Add<tk2dTextMesh> ("TxtLoading", loading.CirLoad);

		// The end screen is also a camera child, and its parts are stacked by local y, from the
		// star at 600 down to Home at -400.
		GameObject end = game.ENDGAME = Node ("ENDGAME", camera.gameObject);
		game.Star = Add<tk2dSprite> ("Star", end, "star_0", 600);
		game.timeLine = Add<tk2dClippedSprite> ("TimeLine", end, "timeline", 450);
		game.txtNameSong = Add<tk2dTextMesh> ("NameSong", end, null, 300);
		game.xPer = Add<tk2dTextMesh> ("XPer", end, null, 200);
		game.xGree = Add<tk2dTextMesh> ("XGree", end, null, 100);
		game.xGoo = Add<tk2dTextMesh> ("XGoo", end);
		game.percentPer = Add<tk2dTextMesh> ("PercentPer", end, null, -100);
		game.buttonReplay = Add<tk2dSprite> ("Replay", end, "btn_replay", -300);
		host.replay = game.buttonReplay.gameObject;
		host.home = Add<tk2dSprite> ("Home", end, "btn_home", -400).gameObject;
		game.txtStatusTap = Add<tk2dTextMesh> ("StatusTap", camera.gameObject, null, 800);

		loading.Rate = Add<tk2dUILayout> ("Rate", prefabs);
		loading.Rate.gameObject.AddComponent<tk2dSprite> ().SetSprite ("btn_rate");
		loading.levelSong0 = SongItem ("levelSong0", prefabs);
		loading.levelSong1 = SongItem ("levelSong1", prefabs);
		// The file is read from the build folder, not the working directory, and a missing file
		// throws here.
		loading.levelBase = new TextAsset (File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "levelBase.json")));
		loading.isCreateLine = isCreateLine;
		loading.idSongCreate = idSongCreate;

		// Activating Scene runs Awake in each behaviour under it, including CreateMapSong's, which
		// sets the CreateMapSong.instance used below.
		scene.SetActive (true);
		foreach (InfoLevel level in GetData.listLevels) {
			// The ten fields join into one digit string, which LoadInfoSong lays out as a child
			// Map<id> of PlayCreateLine.
			CreateMapSong.instance.LoadInfoSong (level.id, level.speed, level.line1 + level.line2 + level.line3 + level.line4 +
				level.line5 + level.line6 + level.line7 + level.line8 + level.line9 + level.line10, level.name);
			Transform map = createLine.transform.Find ("Map" + level.id);
			// Moving the map under the inactive Prefabs root takes it out of the running scene. It
			// is stored under "Map/Map2" for id 2, which is what Resources.Load hands back.
			map.parent = prefabs.transform;
			Resources.stored ["Map/Map" + level.id] = map.gameObject;
		}
		return host;
	}

	/// <summary>
	/// A number runs that many frames; tap, song ID, replay, home, rate and show act as a player would.
	/// </summary>
	public void Command(string line){
		// Words are split on single spaces, so doubled spaces give empty words. With one word the
		// item looked up is "Rate(Clone)", the rate button's copy, while "song 2" looks up the
		// Content child named 2.
		string[] word = line.Trim ().Split (' ');
		Transform item = content.Find (word.Length > 1 ? word [1] : "Rate(Clone)");
		// song and rate act only on an item that is active in the hierarchy, so they do nothing
		// while the menu is hidden.
		bool isItemShown = item != null && item.gameObject.activeInHierarchy;
		if (word [0] == "tap")
			Engine.Frame (true);
		else if (word [0] == "song" && isItemShown)
			item.GetComponent<InfoSong> ().SongClick ();
		else if (word [0] == "rate" && isItemShown)
			GameManager.instance.RateClick ();
		else if (word [0] == "replay" && replay.activeInHierarchy)
			GameManager.instance.ReplayClick ();
		else if (word [0] == "home" && home.activeInHierarchy)
			GameManager.instance.HomeClick ();
		else if (word [0] == "show")
			Show ();
		else if (int.TryParse (word [0], out int frames))
			for (int i = 0; i < frames; i++)
				Engine.Frame ();
	}

	// The renderer's part: the camera, then each visible text, sprite and particle burst.
	void Show(){
		Transform cam = CameraController.instance.transform;
		// The roll is 2·atan2(z, w) in degrees, which undoes Quaternion.Euler. Euler(0, 0, 90)
		// gives z = w ≈ 0.707, atan2 gives 45, and the roll prints as 90.
		Console.WriteLine ("camera at {0:0.##}, {1:0.##} roll {2:0.#}", cam.position.x, cam.position.y,
			2 * Math.Atan2 (cam.rotation.z, cam.rotation.w) * 180 / Math.PI);
		// Behaviours come in the order they were added, so the printout follows creation order.
		foreach (MonoBehaviour shown in Engine.behaviours) {
			string what = null;
			if (shown is tk2dTextMesh text && !string.IsNullOrEmpty (text.text))
				what = "text \"" + text.text + "\"";
			else if (shown is tk2dSprite sprite)
				what = "sprite " + sprite.spriteName + (sprite.color.a < 1 ? " alpha " + sprite.color.a.ToString ("0.##") : "")
					+ (sprite is tk2dClippedSprite clipped ? " clipped to " + clipped.clipTopRight.x.ToString ("0.##") : "");
			else if (shown is ParticleSystem particles && particles.isPlaying)
				what = "particle burst";
			// Only objects active in the hierarchy are printed, at their world position, which is
			// the sum of the local positions up the parent chain.
			if (what != null && shown.gameObject.activeInHierarchy)
				Console.WriteLine ("{0}: {1} at {2:0.##}, {3:0.##}", shown.name, what, shown.transform.position.x, shown.transform.position.y);
		}
	}
}
