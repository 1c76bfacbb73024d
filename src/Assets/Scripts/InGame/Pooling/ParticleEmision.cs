using UnityEngine;

public class ParticleEmision : MonoBehaviour
{
    public void Play()
    {
    }
}
