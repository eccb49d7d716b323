/*
 * Plays this object's clip each time lostHealth is raised with a value of zero or more, and
 * unregisters that same delegate when destroyed.
 */
using UnityEngine;
using UnityAtoms.BaseAtoms;

public class LoseHealthAudio : MonoBehaviour
{
    public IntEvent lostHealth;
    private System.Action<int> playLostHealth;

    // Start is called before the first frame update
    void Start()
    {
        var audioSource = GetComponent<AudioSource>();

        lostHealth.Register(playLostHealth = delegate(int newHealth)
        {
            if (newHealth >= 0)
                audioSource.PlayOneShot(audioSource.clip);
        });
    }

    void OnDestroy()
    {
        lostHealth.Unregister(playLostHealth);
    }
}
