/*
 * Static geometry helpers: random points on a horizontal circle, a viewport test, linear
 * remapping, and evenly spaced points around a centre. The class derives from ScriptableObject but
 * holds only static members, so callers use the class name.
 */
using UnityEngine;

namespace UsefulScripts
{
    public class Math : ScriptableObject
    {
        public static Vector3 RandomCircle(float radius)
        {
            // The angle is in degrees. Using sin for x and cos for z means 0 points along +z and
            // 90 along +x, so radius 2 at 90 gives (2, 0, 0).
            float ang = Random.value * 360;
            Vector3 pos;
            pos.x = radius * Mathf.Sin(ang * Mathf.Deg2Rad);
            pos.y = 0;
            pos.z = radius * Mathf.Cos(ang * Mathf.Deg2Rad);
            return pos;
        }

        public static Vector3 RandomCircle(float radius, Vector2 sector)
        {
            // sector.x and sector.y are the minimum and maximum angle in degrees, using the same
            // axes as above.
            float ang = Random.Range(sector.x, sector.y);
            Vector3 pos;
            pos.x = radius * Mathf.Sin(ang * Mathf.Deg2Rad);
            pos.y = 0;
            pos.z = radius * Mathf.Cos(ang * Mathf.Deg2Rad);
            return pos;
        }

        public static bool InOnCameraView(Camera cam, Transform obj)
        {
            Vector3 v = cam.WorldToViewportPoint(obj.position);
            // The viewport point is logged on every call.
            Debug.Log(v);
            // The bounds are strict, so a point exactly on the viewport edge counts as outside. A point
            // behind the camera (z not above 0) is outside too.
            return v.z > 0 && (v.x > 0 && v.x < 1) && (v.y > 0 && v.y < 1);
        }

        public static float Remap(float OldMin, float OldMax, float NewMin, float NewMax, float OldValue)
        {
            float OldRange = (OldMax - OldMin);
            float NewRange = (NewMax - NewMin);
            // This is a straight linear map with no clamping. For example, Remap(10, 41, 0, 1,
            // 25.5) gives 15.5 / 31 = 0.5. Equal OldMin and OldMax divide by zero.
            float NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin;
            return (NewValue);
        }

        public struct CirclePointInfo
        {
            public Vector3 pos;
            public float angle;
        }

        public static CirclePointInfo[] CreateCircle(float Radius, int PointsAmount, Transform Center)
        {
            var arr = new CirclePointInfo[PointsAmount];
            var y = 0.0f;
            var z = 0.0f;
            var angle = 0.0f;
            // The points lie in the y-z plane at the centre's x. They start at +y, since cos 0 is
            // 1, and step 360 / PointsAmount degrees toward +z. Four points come out at 0, 90, 180
            // and 270 degrees, and zero points give an empty array.
            for (int i = 0; i < PointsAmount; i++)
            {
                z = Center.position.z + (Mathf.Sin(Mathf.Deg2Rad * angle) * Radius);
                y = Center.position.y + (Mathf.Cos(Mathf.Deg2Rad * angle) * Radius);
                var x = Center.position.x;

                arr[i].pos = new Vector3(x, y, z);
                arr[i].angle = angle;

                angle += 360f / PointsAmount;
            }

            return arr;
        }
    }
}
