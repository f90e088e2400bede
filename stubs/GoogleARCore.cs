// Stand-in for ARCore (GoogleARCore), a device service that is not rebuilt. The device always
// sees one floor plane at y = 0: a raycast through a screen point hits where the main camera's ray
// meets it.
using UnityEngine;

namespace GoogleARCore
{
    public enum TrackableHitFlags { PlaneWithinPolygon = 1 }

    public struct TrackableHit
    {
        public Pose Pose;
        public float Distance;
    }

    public static class Frame
    {
        public static bool Raycast(float x, float y, TrackableHitFlags filter, out TrackableHit hitResult)
        {
            hitResult = new TrackableHit();
            var cam = Camera.main;
            if (cam == null) return false;
            var ray = cam.ScreenPointToRay(new Vector3(x, y, 0));
            if (ray.direction.y > -1e-5f && ray.direction.y < 1e-5f) return false;
            float d = -ray.origin.y / ray.direction.y;
            if (d <= 0) return false;
            hitResult = new TrackableHit { Pose = new Pose(ray.GetPoint(d), Quaternion.identity), Distance = d };
            return true;
        }
    }
}
