/*
 * Geometry helpers: a near-equality test for positions and a clockwise angle between two
 * directions on the horizontal plane.
 */
using UnityEngine;

namespace SimpleAI
{
    public static class PathUtils
    {
        public static bool AreVertsTheSame(Vector3 v1, Vector3 v2) 
        {
            float sqrDist = (v1 - v2).sqrMagnitude;
            // Compared with the squared distance, so points closer than 0.001 units count as the
            // same.
            float epsilon = 0.000001f;
            if (sqrDist < epsilon)
                return true;
            else
                return false;
        }

		public static float CalcClockwiseAngle(Vector3 dir1, Vector3 dir2)
		{
			//Flatten the vectors
			dir1.y = 0.0f;
			dir2.y = 0.0f;
			dir1.Normalize();
			dir2.Normalize();
			
			Vector3 leftVec = Vector3.Cross(dir1, Vector3.up);
			leftVec.Normalize();
			
			float correctAngDot = Vector3.Dot(dir2, leftVec);
			
			float angleToReturn = 0.0f;
			float angDot = Vector3.Dot(dir1, dir2);
			// With dir1 forward, dir2 right gives π/2 and dir2 left gives 3π/2, so results span 0
			// to 2π, clockwise when seen from above.
			if (correctAngDot > 0)
			{
				angleToReturn = 2*Mathf.PI - Mathf.Acos(angDot);
			}
			else
			{
				angleToReturn = Mathf.Acos(angDot);
			}

			return angleToReturn;
		}
    }
};
