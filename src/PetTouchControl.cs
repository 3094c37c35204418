using UnityEngine;

public class PetTouchControl : MonoBehaviour {

    public static PetTouchControl instance;
    public bool is_animation = true;
    Animator PetAnimator;

    void Awake()
    {
        instance = this;
        PetAnimator = GetComponent<Animator>();
    }

    // Pauses the pet's animation when it runs, and lets it run again when paused.
    public void PauseAnimation()
    {
        is_animation = !is_animation;
        PetAnimator.speed = is_animation ? 1 : 0;
    }
}
