/*
 * Animator state behaviour that plays its clip once at the animated object's position each time
 * the state is entered.
 */
using UnityEngine;

public class audio : StateMachineBehaviour
{
    public AudioClip clip;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AudioSource.PlayClipAtPoint(clip, animator.transform.position);
    }
}
