using UnityEngine;

/// <summary>
/// The line's head on PlayGame. It runs along the map's legs, up and right in turn, and each tap
/// turns it at the next turn point, judged by how far from it the head is.
/// </summary>
public class PlayerController : MonoBehaviour {

	public static PlayerController instance;
	public static int idSong;
	public static int countTap;
	public bool isTapRunGame;
	public string nameSong;
	public float speed;

	Vector3 posStart;

	void Awake(){
		if (instance == null)
			instance = this;
		posStart = transform.position;
	}

	void Update(){
		if (!GameManager.isStartGame || GameManager.isEndGame)
			return;
		bool isTap = Input.GetMouseButtonDown (0);
		if (!isTapRunGame) {
			// The first tap starts the run and changes the background.
			if (isTap) {
				isTapRunGame = true;
				GameManager.isReplayClick = false;
				BGController.instance.enabled = true;
				BGController.instance.TapNextBg ();
			}
			return;
		}
		bool isUp = countTap % 2 == 0;
		transform.position += (isUp ? new Vector3 (0, 1, 0) : new Vector3 (1, 0, 0)) * speed * Time.deltaTime;
		Vector3 point = MapManager.instance.lstLine [countTap].transform.position;
		// Below 0 the head has run past the turn point.
		float rest = isUp ? point.y - transform.position.y : point.x - transform.position.x;
		if (isTap && Mathf.Abs (rest) <= 1) {
			if (Mathf.Abs (rest) <= 0.25f) {
				GameManager.countPer++;
				GameManager.instance.SetStatusTap ("PERFECT");
			} else if (Mathf.Abs (rest) <= 0.5f) {
				GameManager.countGre++;
				GameManager.instance.SetStatusTap ("GREAT");
			} else {
				GameManager.countGoo++;
				GameManager.instance.SetStatusTap ("GOOD");
			}
			transform.position = point;
			countTap++;
			if (countTap + 10 < MapManager.instance.lstLine.Count) {
				MapManager.instance.lstLine [countTap + 10].SetActive (true);
			}
			if (countTap == MapManager.instance.lstLine.Count) {
				GameManager.isWin = true;
				EndRun ();
			}
		} else if (isTap || rest < -1) {
			// The line leaves the path.
			CameraController.instance.Shake (0.5f, 0.5f);
			EndRun ();
		}
	}

	void EndRun(){
		isTapRunGame = false;
		GameManager.isEndGame = true;
		GameManager.instance.ShowEndGame ();
	}

	public void ResetPlay(){
		transform.position = posStart;
		countTap = 0;
		isTapRunGame = false;
	}
}
