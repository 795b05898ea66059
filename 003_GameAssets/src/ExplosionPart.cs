using UnityEngine;

/// <summary>
/// One piece of debris of a grenade explosion. GrenadeFx tilts each piece 30 to 60 degrees and
/// turns the pieces about 72 degrees apart; the piece flies out along its own up axis, falls back
/// under gravity and goes with the explosion object it hangs under.
/// </summary>
public class ExplosionPart : MonoBehaviour
{
	private const float Speed = 6f;

	private const float Gravity = 9.81f;

	private Vector3 velocity;

	protected void Start()
	{
		this.velocity = base.transform.up * Speed;
	}

	protected void Update()
	{
		this.velocity += Vector3.down * Gravity * Time.deltaTime;
		base.transform.position += this.velocity * Time.deltaTime;
	}
}
