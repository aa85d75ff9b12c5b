/*
 * Runs the end-of-song screen and the replay and home buttons. ShowEndGame picks the button sprite
 * and calls calculateStar, which grades the run, fills the result texts and saves the best star
 * count and perfect-percent for the song. ReplayClick restarts the same song in place, while
 * HomeClick tears down the map and returns to the song list. The static flags and counters here
 * are shared with PlayerController, LoadingManager and CameraController.
 */
using UnityEngine;
using System;

public class GameManager : MonoBehaviour {
	
	public static GameManager instance;
	public static string urlRate = "market://details?id=com.example.pianotiles";
	public static string urlDev = "market://details?id=com.example.dancingline";
	public GameObject ENDGAME;
	public GameObject GAMEMENU,UILevel;
	public tk2dSprite Star;
	public tk2dSprite buttonReplay;
	public tk2dClippedSprite timeLine;
	public static bool isStartGame,isEndGame, isReplayClick,isWin;
	
	//Text
	public static int countPer = 0,countGre = 0,countGoo = 0;
	public tk2dTextMesh xPer, xGree, xGoo,percentPer, txtStatusTap;
	public tk2dTextMesh txtNameSong;
	public static float countNote;

	int idStar;
	public Transform contentSong;
	bool isUnlock;
	InfoSong infoSong;
	void Awake() 
	{
		if (instance == null)
		{
			instance = this;
		}
	}
	// Use this for initialization
	void Start()
	{
		countPer = 0;countGre = 0;countGoo = 0;
		// Note total used for all grading. With 158, two stars need more than 105.86 taps (so 106)
		// and one star needs more than 52.14 (so 53).
		countNote = 158f;
		ENDGAME.SetActive (false);
		isEndGame = true;

	}
	
	// Update is called once per frame
	void Update()
	{

	}
	public void SetStatusTap(string str)
	{
		txtStatusTap.text = str;
	}
	void calculateStar(){
		if (isWin) {
			idStar = 3;
			UnLockLevel(); 
		} else if (PlayerController.countTap > 0.67f * countNote) {
			idStar = 2;
			UnLockLevel();
		} else if (PlayerController.countTap > 0.33f * countNote) {
			idStar = 1;
			UnLockLevel();
		} else {
			idStar = 0;
		}
			// The stored record has the form "star_percent". Each field below keeps the larger of
			// the stored value and the new one.
			string[] infoContentSong = LoadingManager.instance.getData ("INFO_SONG" + PlayerController.idSong).Split ('_');
			int star=0, percent=0;
			if (idStar > Convert.ToInt32 (infoContentSong [0])) {
				star = idStar;
			} else {
					star = Convert.ToInt32 (infoContentSong [0]);
			}

		Star.SetSprite ("star_"+idStar);
		timeLine.clipTopRight = new Vector2 (PlayerController.countTap / countNote, 1);
		xPer.text = "x" + countPer;
		xGree.text = "x" + countGre;
		xGoo.text = "x" + countGoo;
		txtNameSong.text = PlayerController.instance.nameSong;
		// Integer division truncates: 79 perfects out of 158 gives 50, and 1 perfect gives 0.
		int per = (countPer * 100) / (int)countNote;
		percentPer.text = per+"% PERFECT";

		if (per > Convert.ToInt32 (infoContentSong [1])) {
				percent = per;
		} else {
				percent = Convert.ToInt32 (infoContentSong [1]);
		}

		LoadingManager.instance.setData ("INFO_SONG" + PlayerController.idSong, star + "_" + percent);
	}

	void UnLockLevel(){
		// Song numbers are 1-based, so the last song has no next song to unlock.
		if (PlayerController.idSong+1 <= GetData.listLevels.Count) {
			int nextSong = PlayerController.idSong+1;
			LoadingManager.instance.setSongUnlock ("SONG"+nextSong, 1);
			isUnlock = true;
		}
	}
	public void ShowEndGame(){
		ENDGAME.SetActive (true);
		if (isWin) {
			buttonReplay.SetSprite("btn_next");
		} else {
			buttonReplay.SetSprite("btn_replay");
		}
		calculateStar ();
	}

	public void ReplayClick(){
		if (isWin) {
			HomeClick ();
		} else {
			isEndGame = false;
			isReplayClick = true;
			ENDGAME.SetActive (false);
			PlayerController.instance.ResetPlay ();
			
			for (int i=0; i<MapManager.instance.lstLine.Count; i++) {
				// This is the same split MapManager.Start applies: the first 11 lines are shown
				// and the rest are hidden.
				if (i < 11) {
					MapManager.instance.lstLine [i].SetActive (true);
				} else {
					MapManager.instance.lstLine [i].SetActive (false);
				}
			}
		}
		countPer = 0;countGre = 0;countGoo = 0;
	}

	public void HomeClick()
	{
		LoadingManager.instance.DestroyMap ();
		PlayerController.instance.ResetPlay ();
		ENDGAME.SetActive (false);
		GAMEMENU.SetActive (true);
		UILevel.SetActive (true);
		// infoSong must have been set by setClickedSong before this, or the call has no object to
		// run on.
		infoSong.ShowInfo();
		if (isUnlock) {
			int nextSong = PlayerController.idSong + 1;
			// LoadingManager names each song list item by its song id, so this finds the next
			// song's entry and refreshes its unlocked look.
			contentSong.Find(nextSong.ToString()).gameObject.GetComponent<InfoSong>().ShowInfo();
			isUnlock=false;
		}
		isStartGame = false;
		isWin = false;
		CameraController.instance.ResetCam ();
		countPer = 0;countGre = 0;countGoo = 0;
	}
	public void RateClick()
	{
		Application.OpenURL (urlRate);
	}
	public void setClickedSong(InfoSong song)
	{
		infoSong = song;
	}
}
