using UnityEngine;
using UnityAtoms.BaseAtoms;

/// <summary>
/// One-shot plays let hits close together overlap instead of cutting each other off.
/// </summary>
public class BeeStingAudioPlayer : MonoBehaviour
{
    public VoidEvent onSting;
    private System.Action playSting;

    void Start()
    {
        var audioSource = GetComponent<AudioSource>();

        onSting.Register(playSting = delegate
        {
            // Any enemy's onSting event triggers it, so every hit plays one sound.
            Debug.Log("stung");
            audioSource.PlayOneShot(audioSource.clip);
        });
    }

    void OnDestroy()
    {
        // The event asset outlives the scene, so the destroyed source must stop hearing it.
        onSting.Unregister(playSting);
    }
}
