/*
 * Moves and turns the tk2d camera each frame according to the game mode. In line-creation mode it
 * levels out and follows PlayCreateLine. During a run it spins slowly while following PlayGame,
 * and after a replay or win it levels out while following PlayGame. Shake jitters the position on
 * a timer, and ResetCam restores the starting pose. The mode flags are read from LoadingManager,
 * PlayerController and GameManager, so those singletons must exist before the first Update.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	
	public static CameraController instance = null;
	tk2dCamera cam;
	public float interpVelocity;
	Vector3 targetPos;

	Vector3 target;

	public Transform PlayGame;
	public Transform PlayCreateLine;
	public float widthCam,heightCam;
	/// <summary>
	/// Shared spin angle in degrees. It rises by 0.1 each run frame and goes back to 0 once it
	/// passes 360 or when ResetCam runs.
	/// </summary>
	public static float angleCam;

	private float shakeAmount=0; 
	
	private Vector3 oldPos;
	void Awake()
	{
		Makeinstance ();
	}

	// Use this for initialization
	void Start()
	{
		cam = GetComponent<tk2dCamera> ();
		widthCam = cam.nativeResolutionWidth;
		heightCam = cam.nativeResolutionHeight;
		oldPos = this.transform.position;
	}
	void Makeinstance()
	{
		if (instance == null) {
			instance = this;
		}
	}
	// Update is called once per frame
	void Update()
	{
		if (LoadingManager.instance.isCreateLine) {
			this.transform.rotation = Quaternion.Lerp (this.transform.rotation, Quaternion.Euler (0, 0, 0), 0.1f);

			target = new Vector3 (PlayCreateLine.position.x, PlayCreateLine.position.y, transform.position.z);
			Vector3 posNoZ = transform.position;
			posNoZ.z = target.z;
			
			Vector3 targetDirection = (target - posNoZ);
			
			// Speed is five times the gap, so each frame closes about 5 × deltaTime of it. With a
			// gap of 10 and deltaTime 0.02, the step is 1 unit, a tenth of the gap.
			interpVelocity = targetDirection.magnitude * 5;
			
			targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.deltaTime); 
			
			// Lerp clamps its factor to 1, so this sets the position straight to targetPos.
			transform.position = Vector3.Lerp (transform.position, targetPos, 10f);
		} else {
			if (PlayerController.instance.isTapRunGame) {
				if (angleCam > 360) {
					angleCam = 0;
				} else {
					angleCam += 0.1f;
				}
				this.transform.rotation = Quaternion.Euler (0, 0, angleCam);

				target = new Vector3 (PlayGame.position.x, PlayGame.position.y, transform.position.z);
				Vector3 posNoZ = transform.position;
				posNoZ.z = target.z;
			
				Vector3 targetDirection = (target - posNoZ);
			
				interpVelocity = targetDirection.magnitude * 5;
			
				targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.deltaTime); 
			
				transform.position = Vector3.Lerp (transform.position, targetPos, 1f);
			} else if (GameManager.isReplayClick || GameManager.isWin) {
				this.transform.rotation = Quaternion.Lerp (this.transform.rotation, Quaternion.Euler (0, 0, 0), 0.1f);
				
				target = new Vector3 (PlayGame.position.x, PlayGame.position.y, transform.position.z);
				Vector3 posNoZ = transform.position;
				posNoZ.z = target.z;
				
				Vector3 targetDirection = (target - posNoZ);
				
				interpVelocity = targetDirection.magnitude * 5;
				
				targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.deltaTime); 
				
				transform.position = Vector3.Lerp (transform.position, targetPos, 1f);
			}
		}
	}

	//Call this function do Shake Camera
	public void Shake(float amt,float length){
		shakeAmount = amt; 
		// DoShake runs at once and then every 0.01 seconds until StopShake cancels it after length
		// seconds.
		InvokeRepeating("DoShake",0,0.01f);
		Invoke("StopShake",length);
	}
	
	void DoShake(){
		oldPos = this.transform.position;
		if(shakeAmount > 0){
			Vector3 quakeAmt = this.transform.position;
			// Random.value lies between 0 and 1, so each offset falls between -shakeAmount and
			// +shakeAmount.
			float x = UnityEngine.Random.value * shakeAmount*2 - shakeAmount;
			float y = UnityEngine.Random.value * shakeAmount*2 - shakeAmount;
			quakeAmt.x +=x;
			quakeAmt.y +=y;
			this.transform.position = quakeAmt;
		}
	}

	public void ResetCam()
	{
		angleCam = 0;
		this.transform.rotation = Quaternion.Euler (0, 0, angleCam);
		transform.position = new Vector3 (0, 0, -800);
	}

	void StopShake(){
		CancelInvoke("DoShake");
		this.transform.localPosition = Vector3.Lerp(this.transform.position, oldPos, Time.deltaTime);
	}
}
