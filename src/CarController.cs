using UnityEngine;

/// <summary>
/// Sits on a tadpole's root beside its Rigidbody2D. While movement is enabled, each physics step
/// pushes the body forward along its up axis with MaximumEngineForce and turns it with
/// MaximumSteeringTorque times the steering handed in (positive steers right).
/// </summary>
public class CarController : MonoBehaviour {

	public float MaximumEngineForce = 150;
	public float MaximumSteeringTorque = 2;
	public float Steering;
	protected bool isMovementEnabled = true;

	void FixedUpdate () {
		if(isMovementEnabled)
		{
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			body.AddForce(transform.up * MaximumEngineForce);
			body.AddTorque(-Steering * MaximumSteeringTorque);
		}
	}

	public void EnableMovement()
	{
		isMovementEnabled = true;
	}

	/// <summary>
	/// Stops the body where it is until EnableMovement.
	/// </summary>
	public void DisableMovement()
	{
		isMovementEnabled = false;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Rigidbody2D>().angularVelocity = 0;
	}
}
