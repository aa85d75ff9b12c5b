/*
 * Builds the song list menu or, in line-creation mode, hands one song to CreateMapSong, and stores
 * unlock flags and per-song records in PlayerPrefs. Starting a song runs LoadInfoLevel, then
 * timeMoveCir repeatedly, then StartLoad repeatedly, then LoadInfoLevelDone, which sets
 * GameManager.isStartGame. Each coroutine step schedules the next one with a fresh StartCoroutine
 * instead of looping. Level data from GetData is loaded in Awake, before any of this runs.
 */
using UnityEngine;
using System.Collections;

public class LoadingManager : MonoBehaviour {

	public static LoadingManager instance;
	public TextAsset levelBase;

	public bool isCreateLine;
	public int idSongCreate;

	public GameObject GAMEMENU,UiLevel;
	public GameObject PlayGame,PlayCreateLine;
	public GameObject CirLoad,BGCirLoad;
	public tk2dTextMesh txtLoading;
	public UnityEngine.UI.Image cirLoading;
	float fScaleCirLoad = 0.5f;
	public Transform Content;
	public tk2dUIScrollableArea scrollArea;
	public tk2dUILayout levelSong0,levelSong1,Rate;

	GameObject MapSpawn;
	float countFill = 0;
	int percentLoad = 0;

	void Awake()
	{
		if (instance == null) {
			instance = this;
		}
		// Parsing comes first because CheckCountPlayApp and the menu both read GetData.listLevels.
		GetData.getJsonDataLevel (levelBase);
		
		CheckCountPlayApp ();
	}

	// Use this for initialization
	void Start() 
	{
		

		if (isCreateLine) {
			LoadCreateLine (idSongCreate);
		} else {
			LoadMenuAllSong ();
		}
		CirLoad.SetActive (false);
		cirLoading.gameObject.SetActive (false);
		GAMEMENU.SetActive (false);
	}

	//Load info song menu
	void LoadMenuAllSong ()
	{
		GAMEMENU.SetActive (true);
		PlayGame.SetActive (true);
		PlayCreateLine.SetActive (false);
		//Load Info
		for (int i=0; i<GetData.listLevels.Count+1; i++) {
			tk2dUILayout item;

			if(i==0){
				item = Instantiate (Rate) as tk2dUILayout;
				item.transform.parent = Content;
				
			}else{
				int id = GetData.listLevels [i-1].id;
				float speed = GetData.listLevels [i-1].speed;
				string nameSong = GetData.listLevels [i-1].name;
				// The ten line fields are joined into one string for InfoSong.
				string stringSong = GetData.listLevels [i-1].line1 + GetData.listLevels [i-1].line2 + GetData.listLevels [i-1].line3 + 
					GetData.listLevels [i-1].line4 + GetData.listLevels [i-1].line5 + GetData.listLevels [i-1].line6 + GetData.listLevels [i-1].line7 +
						GetData.listLevels [i-1].line8 + GetData.listLevels [i-1].line9 + GetData.listLevels [i-1].line10;

				// Even and odd rows use different prefabs, so the entries alternate in look.
				if (i % 2 == 0) {
					item = Instantiate (levelSong0) as tk2dUILayout;
				} else {
					item = Instantiate (levelSong1) as tk2dUILayout;
				}
				// The name is the song id, which GameManager.HomeClick uses to Find the next
				// song's entry.
				item.name = id.ToString();
				item.transform.parent = Content;
				item.GetComponent<InfoSong> ().getInfoSong (id, speed, nameSong, stringSong);
				item.GetComponent<InfoSong> ().ShowInfo ();
			}
			item.transform.localPosition = new Vector3 (0, item.transform.localPosition.y, -1);
			scrollArea.ContentLayoutContainer.AddLayoutAtIndex (item, tk2dUILayoutItem.FixedSizeLayoutItem (), scrollArea.ContentLayoutContainer.ItemCount);
			// Each entry adds 700 to the scroll length, so n songs give 700 × (n + 1).
			scrollArea.ContentLength +=700;
		}
	}

	void LoadCreateLine(int idLine)
	{
		PlayGame.SetActive (false);
		PlayCreateLine.SetActive (true);
		// idLine is a 0-based index into listLevels, unlike the 1-based SONG keys.
		int id = GetData.listLevels [idLine].id;
		float speed = GetData.listLevels [idLine].speed;
		string nameSong = GetData.listLevels [idLine].name;
		string stringSong = GetData.listLevels [idLine].line1 + GetData.listLevels [idLine].line2 + GetData.listLevels [idLine].line3 + 
			GetData.listLevels [idLine].line4 + GetData.listLevels [idLine].line5 + GetData.listLevels [idLine].line6 + GetData.listLevels [idLine].line7 +
				GetData.listLevels [idLine].line8 + GetData.listLevels [idLine].line9 + GetData.listLevels [idLine].line10;
		CreateMapSong.instance.LoadInfoSong (id, speed, stringSong, nameSong);
		GAMEMENU.SetActive (false);
	}

	void CheckCountPlayApp(){
		// GetInt returns 0 for a missing key, so on first launch the check fails and every song
		// record is seeded. Writing 5 afterwards stops the seeding from running again.
		if (getSongUnlock ("PLAYAPP") != 5) {
			for (int i=1; i<GetData.listLevels.Count+1; i++) {
				if (i == 1) {
					setSongUnlock ("SONG"+i, 1);
				} else {
					setSongUnlock ("SONG" + i, 0);
				}
				setData ("INFO_SONG" + i, "0_0");
			}

			setSongUnlock ("PLAYAPP", 5);
		}
	}
	public void setSongUnlock(string key ,int iSong)
	{
		PlayerPrefs.SetInt (key, iSong);
	}
	public  int getSongUnlock(string key)
	{
		return PlayerPrefs.GetInt (key);
	}
	public void setData(string key, string content)
	{
		PlayerPrefs.SetString (key, content);
	}
	public string getData(string key)
	{
		// A record never seeded, as for a song added after the first launch, reads as "0_0".
		return PlayerPrefs.GetString (key, "0_0");
	}
	public  void LoadInfoLevel(Vector3 songVec){
		// The map prefab is loaded by name from Resources, so a Map<id> asset must exist for each
		// playable song.
		MapSpawn = Instantiate(Resources.Load("Map/Map" + PlayerController.idSong)) as GameObject;
		CirLoad.SetActive (true);
		CirLoad.transform.position = new Vector3(songVec.x,songVec.y, CirLoad.transform.position.z);
		fScaleCirLoad = 0.5f;
		BGCirLoad.transform.localScale = new Vector3(fScaleCirLoad,fScaleCirLoad,fScaleCirLoad);
		txtLoading.text = string.Empty;
		UiLevel.SetActive (false);
		StartCoroutine (timeMoveCir ());
	}
	public void DestroyMap(){
		Destroy (MapSpawn);
	}
	IEnumerator timeMoveCir(){
		yield return new WaitForSeconds(Time.deltaTime/2);
		// Scale grows by 0.05 per step and is clamped to exactly 1. From 0.5 it reaches 1 in about
		// ten steps, which lets the == 1 test below succeed.
		if (fScaleCirLoad < 1f) {
						fScaleCirLoad += 0.05f;
						if (fScaleCirLoad > 1f) {
								fScaleCirLoad = 1f;
						}
				}
		if (Mathf.Abs (CirLoad.transform.position.x) < 1 && fScaleCirLoad == 1) {
			CirLoad.transform.position  = new Vector3( 0, 0, CirLoad.transform.position.z);
			cirLoading.gameObject.SetActive (true);
			cirLoading.fillAmount = 0;
			StartCoroutine(StartLoad());
			countFill = 0;
			percentLoad = 0;
			cirLoading.fillAmount = countFill;
			txtLoading.text = string.Empty;
		} else {
			// Not yet centred, so the circle moves a tenth of the way to the origin and tries
			// again on the next step.
			CirLoad.transform.position = Vector3.Lerp (CirLoad.transform.position, new Vector3(0 , 0, CirLoad.transform.position.z), 0.1f);
			BGCirLoad.transform.localScale = new Vector3(fScaleCirLoad,fScaleCirLoad,fScaleCirLoad);
			StartCoroutine (timeMoveCir ());
		}
			
	}
	IEnumerator StartLoad()
	{
		yield return new WaitForSeconds(Time.deltaTime/2);
		if (countFill < 1) {
			countFill +=0.01f;
			if(countFill > 1){
				countFill = 1;
			}
			// About a hundred steps of 0.01 fill the ring, and the shown percentage is truncated.
			percentLoad = (int) (countFill *100);
			txtLoading.text = percentLoad.ToString();
			cirLoading.fillAmount = countFill;
			StartCoroutine(StartLoad());
		} else {
			// The values are cleared before finishing so the next load starts from an empty ring.
			countFill = 0;
			percentLoad = 0;
			cirLoading.fillAmount = countFill;
			txtLoading.text = string.Empty;
			LoadInfoLevelDone();
		}
	}
	public void LoadInfoLevelDone(){
		GAMEMENU.SetActive (false);
		CirLoad.SetActive (false);
		GameManager.isEndGame = false;
		GameManager.isStartGame = true; 
	}

}
