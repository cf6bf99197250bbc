/*
 * Plays a hit effect: each time the object is enabled its Animator gets the Hit trigger, and
 * DisableMe turns the object off again.
 */
using UnityEngine;

public class AttackHitEffectController : MonoBehaviour
{
    private Animator anim;

	public AttackHitEffectController()
	{

	}
    
    // Use this for initialization
	private void Awake ()
	{
        anim = GetComponent<Animator>();
	}

    private void OnEnable()
    {
        anim.SetTrigger("Hit");
    }

    public void DisableMe()
    {
        gameObject.SetActive(false);
    }
}
