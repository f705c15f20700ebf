using UnityEngine;


public class AppearRingController : MonoBehaviour
{






		Color fadedColor;
	
		// Use this for initialization
		void Start ()
		{

				fadedColor = new Color (1, 1, 1, 0);
		}
	
		// Update is called once per frame
		void Update ()
		{

				// Moving a fixed fraction toward transparent white each frame makes the fade slow
				// down over time and never quite reach zero.
				renderer.material.color = Color.Lerp (renderer.material.color, fadedColor, Time.deltaTime);



		}
}
