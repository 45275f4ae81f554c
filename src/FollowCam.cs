/*
 * Drives an orthographic camera through three chained coroutines: Idle waits, Focus eases onto the
 * player, then Follow tracks it until the component is disabled. Each phase starts the next when
 * it ends, so only one runs at a time. Camera size is derived from the player's x scale, and
 * Follow's position damping grows with the player's speed.
 */
using UnityEngine;
using System.Collections;

public class FollowCam : MonoBehaviour
{
	public float idleDuration=3;
	float focusDuration=1;
	public float defaultDamping=5;
	public float sizeDamping=8;
	public float defaultSize=10;
	public float scaleMultiplier=0.8f;
	public float velocityMultiplier=0.4f;
	float currentDamping=1;
	Player player;
	
	void Awake () 
	{
		player = FindObjectOfType( typeof(Player) ) as Player;
		gameObject.AddComponent< CameraShaker >();
	}
	
	void Start () 
	{
		StartCoroutine( Idle() );
	}
	
	IEnumerator Idle()
	{
		float time=0;
		// Waits up to idleDuration seconds, ending early once the player has made its first move.
		while ( time < idleDuration && player.firstMoveDone == false) {
			yield return null;
			time += Time.deltaTime;
		}
		StartCoroutine( Focus() );
	}
	
	IEnumerator Focus()
	{
		float time=0;
		float startCamSize = camera.orthographicSize;
		
		Vector3 startPos = transform.position;
		while (time<focusDuration)
		{
			float t = time/focusDuration;
			
			Vector3 targetpos = player.transform.position;
			targetpos.z = startPos.z;
			transform.position = Util.SmoothStep(startPos, targetpos, t);
			
			// Example: defaultSize 10, scaleMultiplier 0.8 and player x scale 1 give size 8.
			float targetsize = defaultSize * scaleMultiplier * player.transform.localScale.x;
			camera.orthographicSize = Mathf.SmoothStep(startCamSize, targetsize, t);
			
			yield return null;
			time += Time.deltaTime;
		}
		StartCoroutine( Follow() );
	}
	
	public IEnumerator Follow()
	{
		while (enabled)
		{	
			Vector3 targetpos = player.transform.position;
			Vector3 currentPos = transform.position;
			
			targetpos.z = currentPos.z;
			transform.position = Vector3.Lerp(currentPos, targetpos, currentDamping*Time.deltaTime);
			
			float targetsize = defaultSize * scaleMultiplier * player.transform.localScale.x;
			camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, targetsize, sizeDamping*Time.deltaTime);
			
			// At speed 10 the squared speed 100 gives Log10 of 2, so 5 * 2 * 0.4 = 4; at rest
			// Log10(0) is negative infinity and Max clamps damping to 1.
			currentDamping = Mathf.Max(1,defaultDamping * Mathf.Log10(player.rigidbody.velocity.sqrMagnitude) * velocityMultiplier);
			
			yield return null;
		}
	}
}
