/*
 * Holds one point of a boat's drawn path; getV3 returns a copy of the Vector3.
 */
using UnityEngine;

class MarkPoint
{

		private Vector3 point;

		public MarkPoint (Vector3 point)
		{
				this.point = point;
		}

		public void setV3 (Vector3 vec)
		{
				point = vec;
		}

		public Vector3 getV3 ()
		{
				return point;
		}
}
