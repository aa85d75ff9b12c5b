/*
 * xUnit checks that play the game through the console host and the stubbed engine. Each test
 * starts with Launch, which destroys the last scene's objects, deletes the saved progress unless
 * told to keep it, resets the game's statics and builds a fresh scene. The statics and
 * PlayerPrefs.json are shared, so a test that skipped Launch would see the previous test's state.
 * Time advances only through Command or Engine.Frame, at a fixed sixtieth of a second per frame.
 * TapNotes turns a distance into a frame count, so a tap can land on a turn point or a set number
 * of frames early.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {

	// A new launch of the start: the last scene unloaded and the statics the game keeps put back.
	static Host Launch(bool keepProgress = false, bool isCreateLine = false){
		// Engine.behaviours is global, so without this the old scene's objects would keep running.
		foreach (MonoBehaviour behaviour in Engine.behaviours.ToArray ())
			UnityEngine.Object.Destroy (behaviour.gameObject);
		if (!keepProgress)
			File.Delete ("PlayerPrefs.json");
		GetData.listLevels.Clear ();
		GameManager.isWin = GameManager.isReplayClick = GameManager.isStartGame = false;
		PlayerController.countTap = 0;
		return Host.Build (isCreateLine, 1);
	}

	/// <summary>
	/// Console output is redirected to catch what show and OpenURL print, and it stays redirected
	/// afterwards.
	/// </summary>
	static string Run(Host host, params string[] commands){
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		foreach (string command in commands)
			host.Command (command);
		return output.ToString ();
	}

	// Song 1 chosen, loaded and started with the first tap.
	static Host Play(){
		Host host = Launch ();
		// One frame runs Start, then song 1 is clicked, 150 frames cover the loading, and the
		// first tap only starts the run.
		Run (host, "1", "song 1", "150", "tap");
		return host;
	}

	// Taps the next notes, each `early` frames before the head reaches its turn point.
	static void TapNotes(int notes, int early = 0){
		for (int i = 0; i < notes; i++) {
			Vector3 gap = MapManager.instance.lstLine [PlayerController.countTap].transform.position - PlayerController.instance.transform.position;
			// The head moves along one axis, so gap.x + gap.y is the distance left. At speed 8 a
			// frame moves about 0.133, so a gap of 4 gives 30 frames; early = 3 gives 27, and the
			// tap lands 0.4 short.
			int frames = (int) Math.Round ((gap.x + gap.y) / (PlayerController.instance.speed * Time.deltaTime)) - early;
			// Starting at 1 makes the tapping frame the last one of the count.
			for (int f = 1; f < frames; f++)
				Engine.Frame ();
			Engine.Frame (true);
		}
	}

	static bool Shown(string song, string child){
		// Reads activeSelf, the child's own flag, not whether its item is shown.
		return LoadingManager.instance.Content.Find (song).Find (child).gameObject.activeSelf;
	}

	[Fact]
	public void StartUpReadsTheSongsAndSeedsProgressOnceOnly(){
		Launch ();
		LoadingManager loading = LoadingManager.instance;
		Assert.Equal ((2, "Night Drive", 8f), (GetData.listLevels [1].id, GetData.listLevels [1].name, GetData.listLevels [1].speed));
		Assert.Equal ((5, 1, 0, "0_0", "0_0"), (loading.getSongUnlock ("PLAYAPP"), loading.getSongUnlock ("SONG1"),
			loading.getSongUnlock ("SONG2"), loading.getData ("INFO_SONG1"), loading.getData ("INFO_SONG2")));
		loading.setData ("INFO_SONG1", "2_40");
		// Launching again over the same progress file must keep the edited record rather than seed
		// it anew.
		Launch (keepProgress: true);
		Assert.Equal ("2_40", LoadingManager.instance.getData ("INFO_SONG1"));
	}

	[Fact]
	public void TheStartShowsTheMenuAndRateOpensTheStore(){
		string shown = Run (Launch (), "1", "show", "rate");
		foreach (string line in new[] { "Rate(Clone): sprite btn_rate", "1: sprite levelSong1", "2: sprite levelSong0",
			"Name: text \"First Light\"", "Name: text \"Night Drive\"", "Percent: text \"0%\"", "Star: sprite star_0", GameManager.urlRate })
			Assert.Contains (line, shown);
		Assert.Equal ((false, true), (Shown ("1", "Lock"), Shown ("2", "Lock")));
		Assert.Equal (2100, LoadingManager.instance.scrollArea.ContentLength);
	}

	[Fact]
	public void ChoosingAnUnlockedSongLoadsItsMapAndStartsPlay(){
		Host host = Launch ();
		Run (host, "1", "song 2", "150");
		Assert.False (LoadingManager.instance.CirLoad.activeSelf || GameManager.isStartGame);
		Run (host, "song 1");
		int highest = 0;
		for (int i = 0; i < 150; i++) {
			Engine.Frame ();
			// Texts that are not numbers parse to 0, which leaves the highest count unchanged.
			int.TryParse (LoadingManager.instance.txtLoading.text, out int count);
			highest = Math.Max (highest, count);
		}
		Assert.Equal (100, highest);
		Assert.True (GameManager.isStartGame && !GameManager.isEndGame && !LoadingManager.instance.CirLoad.activeSelf);
		Assert.Equal ("Map1(Clone)", MapManager.instance.name);
		// Only segments 0 to 10 are active at the start, which is ten ahead of the first turn
		// point.
		Assert.Equal ((158, 11), (MapManager.instance.lstLine.Count, MapManager.instance.lstLine.Count (line => line.activeSelf)));
	}

	[Fact]
	public void ARunJudgesTapsShowsSegmentsAheadAndMovesCameraAndBackground(){
		Play ();
		TapNotes (1);
		// After the on-time PERFECT, taps three and seven frames early give GREAT and GOOD.
		TapNotes (1, 3);
		TapNotes (1, 7);
		Assert.Equal ((1, 1, 1, "GOOD"), (GameManager.countPer, GameManager.countGre, GameManager.countGoo, GameManager.instance.txtStatusTap.text));
		Assert.Equal (MapManager.instance.lstLine [2].transform.position, PlayerController.instance.transform.position);
		// After three taps, segment 13 is shown, ten past the next turn point, and 14 is not.
		Assert.True (MapManager.instance.lstLine [13].activeSelf && !MapManager.instance.lstLine [14].activeSelf);
		Assert.True (CameraController.instance.transform.rotation.z > 0 && CameraController.instance.transform.position.y > 1);
		Assert.NotEqual ("bg3", BGController.instance.transform.GetChild (1).GetComponent<tk2dSprite> ().spriteName);
		Assert.True (BGController.instance.parNextBg.isPlaying);
	}

	[Fact]
	public void AMistimedTapOrAMissedTurnEndsTheRunWithAShakeAndTheEndScreen(){
		Host host = Play ();
		TapNotes (2);
		// Twelve frames early leaves the head more than one unit short, so the tap misses and ends
		// the run.
		TapNotes (1, 12);
		GameManager game = GameManager.instance;
		Assert.True (GameManager.isEndGame && game.ENDGAME.activeSelf);
		Vector3 still = CameraController.instance.transform.position;
		// The shake started by the miss moves the camera on the next frame.
		Run (host, "1");
		Assert.NotEqual (still, CameraController.instance.transform.position);
		// 2 / 158 is the share of notes tapped, which is the clip width of the time line.
		Assert.Equal (("star_0", "btn_replay", 2 / 158f, "x2", "x0", "1% PERFECT", "First Light"), (game.Star.spriteName, game.buttonReplay.spriteName,
			game.timeLine.clipTopRight.x, game.xPer.text, game.xGoo.text, game.percentPer.text, game.txtNameSong.text));
		// After replay the tap only starts the run and no later tap comes, so the run ends again.
		Run (host, "replay", "tap", "60");
		Assert.True (GameManager.isEndGame && game.ENDGAME.activeSelf);
	}

	[Fact]
	public void StarsFollowTheNotesTappedAndTheRecordKeepsTheBest(){
		Run (Launch (), "1");
		LoadingManager loading = LoadingManager.instance;
		// Sets the statics a run would leave and calls ShowEndGame directly. It returns the star
		// sprite, the saved record and the next song's unlock.
		string Stars(int idSong, int taps, int perfects){
			PlayerController.idSong = idSong;
			PlayerController.countTap = taps;
			GameManager.countPer = perfects;
			GameManager.instance.ShowEndGame ();
			return GameManager.instance.Star.spriteName + " " + loading.getData ("INFO_SONG" + idSong) + " " + loading.getSongUnlock ("SONG" + (idSong + 1));
		}
		// 53 and 106 are the first counts above a third and two thirds of 158. 105 taps after 106
		// shows one star but keeps the record 2_10.
		Assert.Equal ("star_0 0_0 0", Stars (1, 52, 0));
		Assert.Equal ("star_1 1_10 1", Stars (1, 53, 16));
		Assert.Equal ("star_2 2_10 1", Stars (1, 106, 0));
		Assert.Equal ("star_1 2_10 1", Stars (1, 105, 0));
		// Song 3, as if added after the first launch, has no record seeded yet.
		Assert.Equal ("star_1 1_0 0", Stars (3, 53, 0));
		// A win gives three stars whatever the counts.
		GameManager.isWin = true;
		Assert.Equal ("star_3 3_0 0", Stars (2, 0, 0));
	}

	[Fact]
	public void ReplayStartsTheSameSongAgainFromTheStart(){
		Host host = Play ();
		TapNotes (2);
		TapNotes (1, 12);
		Run (host, "replay");
		Assert.Equal ((0, 0, 0, 0), (GameManager.countPer, GameManager.countGre, GameManager.countGoo, PlayerController.countTap));
		Assert.False (GameManager.isEndGame || GameManager.instance.ENDGAME.activeSelf);
		// Replay shows again only the first 11 segments.
		Assert.Equal (Enumerable.Range (0, 11), Enumerable.Range (0, 158).Where (i => MapManager.instance.lstLine [i].activeSelf));
		Run (host, "tap");
		TapNotes (1);
		Assert.Equal (1, GameManager.countPer);
	}

	[Fact]
	public void WinningGivesThreeStarsUnlocksTheNextSongAndNextGoesHome(){
		Host host = Play ();
		TapNotes (158);
		Assert.Equal ((true, "star_3", "btn_next", "3_100"), (GameManager.isWin, GameManager.instance.Star.spriteName,
			GameManager.instance.buttonReplay.spriteName, LoadingManager.instance.getData ("INFO_SONG1")));
		// After a win the replay button reads btn_next, and pressing it goes home to the menu.
		string shown = Run (host, "replay", "show");
		Assert.True (LoadingManager.instance.UiLevel.activeSelf && !GameManager.instance.ENDGAME.activeSelf);
		Assert.Contains ("Star: sprite star_3", shown);
		Assert.Contains ("Percent: text \"100%\"", shown);
		Assert.False (Shown ("2", "Lock"));
	}

	[Fact]
	public void HomeGoesBackToTheMenuAndASongCanBeChosenAgain(){
		Host host = Play ();
		TapNotes (1);
		TapNotes (1, 12);
		Run (host, "home");
		// Home leaves no map, and the camera is back at its built position.
		Assert.True (GameManager.instance.UILevel.activeSelf && MapManager.instance == null);
		Assert.Equal (new Vector3 (0, 0, -800), CameraController.instance.transform.position);
		Run (host, "song 1", "150", "tap");
		TapNotes (1);
		Assert.Equal (1, PlayerController.countTap);
	}

	[Fact]
	public void CreateLineBuildsTheChosenSongsMap(){
		string shown = Run (Launch (isCreateLine: true), "2", "show");
		Transform map = LoadingManager.instance.PlayCreateLine.transform.Find ("Map2");
		// Child 1 at (4, 4) and child 2 at (4, 8) follow from legs of 4 up, 4 right and 4 up.
		Assert.Equal ((158, new Vector3 (4, 8, 0)), (map.childCount, map.GetChild (2).position));
		Assert.Contains ("1: sprite line at 4, 4", shown);
		Assert.Equal (11, MapManager.instance.lstLine.Count (line => line.activeSelf));
		// In create mode the play head stays inactive.
		Assert.False (LoadingManager.instance.PlayGame.activeSelf);
	}
}
