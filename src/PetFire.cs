using UnityEngine;

/// <summary>
/// The pet's shot in the fly training: the effect goes to the tapped point at the target's
/// distance, and a target hit there is destroyed and counted.
/// </summary>
public class PetFire : MonoBehaviour
{
    public ParticleSystem FireEffect;

    public void Fire(Vector3 screenPosition, float distance)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        FireEffect.transform.position = ray.GetPoint(distance);
        FireEffect.Play();

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 800, ~0) && hit.collider.transform.IsChildOf(UITrain.Instace.TargetParent))
        {
            Destroy(hit.collider.gameObject);
            UITrain.Instace.DestroyTarget();
        }
    }
}
