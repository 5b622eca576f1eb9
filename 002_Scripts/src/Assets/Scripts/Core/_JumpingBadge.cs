/*
 * Bounces a target between a rest and an upper local position with cubic ease-out.
 */
using UnityEngine;

public class _JumpingBadge : MonoBehaviour {

	public Transform Target;
	public float JumpSpeed;
	public Vector3 StayPos;
	public Vector3 JumpUpperPos;


	private int dir = 1;
	private float flow;

	float getCubicEase()
	{
		// Ease-out: flow 0.5 gives 1 − 0.125 = 0.875, fast at rest, slow at top.
		return 1.0F - (1.0F-flow)*(1.0F-flow)*(1.0F-flow);
	}

	void Update(){
		flow += Time.deltaTime*JumpSpeed * dir;
		if( (flow>=1.0f && dir ==1)  || (flow <=0.0f && dir == -1)){
				dir*=-1 ;
				flow = Mathf.Clamp(flow,0.0f, 1.0f);
		}

		Target.localPosition = StayPos + getCubicEase()*(JumpUpperPos - StayPos);
	}

	void OnEnable()
	{
		flow = 0.0f;
		dir=1;
	}
}
