/*
 * Runs one round of play. On Start it places one of three land layouts at random, swaps in Russian
 * sprites if the system language is Russian, restores the sound setting, resets score and time
 * scale, and starts the spawning coroutine. Boats call AddScore when they land and GameOver when
 * they collide; every fifth point raises boatsAtOnce, which the coroutine reads on each wave. The
 * pause, speed, sound, restart and menu handlers all act through Time.timeScale, which GameOver
 * sets to 0 to freeze play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;




public class ActiveGameController : MonoBehaviour
{

		public LayerMask layerMask;

		public GameObject defBoat;
		public GameObject GreenBoat;
		public GameObject RedBoat;
		public GameObject WhiteBoat;	


		public GameObject[] land;
		/// <summary>
		/// Indices 0 to 2 are the speed icons for 1x, 1.5x and 2x, 3 is sound off and 4 is sound
		/// on.
		/// </summary>
		public Sprite[] btnSprites;

		public float startWait;
		/// <summary>
		/// Grows by one at each multiple of five points, up to 20, and is re-read at the start of
		/// every wave.
		/// </summary>
		public int boatsAtOnce;
		public float spawnInWaveWait;
		public float waveWait;

		public float spawnValueX;
		public float spawnValueY;
		public Text newScoreText;
		public Text goMsg;
		public GameObject goPanel;


		public Button soundBtn;
		public Button speedBtn;
		public Button settingsBtn;
		public Button replayBtn;
		public Button goToMainMenuBtn;

		public Sprite goSpRu;
		public Sprite replayBtnSpRu;
		public Sprite backToMenuBtnRu;

		
		private bool gameOverFlag;
		private bool gameOnPause;
		private bool restartFlag;
		private bool isNewRecord;
				
		private int score;
		private BoatSpanwPoint sp;
		private float currentSpeed;
		private Camera camera;

		/// <summary>
		/// Static so that BoatController and LandDirection can read it through getSoundOnStatus
		/// without a reference to this object.
		/// </summary>
		private static bool isSoundOn;
		private int isSoundState;

		private string systemLang;




		void Start ()
		{


			addRandLand ();


			localization ();

			// The stored value 0 means sound on and 1 means off, so a missing key (GetInt returns
			// 0) leaves sound on.
			if (PlayerPrefs.GetInt ("soundOn") == 0) {
					isSoundOn = true;
					soundBtn.image.sprite = btnSprites [4];
			} else {
					isSoundOn = false;
					soundBtn.image.sprite = btnSprites [3];
			}


			
			Time.timeScale = 1;
			gameOverFlag = false;
			restartFlag = false;
			goMsg.text = string.Empty;
			hideGoPanel ();
			
			score = 0;
			UpdateScore ();
			StartCoroutine (SpawnWaves ());

			camera = Camera.main;



		}


	private void localization() {
		// Appending an empty string turns the enum into its name, e.g. SystemLanguage.Russian
		// becomes "Russian".
		systemLang = Application.systemLanguage + "";

				if (systemLang.Equals ("Russian")) {

						goPanel.GetComponent<Image> ().sprite = goSpRu;
						replayBtn.image.sprite = replayBtnSpRu;
						goToMainMenuBtn.image.sprite = backToMenuBtnRu;


				}


		}

		private void addRandLand ()
		{
				// The integer Range excludes its upper bound and gives 0, 1 or 2, so land needs at
				// least three entries.
				int index = UnityEngine.Random.Range (0, 3);
				Instantiate (land [index]);
		}
	   
		public void pauseHandler ()
		{

				// Resuming restores the speed saved when pausing; the speed button stays disabled
				// while paused, so the saved value cannot change meanwhile.
				if (Time.timeScale < 1f) {
						Time.timeScale = currentSpeed;
						speedBtn.interactable = true;

						gameOnPause = false;
				} else if (Time.timeScale >= 1f) {
						currentSpeed = Time.timeScale;

						speedBtn.interactable = false;
						Time.timeScale = 0;
						gameOnPause = true;
				}
		}

		public void changeSpeedHandler ()
		{
				// Cycles 1 → 1.5 → 2 → 1. Exact float comparison holds because timeScale is only
				// ever set to these literals here; any other value, such as 0 while paused,
				// changes nothing.
				if (Time.timeScale == 1f) {

						Time.timeScale = 1.5f;
						speedBtn.image.sprite = btnSprites [1];
				} else if (Time.timeScale == 1.5f) {
						Time.timeScale = 2;
						speedBtn.image.sprite = btnSprites [2];
				} else if (Time.timeScale == 2) {
						Time.timeScale = 1f;
						speedBtn.image.sprite = btnSprites [0];
				}

		}

		public void soundOnHandler ()
		{
				if (isSoundOn == true) {
						isSoundOn = false;

						PlayerPrefs.SetInt ("soundOn", 1);

						soundBtn.image.sprite = btnSprites [3];
				} else if (isSoundOn == false) {
						isSoundOn = true;

						PlayerPrefs.SetInt ("soundOn", 0);
						soundBtn.image.sprite = btnSprites [4];
				}

		}

		public static bool getSoundOnStatus ()
		{
				return isSoundOn;
		}

		private void saveScoreIfBetter ()
		{
				// isNewRecord, set here, decides which message GameOver shows.
				int bestScore = PlayerPrefs.GetInt ("BestScore");

				if (score > bestScore) {
						PlayerPrefs.SetInt ("BestScore", score);
						isNewRecord = true;
				}
		}


		private void restartHandlerDesktop ()
		{
				if (Input.GetKeyDown (KeyCode.R)) {

						Application.LoadLevel (Application.loadedLevel);
				}


		}

		private void androidBackButton ()
		{

				if (Application.platform == RuntimePlatform.Android) {
						if (Input.GetKey (KeyCode.Escape)) {

								Application.LoadLevel ("StartMenu");
								saveScoreIfBetter ();

	
						}

				}


		}

		public void goToManiMenu ()
		{

				if (Application.platform == RuntimePlatform.Android) {
						
								Application.LoadLevel ("StartMenu");
								saveScoreIfBetter ();

						
						
				}



		}



		void Update ()
		{
				androidBackButton ();
				restartHandlerDesktop ();

		}

		public void AddScore (int newScoreVal)
		{
				score += newScoreVal;

				// score > 4 skips zero; e.g. going from 9 to 10 adds a boat, but 11 does not.
				if (score > 4 && score % 5 == 0) {

						if (boatsAtOnce < 20) {
								boatsAtOnce++;
						}

						print ("bao" + boatsAtOnce);
				}




				UpdateScore ();
		}

		private void UpdateScore ()
		{
				newScoreText.text = string.Empty + score;
		}

		public void RestartGame ()
		{
				restartFlag = true;
				Application.LoadLevel (Application.loadedLevel);

		}

		private void hideGoPanel ()
		{
				goPanel.GetComponent<Image> ().enabled = false;
				goMsg.GetComponent<Text> ().enabled = false;
				replayBtn.GetComponent<Button> ().interactable = false;
				replayBtn.GetComponent<Image> ().enabled = false;

				goToMainMenuBtn.GetComponent<Button> ().interactable = false;
				goToMainMenuBtn.GetComponent<Image> ().enabled = false;




		}

		private void showGoPanel ()
		{
				goPanel.GetComponent<Image> ().enabled = true;
				goMsg.GetComponent<Text> ().enabled = true;
				replayBtn.GetComponent<Button> ().interactable = true;
				replayBtn.GetComponent<Image> ().enabled = true;

				goToMainMenuBtn.GetComponent<Button> ().interactable = true;
				goToMainMenuBtn.GetComponent<Image> ().enabled = true;


		}

		public void GameOver ()
		{
				if (isSoundOn) {
						audio.Play ();
				}

				saveScoreIfBetter ();
				showGoPanel ();
				settingsBtn.interactable = false;
				speedBtn.interactable = false;
				print ("GO!");

				if (isNewRecord) {
						if (systemLang.Equals ("Russian")) {

								goMsg.text = "Новый рекорд: " + score + "\nЕще раз?";
						} else { 
								goMsg.text = "New record: " + score + "\nFly again?";
						}
				} else {
						if (systemLang.Equals ("Russian")) {

								goMsg.text = "Еще раз?";

						} else {
								goMsg.text = "Fly again?";
						}
				}

				gameOverFlag = true;
				Time.timeScale = 0;

		}



		private GameObject getSomeBoat ()
		{

				// Range(0, 10) gives 0 to 9: values 0 and 1 give green (2 in 10), 2 to 6 red (5 in
				// 10), and 7 to 9 white (3 in 10).
				int rangeOfDifferentBoats =UnityEngine.Random.Range (0, 10);

				if (rangeOfDifferentBoats <= 1) {
						return Instantiate (GreenBoat.gameObject, sp.getPosition (), transform.rotation) as GameObject;
				} else if (rangeOfDifferentBoats <= 6) {
						return Instantiate (RedBoat.gameObject, sp.getPosition (), transform.rotation) as GameObject;
				} else if (rangeOfDifferentBoats <= 10) {
						return Instantiate (WhiteBoat.gameObject, sp.getPosition (), transform.rotation) as GameObject;
				}
		

				return Instantiate (defBoat, sp.getPosition (), transform.rotation) as GameObject;
		}

		IEnumerator SpawnWaves ()
		{


				// WaitForSeconds uses scaled time, so pausing or GameOver (timeScale 0) also halts
				// spawning.
				yield return new WaitForSeconds (startWait);

				while (true) {
			
						for (int i=0; i < boatsAtOnce; i++) {
				
								// A new spawn point each attempt; getSomeBoat reads this field, so
								// it must be set first. An attempt that is not ready still waits
								// spawnInWaveWait.
								sp = new BoatSpanwPoint (spawnValueX, spawnValueY, layerMask);
			
								if (sp.getReadyStatus ()) {
										GameObject newBoat = getSomeBoat ();
				
										// The BoatController sits on the prefab's child named
										// "Boat", not on the spawned root.
										BoatController boatContrl = newBoat.transform.Find ("Boat").GetComponent<BoatController> ();
										newBoat.transform.eulerAngles = new Vector3 (newBoat.transform.eulerAngles.x, newBoat.transform.eulerAngles.y,
						                                         newBoat.transform.eulerAngles.z);
				
										// Called in the same frame as Instantiate, before the
										// boat's Start runs, which copies this direction into its
										// heading.
										boatContrl.setStartDirct (sp.getDirection (), sp.getSpawnPointID ());
				
								}
			
								yield return new WaitForSeconds (spawnInWaveWait);
						}
			
						yield return new WaitForSeconds (waveWait);
			
						// Checked only after a full wave and its wait, so the loop ends on the
						// next pass after GameOver.
						if (gameOverFlag) {
								restartFlag = true;
								break;
						}
			
				}


		}









}
