using UnityEngine;

/// <summary>
/// Hides itself once the child Animator on layer 0 is no longer in the "Rain" state.
/// </summary>
public class RainFire : MonoBehaviour
{
    private Animator animator;
    // Use this for initialization
    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Rain"))
        {
            gameObject.SetActive(false);
        }
    }
}
