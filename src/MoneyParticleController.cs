/*
 * Emits money particles, pulls them toward a target each frame, and adds one unit to MoneyManager
 * for each particle that disappears.
 */
using Pelnelin;
using UnityEngine;

public class MoneyParticleController : MonoBehaviour
{
    public Transform target;

    ParticleSystem parSystem;
    ParticleSystem.Particle[] particles;

    int nParticlesOld;

    void Awake()
    {
        parSystem = GetComponent<ParticleSystem>();
        particles = new ParticleSystem.Particle[parSystem.main.maxParticles];
    }

    public void Emit(Vector2 pos, int amount) {
        transform.position = pos;
        parSystem.Emit(amount);
        nParticlesOld += amount;
    }

    void LateUpdate() {
        var nParticles = parSystem.GetParticles(particles);
        var target = (Vector2)Camera.main.ScreenToWorldPoint(this.target.position);

        for (int i = 0; i < nParticles; i++) {
            // t is the particle's age fraction; lerping from the current position every frame
            // makes the pull tighten as the particle ages.
            var t = 1.0f - particles[i].remainingLifetime / particles[i].startLifetime;
            t = DalEasing.SmoothStart6(t);
            particles[i].position = Vector3.Lerp(particles[i].position, target, t);
        }

        if(nParticlesOld > nParticles) {
            // Emit 10 with 7 alive next frame: 3 money is added and the tracked count drops to 7.
            MoneyManager.Money += nParticlesOld - nParticles;
            nParticlesOld = nParticles;
        }

        parSystem.SetParticles(particles, nParticles);
    }
}
