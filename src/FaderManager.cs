/*
 * Plays the "Fader" or "Unfader" state on the assigned Animator to fade in or out.
 */
using UnityEngine;

public class FaderManager : MonoBehaviour {

    public Animator myAnimator;

    public void FadeIn() {
        myAnimator.Play("Fader");
    }

    public void FadeOut()
    {
        myAnimator.Play("Unfader");
    }
}
