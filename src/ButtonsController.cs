/*
 * Sprite buttons driven by touch messages. The start button shows its loading sprite on press and
 * loads "ActiveGame" on release. The pause button toggles pause through the assigned controller.
 * The restart button, hidden at Start, restarts only while time runs below normal speed.
 */
using UnityEngine;
public class ButtonsController : MonoBehaviour
{


		public ActiveGameController activeGameComtroller;

		public Sprite loadingState;

		
		void Start ()
		{
				if (tag == "RestartButton") {
						renderer.enabled = false;
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
	
		// TouchInput sends OnTouchDown and OnTouchUp; each reaches the handler of this button's tag.
		void OnTouchDown ()
		{
				// E.g. tag "PauseButton" becomes "OnTouchPauseButtonDown"; DontRequireReceiver
				// makes tags without a handler a no-op.
				SendMessage ("OnTouch" + tag + "Down", SendMessageOptions.DontRequireReceiver);
		}

		void OnTouchUp ()
		{
				SendMessage ("OnTouch" + tag + "Up", SendMessageOptions.DontRequireReceiver);
		}
	
		void OnTouchStartButtonDown ()
		{

				if (tag.Equals ("StartButton")) {
						GetComponent<SpriteRenderer> ().sprite = loadingState;
						
				}
						
						
		}
	
		void OnTouchStartButtonUp ()
		{			
				Application.LoadLevel ("ActiveGame");

		}

		void OnTouchPauseButtonUp ()
		{

				activeGameComtroller.pauseHandler (); 

		}

		void OnTouchRestartButtonUp ()
		{

				if (tag == "RestartButton" && Time.timeScale < 1f) {
						activeGameComtroller.RestartGame ();
				}


		}
	
}
