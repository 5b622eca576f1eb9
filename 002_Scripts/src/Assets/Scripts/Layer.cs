/*
 * Moves a background layer for parallax, with layerMoveAmount setting how far the layer follows a
 * shared motion. SetDestination or SetDestinationOnDefault stores a direction and a distance.
 * Repeated MoveLayer calls then translate by fractions of that vector, so one of those two must be
 * called first.
 */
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
		myTransform = transform;
		go = gameObject;
		defaultPos = myTransform.position;
	}

	public void Reset(float offset)
	{
		// Example: layerMoveAmount 0.25 and offset 100 put the layer 75 units right of its start
		// position.
		myTransform.position = new Vector3(defaultPos.x + offset * (1f - layerMoveAmount), defaultPos.y, defaultPos.z);
	}

	public void MoveLayer(float amount)
	{
		if (!ondefault)
		{
			// Away from default, the step shrinks by (1 − layerMoveAmount). Toward default it does
			// not, so fractions adding up to 1 land exactly on defaultPos.
			myTransform.Translate(amount * direction * distance * (1f - layerMoveAmount));
			return;
		}
		myTransform.Translate(amount * direction * distance);
	}

	public void SimpleMoveX(float amount)
	{
		myTransform.Translate(amount * layerMoveAmount * Vector3.right);
	}

	public void SimpleMoveY(float amount)
	{
		// Vector3.down makes a positive amount move the layer down.
		myTransform.Translate(amount * layerMoveAmount * Vector3.down);
	}

	public void SetDestination(Vector3 dir, float distanceToTarget)
	{
		distance = distanceToTarget;
		// Vertical motion is damped to 30% of the given direction.
		direction = new Vector3(dir.x, dir.y * 0.3f, dir.z);
		ondefault = false;
	}

	public void SetDestinationOnDefault()
	{
		Vector3 toDefault = defaultPos - myTransform.position;
		direction = toDefault.normalized;
		distance = toDefault.magnitude;
		ondefault = true;
	}

	public void Disable()
	{
		go.SetActiveRecursively(false);
	}

	public void Enable()
	{
		go.SetActiveRecursively(true);
	}
}
