/*
 * Pool of particle effects, loaded from Resources/Prefabs/Particles by name. Spawn hands out an
 * inactive copy parked under the pool (callers place and enable it); Despawn takes it back after a
 * delay, so one copy serves many effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSpawner : MonoBehaviour
{
    static ParticleSpawner particlePool;

    public static ParticleSpawner ParticlePool
    {
        get
        {
            // Created on first access as a new GameObject named "ParticlePool", which also becomes
            // the parent of every pooled copy.
            if (particlePool == null)
            {
                particlePool = new GameObject("ParticlePool").AddComponent<ParticleSpawner>();
            }
            return particlePool;
        }
    }

    public static Transform PartiplePoolRoot
    {
        get { return ParticlePool.transform; }
    }

    /// <summary>
    /// Keyed by prefab name. Despawn finds a copy's list through its GameObject name, so a copy
    /// renamed after Spawn can no longer be returned.
    /// </summary>
    Dictionary<string, List<Transform>> dictPooledParticles = new Dictionary<string, List<Transform>>();

    public Transform Spawn(string particleName)
    {
        if (!dictPooledParticles.ContainsKey(particleName))
        {
            dictPooledParticles.Add(particleName, new List<Transform>());
        }
        List<Transform> pooled = dictPooledParticles[particleName];
        // Copies destroyed elsewhere are dropped before a copy is handed out.
        pooled.RemoveAll(particle => particle == null);
        Transform spawned;
        if (pooled.Count > 0)
        {
            spawned = pooled[0];
            pooled.RemoveAt(0);
        }
        else
        {
            // A name with no prefab under Prefabs/Particles makes Load return null, and
            // Instantiate then throws.
            GameObject particle = Instantiate(Resources.Load<GameObject>("Prefabs/Particles/" + particleName), transform);
            // Naming the copy after its key is what lets DespawnAfterDelay find its list.
            particle.name = particleName;
            particle.SetActive(false);
            spawned = particle.transform;
        }
        return spawned;
    }

    public void Despawn(Transform particle, float delay)
    {
        StartCoroutine(DespawnAfterDelay(particle, delay));
    }

    IEnumerator DespawnAfterDelay(Transform particle, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The Contains check keeps a double Despawn from pooling the same copy twice. A copy
        // destroyed during the delay is skipped.
        if (particle != null && !dictPooledParticles[particle.name].Contains(particle))
        {
            particle.gameObject.SetActive(false);
            particle.SetParent(transform);
            dictPooledParticles[particle.name].Add(particle);
        }
    }
}
