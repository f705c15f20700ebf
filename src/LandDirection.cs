/*
 * Belongs to a pier. It reads its landing target from the parent's child 1 and its flash mark from
 * child 3, so the prefab's child order matters; getPointToMove also plays the arrival sound.
 */
using UnityEngine;

public class LandDirection : MonoBehaviour
{


		private Vector3 pointToMove;
		private GameObject flashMark;


		private Animator anim;

		// Use this for initialization
		void Start ()
		{
				GameObject land = transform.parent.gameObject;

				pointToMove = land.transform.GetChild (1).position; 
				flashMark = land.transform.GetChild (3).gameObject;
				anim = flashMark.GetComponent<Animator> ();

				
		}


		public Vector3 getPointToMove ()
		{
				if (ActiveGameController.getSoundOnStatus()) {

						audio.Play ();
				}

				return pointToMove;
		}

		public void setEnableFlashMark (bool status)
		{

				anim.SetBool ("isFlashing", status);

		}
}
