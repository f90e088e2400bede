namespace GoogleARCore.Examples.HelloAR
{
    using GoogleARCore;
    using UnityEngine;

    /// <summary>
    /// Searches for the floor and places the pet where the player taps on it.
    /// </summary>
    public class HelloARController : MonoBehaviour
    {
        /// <summary>
        /// The AR pet root that a tap on the floor places.
        /// </summary>
        public GameObject PetPrefab;

        /// <summary>
        /// While set, the controller searches and the next tap on the floor places the pet.
        /// </summary>
        public bool CanUpdate;

        private GameObject m_Pet;
        private bool m_IsSearching;

        public void Update()
        {
            if (!CanUpdate)
            {
                return;
            }

            if (!m_IsSearching)
            {
                m_IsSearching = true;
                ARSceneUI.main.StartSearchPlane();
            }

            if (!Input.GetMouseButtonDown(0) || PlayerPrefsKey.IsMouseOverUGUI)
            {
                return;
            }

            TrackableHit hit;
            if (Frame.Raycast(Input.mousePosition.x, Input.mousePosition.y, TrackableHitFlags.PlaneWithinPolygon, out hit))
            {
                // The pet lives in the AR scene, so a new one is made after that scene was left.
                if (m_Pet == null)
                {
                    m_Pet = Instantiate(PetPrefab);
                }

                m_Pet.transform.position = hit.Pose.position;
                Vector3 cameraPosition = Camera.main.transform.position;
                m_Pet.transform.LookAt(new Vector3(cameraPosition.x, hit.Pose.position.y, cameraPosition.z));
                m_Pet.SetActive(true);

                PlayerManager.Instance.SetPlayer(m_Pet);
                ARSceneUI.main.EndSearchPlane();
                CanUpdate = false;
                m_IsSearching = false;
            }
        }

        /// <summary>
        /// Hides the placed pet.
        /// </summary>
        public void HideItem()
        {
            if (m_Pet != null)
            {
                m_Pet.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the pet and starts a new search for the floor.
        /// </summary>
        public void Reset()
        {
            HideItem();
            m_IsSearching = false;
            CanUpdate = true;
        }
    }
}
