using UnityEngine;

/// <summary>
/// Builds a song's map under PlayCreateLine: from the origin the legs go up and right in turn, each
/// note's digit the length of its leg, and the note's segment stands where its leg ends.
/// </summary>
public class CreateMapSong : MonoBehaviour {

	public static CreateMapSong instance;

	void Awake(){
		if (instance == null)
			instance = this;
	}

	public void LoadInfoSong(int id, float speed, string stringSong, string nameSong){
		GameObject map = new GameObject ("Map" + id);
		map.transform.parent = transform;
		Vector3 point = new Vector3 (0, 0, 0);
		for (int i = 0; i < stringSong.Length; i++) {
			float length = stringSong [i] - '0';
			if (i % 2 == 0) {
				point.y += length;
			} else {
				point.x += length;
			}
			GameObject line = new GameObject (i.ToString ());
			line.AddComponent<tk2dSprite> ().SetSprite ("line");
			line.transform.parent = map.transform;
			line.transform.localPosition = point;
		}
		map.AddComponent<MapManager> ();
	}
}
