/*
 * Swaps the food model for a destruction particle once, then removes the object after five
 * seconds.
 */
using UnityEngine;

public class DestoryFood : MonoBehaviour
{
    public GameObject FoodObj;
    public GameObject DestoryParticle;
    bool isDestroy = false;

    public void ShowDestoryParticle()
    {
        // The flag makes repeated calls during the five-second wait do nothing.
        if (!isDestroy)
        {
            isDestroy = true;
            FoodObj.SetActive(false);
            DestoryParticle.SetActive(true);
            Invoke("DestroyFood", 5);
        }
        
    }

    private void DestroyFood()
    {
        DestroyImmediate(gameObject);
    }
}
