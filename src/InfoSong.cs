using UnityEngine;

/// <summary>
/// A song's item in the menu: shows the song's saved record and lock, and starts an unlocked song.
/// </summary>
public class InfoSong : MonoBehaviour {

	public tk2dTextMesh txtNameSong, txtPercent;
	public tk2dSprite star, lockSong;

	int id;
	float speed;
	string nameSong;

	public void getInfoSong(int id, float speed, string nameSong, string stringSong){
		this.id = id;
		this.speed = speed;
		this.nameSong = nameSong;
	}

	bool isUnlock(){
		return LoadingManager.instance.getSongUnlock ("SONG" + id) == 1;
	}

	public void ShowInfo(){
		// The record is "star_percent", as GameManager saves it.
		string[] info = LoadingManager.instance.getData ("INFO_SONG" + id).Split ('_');
		txtNameSong.text = nameSong;
		star.SetSprite ("star_" + info [0]);
		txtPercent.text = info [1] + "%";
		lockSong.gameObject.SetActive (!isUnlock ());
	}

	public void SongClick(){
		if (!isUnlock ())
			return;
		PlayerController.idSong = id;
		PlayerController.instance.nameSong = nameSong;
		PlayerController.instance.speed = speed;
		GameManager.instance.setClickedSong (this);
		LoadingManager.instance.LoadInfoLevel (transform.position);
	}
}
