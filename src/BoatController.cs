/*
 * Moves one boat and lets the player steer it by drawing a path. A touch on the boat selects it
 * and clears its old path; while the button is held, each cursor point farther than ChainDist from
 * the last is queued as a MarkPoint, and the queue is drawn as a Bézier line. Each Update the boat
 * heads for the front point and drops it on arrival, or keeps its heading when the queue is empty,
 * and bounces off the screen edges once it has entered the view. Reaching a pier of its colour
 * lands it and scores; hitting another boat ends the game.
 */
using UnityEngine;
using System.Linq;

using System.Collections.Generic;


public class BoatController : MonoBehaviour
{


		public float moveSpeed;
		public float turnSpeed;
		public float ChainDist;
		public float lineWidth;
		public AudioSource apearSound;

	
		/// <summary>
		/// Both are set by setStartDirct before Start; spwnPntId selects the entry rule in
		/// onStartEnforceBounds.
		/// </summary>
		Vector3 startDirection;
		int spwnPntId;
	
		Vector3 currentBoatPos;
		Vector3 currentTouchPos;

		Vector3 moveDir;
		Vector3 landingDir;

		Vector3 lastAddedPoint;

		Queue<MarkPoint> markPointsQ;
		
		Queue<Vector3> pointsToDrawQ;
		
		LineRenderer lineRenderer;
		
		bool isSelected;
		/// <summary>
		/// False until the boat has fully entered the view from its spawn side; until then, only
		/// the edges parallel to its entry are walls.
		/// </summary>
		bool isCanBounce;
		bool isArrived;
		bool isCrashed;
		bool isLanding;

		bool shutOfHilight;
		GameObject[] matchLandLines;

		Animator anim;


		void OnTouchDown ()
		{
				isSelected = true;
				
				markPointsQ.Clear (); 
				pointsToDrawQ.Clear ();


				


		}
		
		void OnCancle ()
		{				
				isSelected = false;	
		}
		
		void OnTouchUp ()
		{				
				isSelected = false;
		}

		/// <summary>
		/// Lands on a pier of the boat's own colour, once; crashes into another boat.
		/// </summary>
		void OnTriggerEnter (Collider other)
		{
				// Looked up on every trigger; the first object tagged "GameController" must carry
				// ActiveGameController.
				ActiveGameController gameController = GameObject.FindGameObjectsWithTag ("GameController") [0].GetComponent<ActiveGameController> ();

				// The pier tag comes from the boat tag, e.g. "redBoat" becomes "redPier".
				if (other.tag == tag.Replace ("Boat", "Pier") && isLanding == false) {
						stopMoving ();
						setLandingState (other.GetComponent<LandDirection> ().getPointToMove ());
						setIsArrived ();
						gameController.AddScore (1);
						// The whole spawned prefab is removed two seconds later, leaving
						// moveToLand time to glide in.
						Destroy (transform.parent.gameObject, 2);
				} else if (other.GetComponent<BoatController> () != null) {
						crashEffect ();
						gameController.GameOver ();
				}
		}

		void OnDestroy ()
		{



		}

		// Use this for initialization
		void Start ()
		{

				if (ActiveGameController.getSoundOnStatus ()
						) {
						audio.Play ();
				}

	
				markPointsQ = new Queue<MarkPoint> ();
				pointsToDrawQ = new Queue<Vector3> ();

		
				// Depends on setStartDirct having been called first, as the spawner does in the
				// frame of instantiation.
				moveDir = startDirection;
		
				lineRenderer = GetComponent<LineRenderer> ();
				anim = GetComponent<Animator> ();

				matchLandLines = getListOfLandingLines ();


				shutOfHilight = false;

		}

		private GameObject[] getListOfLandingLines ()
		{
				if (tag.Equals ("redBoat")) {
			
						return GameObject.FindGameObjectsWithTag ("redPier");
			
				} else if (tag.Equals ("whiteBoat")) {
			
						return GameObject.FindGameObjectsWithTag ("whitePier");
			
				} else if (tag.Equals ("greenBoat")) {
			
						return GameObject.FindGameObjectsWithTag ("greenPier");
				}
		
				return null;
	
		}

		public void setStartDirct (Vector3 dir, int spwnPntId)
		{
				this.spwnPntId = spwnPntId;
				startDirection = dir;
		}

		public void stopMoving () 
		{
				// A lower speed slows the final approach in moveToLand.
				moveSpeed = 1;
				markPointsQ.Clear (); 
				pointsToDrawQ.Clear ();
		}

		public void setIsArrived ()
		{
				isArrived = true;
				markPointsQ.Clear (); 
				pointsToDrawQ.Clear ();


		}

		public void crashEffect ()
		{

				renderer.material.color = new Color (1, 0, 0, 1);
				markPointsQ.Clear (); 
				pointsToDrawQ.Clear ();

		
				// The sound plays only the first time, even if more contacts follow.
				if (isCrashed == false) {
						if (ActiveGameController.getSoundOnStatus ()) {
								
								audio.Play ();
						}

						isCrashed = true;
				}

				
		}
	
		private float getDistance ()
		{

				if (markPointsQ.Count > 0) {
			
						// Last() from System.Linq walks the queue to reach its newest point.
						return Vector3.Distance (markPointsQ.Last ().getV3 (), currentTouchPos);
			
				} 
		
				// The boat position has y 0 and the touch point y -0.7, so this distance is never
				// below 0.7.
				return Vector3.Distance (currentBoatPos, currentTouchPos);
	
		}

		private bool isCanAdd ()
		{

				float dist = getDistance ();
		
				// The non-short-circuit & evaluates both sides; no points are added while time is
				// slowed below 1, i.e. paused or after GameOver.
				return dist > ChainDist & isNotLockControl ();

		}

		private void reducingAlphaHandler ()
		{

				if (isArrived) {
						anim.SetBool ("isLanding", true);
				}
		}

		private bool isNotLockControl ()
		{
				if (Time.timeScale < 1f) {

						return false;
				}

				return true;
		}

		private void hilightFlashMarks (bool status)
		{
				// Relies on matchLandLines, which getListOfLandingLines fills only for the three
				// known boat tags.
				foreach (GameObject land in matchLandLines) {
			
						LandDirection landingTrg = land.GetComponent<LandDirection> ();

						landingTrg.setEnableFlashMark (status);
			
				}
		
		}
	
		// Update is called once per frame
		void Update ()
		{

				reducingAlphaHandler ();

		
				currentBoatPos = transform.position;
				currentBoatPos.y = 0;


		
				currentTouchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				currentTouchPos.y = -0.7f;
				
				

		
		
				// The flash marks turn on in a frame that adds a point and off in the first frame
				// that does not; shutOfHilight keeps the off call from repeating.
				if (Input.GetButton ("Fire1") & isCanAdd () & isSelected) {
			
			

						lastAddedPoint = currentTouchPos;
						MarkPoint mp = new MarkPoint (lastAddedPoint);
			
						markPointsQ.Enqueue (mp);

						shutOfHilight = true;
						hilightFlashMarks (shutOfHilight);
			
						print ("SELETC_NOIS");
			
				} else if (shutOfHilight) {
			
						shutOfHilight = false;
						hilightFlashMarks (shutOfHilight);
			
						print ("BAD_NOIS");
				}
		
		
				// Releasing the button ends selection, so drawing again requires a new touch on
				// the boat.
				if (Input.GetButton ("Fire1") == false) {
						isSelected = false;
							
				}
					
	
				if (markPointsQ.Count > 0) {
			
						// Marks lie at y -0.7 and the boat at 0, so this needs a horizontal gap
						// under sqrt(0.8² − 0.7²) ≈ 0.39.
						if (Vector3.Distance (currentBoatPos, markPointsQ.Peek ().getV3 ()) < 0.8f) {
				
								markPointsQ.Dequeue ();
				
						}

				}

				// Rebuilt every frame from the queue, so reached points drop out of the line; an
				// empty queue gives zero vertices.
				setupPointsToBezierRender ();

				// Landing replaces free steering; moveToLand runs after the bounds check in the
				// same frame.
				if (markPointsQ.Count > 0) {
						
						setupMarkWayCourse ();					
				} else if (isLanding == false) {
			
						
						setupFreeWayCourse ();
				}


	
				if (isCanBounce) {
			
						defaultEnforceBounds ();
				} else {
						onStartEnforceBounds (spwnPntId);	
			
				}
		
				if (isLanding) {

						moveToLand ();

				}
	

		
		}

		private void setupPointsToBezierRender ()
		{
				BezierPath bp = new BezierPath ();
				List<Vector3> lt = new List<Vector3> ();

				foreach (MarkPoint mp in markPointsQ) {
						lt.Add (mp.getV3 ());
				}


				// Points are passed in queue order, oldest first, so the curve starts at the next
				// target.
				bp.Interpolate (lt, 0.25f);
				
				SetLinePoints (bp.GetDrawingPoints2 ());
		}

		private void SetLinePoints (List<Vector3> drawingPoints)
		{
				// The vertex count must be set before positions are assigned by index.
				lineRenderer.SetVertexCount (drawingPoints.Count);
		
				for (int i = 0; i < drawingPoints.Count; i++) {
						lineRenderer.SetPosition (i, drawingPoints [i]);
				}
		
				lineRenderer.SetWidth (lineWidth, lineWidth);
		}


		public void setLandingState (Vector3 direction)
		{

				isLanding = true;
				landingDir = direction;


		}

		private void moveToLand ()
		{

				SpriteRenderer spriteRend = GetComponent<SpriteRenderer> ();
				spriteRend.sortingLayerName = "Landding";
			

				moveDir = landingDir - currentBoatPos;
				moveDir.y = 0f;
				moveDir.Normalize ();
		
				// Lerp with t = deltaTime moves moveDir·moveSpeed·deltaTime per frame, i.e.
				// moveSpeed units a second; e.g. speed 1 at 0.02 s moves 0.02 units.
				Vector3 target = moveDir * moveSpeed + currentBoatPos;
			
				transform.position =
						Vector3.Lerp (currentBoatPos, target, Time.deltaTime);
		
				// The Euler(270, -angle, 90) form turns the sprite to face moveDir in the XZ plane.
				float turnAngle = Mathf.Atan2 (moveDir.z, moveDir.x) * Mathf.Rad2Deg;
				// Turns twice as fast as normal steering, so the boat lines up with the pier.
				transform.rotation = Quaternion.Slerp (transform.rotation, 
						Quaternion.Euler (270, -turnAngle, 90), 
						turnSpeed * 2 * Time.deltaTime);
		}

		private void setupMarkWayCourse ()
		{
		
				Vector3 moveToTarget = markPointsQ.Peek ().getV3 ();

		
				moveDir = moveToTarget - currentBoatPos;
				moveDir.y = 0f;
				moveDir.Normalize ();
		
				Vector3 target = moveDir * moveSpeed + currentBoatPos;
			
				transform.position =
						Vector3.Lerp (currentBoatPos, target, Time.deltaTime);
		
				float turnAngle = Mathf.Atan2 (moveDir.z, moveDir.x) * Mathf.Rad2Deg;
				transform.rotation = Quaternion.Slerp (transform.rotation, 
						Quaternion.Euler (270, -turnAngle, 90), 
						turnSpeed * Time.deltaTime);
		}

		private void setupFreeWayCourse ()
		{
				
				// Keeps the last heading, which the bounds methods may have reflected.
				Vector3 target = moveDir * moveSpeed + currentBoatPos;
			
				transform.position =
						Vector3.Lerp (currentBoatPos, target, Time.deltaTime);
		
				float turnAngle = Mathf.Atan2 (moveDir.z, moveDir.x) * Mathf.Rad2Deg;
				transform.rotation = Quaternion.Slerp (transform.rotation, 
						Quaternion.Euler (270, -turnAngle, 90), 
						turnSpeed * Time.deltaTime);
		}





		private void onStartEnforceBounds (int spwnPntId)
		{
		
				float cutDist = 0f;
		
				Vector3 pos = transform.position;
		
				Camera camera = Camera.main;
		
				Vector3 camPos = camera.transform.position;
		
				float camAspect = camera.aspect;
				float camSize = camera.orthographicSize;
			
				// Half-width is aspect × orthographicSize; e.g. size 5, aspect 1.6, camera x 0
				// gives x in [-8, 8] and z in [-5, 5]. z is centred on 0, not the camera.
				float boundsRight = camPos.x + camAspect * camSize;
				float boundsLeft = camPos.x - camAspect * camSize;
						
				float boundsTopBottom = camera.orthographicSize;

		
				// Ids 1 and 3 enter across the x edges, so only the z edges are walls until the
				// boat is inside; 1 comes from the right, 3 from the left.
				if (spwnPntId == 3 || spwnPntId == 1) {
			
						if (pos.z < -boundsTopBottom || pos.z > boundsTopBottom) {
				
								pos.z = Mathf.Clamp (pos.z, -boundsTopBottom, boundsTopBottom);
								moveDir.z = -moveDir.z;
				
				
								print ("from 1 or 3 (horizontal)");
						}
				
						if (spwnPntId == 1 && pos.x < boundsRight - cutDist) {
				
								isCanBounce = true;
				
								print ("from 1 or 3 (horizontal) and then it can bounce");
						}
						
						if (spwnPntId == 3 && pos.x > boundsLeft + cutDist) {
				
								isCanBounce = true;
				
				
								print ("from 1 or 3 (horizontal) and then it can bounce");
						}


			
				} else {
			
						// Every other id enters across a z edge; 0 comes from the top and 2 from
						// the bottom, so only the x edges are walls here.
						if (pos.x < boundsLeft || pos.x > boundsRight) {
				
								pos.x = Mathf.Clamp (pos.x, boundsLeft, boundsRight);
								moveDir.x = -moveDir.x;
			
				
				
								print ("from 2 or 4 (vertival)");
						}
			
						if (spwnPntId == 0 && pos.z < boundsTopBottom - cutDist) {
				
								isCanBounce = true;
				
								print ("from 2 or 4 (vertival) and then it can bounce");
						}
			
						if (spwnPntId == 2 && pos.z > -boundsTopBottom + cutDist) {
				
								isCanBounce = true;
				
								print ("from 2 or 4 (vertival) and then it can bounce");
						}
				
				}
			
				transform.position = pos;
		}

		private void defaultEnforceBounds ()
		{
		
				Vector3 pos = transform.position;
		
				Camera camera = Camera.main;
		
				Vector3 camPos = camera.transform.position;
		
				float camAspect = camera.aspect;
				float camSize = camera.orthographicSize;
			
				float boundsRight = camPos.x + camAspect * camSize;
				float boundsLeft = camPos.x - camAspect * camSize;

		
				if (pos.x < boundsLeft || pos.x > boundsRight) {
			
						// Hitting an edge also drops the drawn path and selection before
						// reflecting; e.g. heading (0.6, 0, 0.8) past the right edge becomes
						// (-0.6, 0, 0.8).
						isSelected = false;				
						markPointsQ.Clear ();
			
			
						pos.x = Mathf.Clamp (pos.x, boundsLeft, boundsRight);
			
						moveDir.x = -moveDir.x;
			
				}

				float boundsTopBottom = camera.orthographicSize;
		
		
		
				if (pos.z < -boundsTopBottom || pos.z > boundsTopBottom) {
						
						isSelected = false;					
						markPointsQ.Clear ();		
						
						
						pos.z = Mathf.Clamp (pos.z, -boundsTopBottom, boundsTopBottom);
						
						moveDir.z = -moveDir.z;
						
					
				}
		
				transform.position = pos;
		}



}
