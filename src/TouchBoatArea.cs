using UnityEngine;

/// <summary>
/// Catches touch messages on its collider so that touches on this area are not taken by objects
/// under it.
/// </summary>
public class TouchBoatArea : MonoBehaviour
{
	
	
	
		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}


		void OnTouchDown ()
		{
		
				Debug.Log ("AreaTouchDown");
		
		}
	

		void OnCancle ()
		{
		
		}
	
		void OnTouchUp ()
		{
		
		}
}
