/*
 * Play activates this GameObject, then starts the assigned ParticleSystem.
 */
using UnityEngine;

public class ParticleEmision : MonoBehaviour
{
    public ParticleSystem particle;

    public void Play()
    {
        gameObject.SetActive(true);
        particle.Play();
    }
}
