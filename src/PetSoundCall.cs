/*
 * Plays pet action sounds, and effect sounds with their particles, by array index.
 */
using UnityEngine;

public class PetSoundCall : MonoBehaviour
{
	public AudioClip[] Clips;
	public AudioClip[] EffectClips;
	public ParticleSystem[] Pars;

	public void PlayActionAudio(int index)
    {
		AudioManager.Instance.PlaySound(Clips[index],false);
    }
	public void PlayEffect(int index)
    {
		// EffectClips and Pars share the index, so the two arrays must line up.
		AudioManager.Instance.PlaySound(EffectClips[index],false);
		Pars[index].Play();
    }
}
