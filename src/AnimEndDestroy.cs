/*
 * Destroys its game object once the Animator on spriteObj, or on itself when unset, reaches 99% of
 * layer 0's state.
 */
using UnityEngine;

public class AnimEndDestroy : MonoBehaviour {

	public Transform spriteObj;
	private Animator anim;
	
	void Awake ()
	{
		if(spriteObj == null){
			spriteObj = transform;
		}
		anim = spriteObj.GetComponent<Animator>();
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f)
		{
			Destroy(gameObject);
		}
	}
}
