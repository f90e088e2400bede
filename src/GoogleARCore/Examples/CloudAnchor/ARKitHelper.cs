namespace GoogleARCore.Examples.CloudAnchor
{
    using GoogleARCore;
    using UnityEngine;

    /// <summary>
    /// Provides helper functions for ARKit.
    /// </summary>
    public class ARKitHelper
    {
        /// <summary>
        /// Hit tests a screen position against detected planes; not supported here, so no hit is reported.
        /// </summary>
        /// <param name="camera">Camera to use for hit detection.</param>
        /// <param name="x">X component of the screen position to hit test at.</param>
        /// <param name="y">Y component of the screen position to hit test at.</param>
        /// <param name="hitPose">The hit pose.</param>
        /// <returns>Always false.</returns>
        public bool RaycastPlane(Camera camera, float x, float y, out Pose hitPose)
        {
            // An out parameter must be assigned before return, so a default Pose is given. Callers
            // should test the return value before using it.
            hitPose = new Pose();
            return false;
        }

        /// <summary>
        /// Creates a local anchor object at the given pose and returns its transform.
        /// </summary>
        /// <param name="pose">The pose at which to create the anchor.</param>
        /// <returns>The transform of the created local anchor.</returns>
        public Component CreateAnchor(Pose pose)
        {
            // The object is created at the scene root with no parent, so the pose is applied in
            // world space.
            var anchorObject = new GameObject("User Anchor");
            var anchorTransform = anchorObject.transform;
            anchorObject.transform.position = pose.position;
            anchorObject.transform.rotation = pose.rotation;
            return anchorTransform;
        }
    }
}
