/*
 * Plays the scene's particle effects on request. The background and new-record systems start or
 * stop, the plus-one system emits a given count at once, and the block-change system moves to a
 * point and takes a colour.
 */
using UnityEngine;

public class ParticleManager : Singleton<ParticleManager>
{
    [SerializeField] private ParticleSystem backgroundParticle;
    [SerializeField] private ParticleSystem newRecordParticle;
    [SerializeField] private ParticleSystem plus1Particle;
    [SerializeField] private ParticleSystem blockChangeParticle;

    protected ParticleManager()
    {
    }

    public void playBackgroundParticle()
    {
        backgroundParticle.Play();
    }

    public void stopBackgroundParticle()
    {
        backgroundParticle.Stop();
    }

    public void playNewRecordParticle()
    {
        newRecordParticle.Play(true);
    }

    public void playPlus1Particle(int particleCount)
    {
        plus1Particle.Emit(particleCount);
    }

    public void playBlockChangeParticle(Vector3 position, Color color)
    {
        blockChangeParticle.transform.position = position;

        Color particleColor = color;
        // Keeps the alpha set on the system and takes only the red, green and blue from the
        // caller's colour.
        particleColor.a = blockChangeParticle.startColor.a;
        blockChangeParticle.startColor = particleColor;

        blockChangeParticle.Play();
    }
}
