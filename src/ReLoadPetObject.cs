/*
 * Spawns the pet model from a Resources path under this object at startup, using the saved skin
 * ahead of the default skin, and swaps it whenever ReLoadPet receives a different path.
 */
using UnityEngine;

public class ReLoadPetObject : MonoBehaviour {
    public GameObject currentPet;
    public string AddPath = string.Empty;
    private string currentPetPath = string.Empty;
    void Awake()
    {
        string petPath = AddPath + PlayerPrefs.GetString("PetSkinPath", string.Empty);
        // petPath equals AddPath only when the saved value is empty, which triggers the fallback;
        // nothing loads if both keys are empty.
        if(!string.IsNullOrEmpty(petPath) && petPath.CompareTo(AddPath) != 0)
        {
            ReLoadPet(petPath);
        }
        else
        {
            petPath = AddPath + PlayerPrefs.GetString("PetDefaultSkin", string.Empty);
            if (!string.IsNullOrEmpty(petPath) && petPath.CompareTo(AddPath) != 0)
            {
                ReLoadPet(petPath);
            }
        }
    }
	public void ReLoadPet(string petPath)
    {
        // The same path again does nothing. Otherwise the new instance is placed at this object's
        // origin before the old one is destroyed.
        if (!currentPetPath.Equals(petPath))
        {
            GameObject prefab = Resources.Load(petPath) as GameObject;
            GameObject currentObject = GameObject.Instantiate(prefab, this.gameObject.transform);
            currentObject.transform.localPosition = Vector3.zero;

            if (currentPet != null)
            {
                DestroyImmediate(currentPet);
            }
            currentPet = currentObject;
            currentPetPath = petPath;
        }
    }
}
