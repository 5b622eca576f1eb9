using Assets.Scripts;
using UnityEngine;

public class Layer : MonoBehaviour
{
	public float layerMoveAmount;
	private Transform myTransform;
	private GameObject go;
	private Vector3 defaultPos;
	private Vector3 direction;
	private float distance;
	private bool ondefault;

	public Layer()
	{
	}

	private void Start()
	{
		this.myTransform = base.transform;
		this.go = base.gameObject;
		this.defaultPos = this.myTransform.position;
	}

	public void Reset(float offset)
	{
		this.myTransform.position = new Vector3(this.defaultPos.x + offset * (1f - this.layerMoveAmount), this.defaultPos.y, this.defaultPos.z);
	}

	public void MoveLayer(float amount)
	{
		if (!this.ondefault)
		{
			this.myTransform.Translate(amount * this.direction * this.distance * (1f - this.layerMoveAmount));
			return;
		}
		this.myTransform.Translate(amount * this.direction * this.distance);
	}

	public void SimpleMoveX(float amount)
	{
		this.myTransform.Translate(amount * this.layerMoveAmount * Vector3.right);
	}

	public void SimpleMoveY(float amount)
	{
		this.myTransform.Translate(amount * this.layerMoveAmount * Vector3.down);
	}

	public void SetDestination(Vector3 dir, float distanceToTarget)
	{
		this.distance = distanceToTarget;
		this.direction = new Vector3(dir.x, dir.y * 0.3f, dir.z);
		this.ondefault = false;
	}

	public void SetDestinationOnDefault()
	{
		Vector3 vector = this.defaultPos - this.myTransform.position;
		this.direction = vector.normalized;
		this.distance = vector.magnitude;
		this.ondefault = true;
	}

	public void Disable()
	{
		this.go.SetActiveRecursively(false);
	}

	public void Enable()
	{
		this.go.SetActiveRecursively(true);
	}
}
