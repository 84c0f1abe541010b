/*
 * Builds a pool of projectile particles and one summoning particle in Start. Play assigns each
 * registered point to a pooled ObjectMover that travels from that point toward the summoning
 * particle, and plays the summoning particle after explosionDelay seconds. SetDestination moves
 * the particle created in Start, so it can only be called after Start.
 */
using System.Collections.Generic;
using UnityEngine;


public class SummoningEffect : MonoBehaviour
{
    public GameObject projectilePrefab;

    public GameObject summoningParticlePrefab;

    ParticleSystem summoningParticle;

    public int ProjectileCreatCount = 5;

    public float explosionDelay = 1f;

    List<ParticleSystem> projectileParticleList = new List<ParticleSystem>();
    List<Transform> points = new List<Transform>();


    public void Start()
    {
        for (int i = 0; i < ProjectileCreatCount; i++)
        {
            ParticleSystem ps = Instantiate(projectilePrefab).GetComponent<ParticleSystem>();
            ps.gameObject.SetActive(false);
            projectileParticleList.Add(ps);
        }

        summoningParticle = Instantiate(summoningParticlePrefab).GetComponent<ParticleSystem>();
    }

    

    public void AddPoint(Transform point)
    {
        points.Add(point);
    }

    public void SetDestination(Transform destination)
    {
        summoningParticle.transform.position = destination.position;
    }

    public void Play()
    {
        for (int i = 0; i < points.Count; i++)
        {
            // Each registered point takes one pooled particle, up to ProjectileCreatCount.
            ObjectMover mover = GetMover();
            mover.DestinationPosition = summoningParticle.transform;
            mover.BeginPosition = points[i];
        }

        // Invoked by method name, with the delay counted from this call.
        Invoke("Explosion", explosionDelay);
    }

    void Explosion()
    {
        summoningParticle.Play();
    }

    ObjectMover GetMover()
    {
        for (int i = 0; i < projectileParticleList.Count; i++)
        {
            if (!projectileParticleList[i].gameObject.activeSelf)
            {
                // Activating an entry marks it as taken. No method in this class deactivates an
                // entry.
                projectileParticleList[i].gameObject.SetActive(true);
                return projectileParticleList[i].GetComponent<ObjectMover>();
            }
        }

        return null;
    }

    public void OnComplete()
    {
        

    }
}
