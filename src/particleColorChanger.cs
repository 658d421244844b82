using UnityEngine;

/// <summary>
/// Gives a block's particle systems their two colours, each particle taking one at random.
/// </summary>
public class particleColorChanger : MonoBehaviour
{
    public ParticleSystem[] Particles;

    public void ChangeColor(Gradient first, Gradient second)
    {
        foreach (ParticleSystem particle in Particles)
        {
            ParticleSystem.MainModule main = particle.main;
            main.startColor = new ParticleSystem.MinMaxGradient(first, second);
        }
    }
}
