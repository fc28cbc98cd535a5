/*
 * Runs a pooled coin's flight. Init turns on the collider and 2D physics. After a random delay of
 * 2 to 4 seconds, PlayStart turns physics off and tweens the coin toward the target. When the
 * tween finishes, it calls MoveEnd, which returns the coin to the object pool.
 */
using UnityEngine;
using ClientEnum;

public class CoinUI : MonoBehaviour {
    public BoxCollider2D boxCollider;
    public Rigidbody2D rig;
    public TweenTransform tween;

    public void Init(Transform _target)
    {
	float delayTime = Random.Range(2.0f, 4.0f);
	
	boxCollider.enabled = true;
	rig.simulated = true;
	tween.to = _target;
	tween.eventReceiver = gameObject;
	// The tween calls this method by name on this GameObject, so MoveEnd must keep its name.
	tween.callWhenFinished = "MoveEnd";
	// Invoke also calls the method by name, so the same holds for PlayStart.
	Invoke("PlayStart", delayTime);
    }

    public void PlayStart()
    {
	boxCollider.enabled = false;
	rig.simulated = false;
	tween.enabled = true;
	// Resetting first makes a reused pooled coin replay from the start.
	tween.ResetToBeginning();
	tween.PlayForward();
    }

    public void MoveEnd()
    {
	SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.Coin, gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {

    }

    void OnCollisionEnter2D(Collision2D collision)
    {
    }

    void OnCollisionStay2D(Collision2D collision)
    {
    }
}
