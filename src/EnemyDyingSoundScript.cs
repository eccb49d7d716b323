/*
 * Plays this object's AudioSource clip each time enemyKilled is raised while player health is
 * above zero; OnDestroy unregisters the stored delegate.
 */
using UnityAtoms.BaseAtoms;
using UnityEngine;

public class EnemyDyingSoundScript : MonoBehaviour
{
    public VoidEvent enemyKilled;
    public IntVariable playerHealth;
    private System.Action playDying;

    void Start()
    {
        var audioSource = GetComponent<AudioSource>();

        enemyKilled.Register(playDying = delegate
        {
            if (playerHealth.Value > 0)
                audioSource.PlayOneShot(audioSource.clip);
        });
    }

    void OnDestroy()
    {
        enemyKilled.Unregister(playDying);
    }
}
