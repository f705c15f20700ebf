/*
 * Shows and enables its button only while time is nearly frozen (timeScale below 0.1, as when
 * paused or after GameOver), and hides it otherwise, starting hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonUnableScript : MonoBehaviour
{

		// Use this for initialization
		private void Start ()
		{
				GetComponent<Button> ().interactable = false;
				GetComponent<Image> ().enabled = false;
		}
	
		// Update is called once per frame
		private void Update ()
		{
				if (Time.timeScale < 0.1f) {
						GetComponent<Button> ().interactable = true;
						GetComponent<Image> ().enabled = true;
				} else {
						GetComponent<Button> ().interactable = false;
						GetComponent<Image> ().enabled = false;
				}

				
		}
}
