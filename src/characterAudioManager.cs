/*
 * Plays a random footstep clip through the required AudioSource when an animation event calls
 * playFootStep.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class characterAudioManager : MonoBehaviour
{
    [SerializeField] public AudioClip[] footSteps;

    public void playFootStep(AnimationEvent e)
    {
        GetComponent<AudioSource>().PlayOneShot(footSteps[Random.Range(0, footSteps.Length)]);
    }
}
