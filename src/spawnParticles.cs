/*
 * Instantiates the particle prefab at this object's current position every spawnInterval seconds,
 * 20 per second at 0.05, until StopSpawning clears the flag and stops the loop. A missing prefab
 * skips the spawn but keeps the loop running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spawnParticles : MonoBehaviour
{
    [Header("Particle Settings")]
    public ParticleSystem particlePrefab;  // Assign in Inspector
    public float spawnInterval = 0.05f;    // Time between spawns

    private bool spawning = true;
    void Start()
    {
        StartCoroutine(SpawnLoop());
    }

    IEnumerator SpawnLoop()
    {
        while (spawning)
        {
            if (particlePrefab != null)
            {
                Instantiate(particlePrefab, transform.position, Quaternion.identity);
            }
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    // Optional method to stop spawning if needed
    public void StopSpawning()
    {
        spawning = false;
        StopAllCoroutines();
    }
}
