using UnityEngine;

namespace BrileVel.Service
{
    public class Tools : MonoBehaviour
    {
        /// <summary>
        /// Returns where the screen ray meets the plane z = 0. For example, origin z = -10 and
        /// direction z = 0.5 give scale 20. A ray parallel to the plane has direction.z of 0, and
        /// the result is not finite.
        /// </summary>
        public static Vector3 GetWorldPos(Vector2 screenPos)
        {
            Ray theRay;                         //ray from the screen coords into world coords
            theRay = Camera.main.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
            float scale = -theRay.origin.z / theRay.direction.z;     //scale is, as you would expect, how much we have to increase our ray so the z axis becomes 0
            return theRay.GetPoint(scale);      // move down the line to z = 0.
        }
    }
}
