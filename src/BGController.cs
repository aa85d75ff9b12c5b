/*
 * Switches between five coloured backgrounds with a fade. TapNextBg picks a new background index,
 * tints and restarts the particle burst, loads the new sprite onto the rear child 1 and sets the
 * flag. Update then fades the front child 0 out over about 100 frames. It then swaps the two
 * children so the new sprite becomes the front child 0, and disables this component.
 */
using UnityEngine;

public class BGController : MonoBehaviour {

	public static BGController instance;

	/// <summary>
	/// Set by TapNextBg; while it is set, Update keeps fading.
	/// </summary>
	bool isNextBg;
	public ParticleSystem parNextBg;

	/// <summary>
	/// Alpha of the front sprite, counted down by 0.01 per frame rather than per second.
	/// </summary>
	float countTimeColor = 1;
	/// <summary>
	/// Starts equal to ranColor, so the first call rerolls at least once.
	/// </summary>
	int oldRan = 3;
	int ranColor = 3;
	Color cl0 = new Color32 (46, 89, 0, 255);
	Color cl1 = new Color32 (0, 65, 90, 255);
	Color cl2 = new Color32 (3, 19, 107, 255);
	Color cl3 = new Color32 (82, 8, 82, 255);
	Color cl4 = new Color32 (129, 11, 3, 255);


	void Awake(){
		if (instance == null)
			instance = this;
	}

	void Update(){
		if (isNextBg == true) {
			
			if (countTimeColor > 0) {
				countTimeColor -= 0.01f;
				if (countTimeColor <= 0) {
					countTimeColor = 0;
				}
				transform.GetChild (0).GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, countTimeColor);
			} else {
				// Moves the newly shown child 1 to index 0, so the next call fades it and loads
				// into the old one.
				transform.GetChild (1).transform.SetSiblingIndex (0);

				transform.GetChild (0).transform.localPosition = new Vector3 (0, 0, -0.1f);
				transform.GetChild (1).transform.localPosition = new Vector3 (0, 0, 0);

				transform.GetChild (0).GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 1);
				transform.GetChild (1).GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 1);

				GetComponent<BGController> ().enabled = false;
				isNextBg = false;
			}

		}
	}

	public void TapNextBg(){
		countTimeColor = 1;
		// Rerolls until the index differs from the previous one. Random.Range(0, 5) on ints yields
		// 0 to 4, matching cases 0 to 4 and sprites "bg0" to "bg4".
		while (ranColor == oldRan) {
			ranColor = Random.Range (0, 5);
		}

		parNextBg.gameObject.SetActive (true);
		ParticleSystem.MainModule main = parNextBg.main;
		switch (ranColor) {
		case 0:
			main.startColor = cl0;
			break;
		case 1:
			main.startColor = cl1;
			break;
		case 2:
			main.startColor = cl2;
			break;
		case 3:
			main.startColor = cl3;
			break;
		case 4:
			main.startColor = cl4;
			break;

		default:
			break;
		}
		// Stopping before Play restarts the burst even if it is still running.
		parNextBg.Stop ();
		parNextBg.Play ();



		transform.GetChild (1).GetComponent<tk2dSprite> ().SetSprite ("bg" + ranColor);
		oldRan = ranColor;
		isNextBg = true;
	}


}
