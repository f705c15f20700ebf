using UnityEngine;
public class TouchInput : MonoBehaviour
{
	
		public LayerMask tochInputMask;
	
	
		private RaycastHit hit;
		private GameObject recipient;
	
	
		// Use this for initialization
		void Start ()
		{
				// Only a single touch is handled, so multitouch is turned off.
				Input.multiTouchEnabled = false;
		}
		
	

		
	
		// Update is called once per frame
		void Update ()
		{

	
		
		
		
				if (Input.touchCount == 1) {
			
						Touch touch = Input.GetTouch (0);
			
			
						Ray ray = camera.ScreenPointToRay (touch.position);
				
						// A touch begins only on something on the mask; its later messages are sent
						// even when the finger ends off any collider.
						if (Physics.Raycast (ray, out hit, Mathf.Infinity, tochInputMask) || touch.phase != TouchPhase.Began) {
				

								if (touch.phase == TouchPhase.Began) {

										// The object hit at touch start gets all later up and
										// cancel messages, even if the finger ends up over another
										// object.
										recipient = hit.transform.gameObject;
										recipient.SendMessage ("OnTouchDown", hit.point, SendMessageOptions.DontRequireReceiver);
					
					
								}
								if (touch.phase == TouchPhase.Moved) {
					
					

								}
				
								if (touch.phase == TouchPhase.Ended && recipient != null) {

										recipient.SendMessage ("OnTouchUp", hit.point, SendMessageOptions.DontRequireReceiver);
										recipient = null;
					
					
					
								}
				
								if (touch.phase == TouchPhase.Canceled && recipient != null) {
					
										recipient.SendMessage ("OnCancle", hit.point, SendMessageOptions.DontRequireReceiver);
										recipient = null;

								}

										
						}
				
				
				
						}
		
		








		}
}
