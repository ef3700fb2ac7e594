/*
 * Turns per-frame move and look input into physics motion. Move sets a wanted horizontal velocity
 * through Move_Ground or Move_Air, and FixedUpdate eases the Rigidbody toward it while keeping its
 * vertical speed. Gravity and jumps are therefore left to the physics engine. Ground checks use a
 * short downward raycast from groundDetection.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Player
{
	public class Movement : MonoBehaviour 
	{
		[SerializeField] Animations animations;

		// Ground detection.
		[SerializeField] private Transform groundDetection;
		[SerializeField] private float groundDetectionLength;

		// Movement control.
		[SerializeField] private Rigidbody rB;
		[SerializeField] private float groundSpeed;
		[SerializeField] private float airSpeedInfluence;
		[SerializeField] private float jumpForce;
		[SerializeField] private float rotationXSpeed;
		[SerializeField] private float rotationYSpeed;
		[SerializeField] private float dampRate;

		// Wanted horizontal velocity, and the state that SmoothDamp carries between frames.
		private Vector3 velocity;
		private Vector3 damp;

		void FixedUpdate() 
		{
			// Damp velocity smoothly.
			Vector3 temp = Vector3.Scale(Vector3.up, rB.velocity) + velocity;
			// Scaling by Vector3.up keeps only the vertical part of the current velocity. For
			// example, a body moving at (3, -2, 0) with a wanted velocity of (0, 0, 5) is eased
			// toward (0, -2, 5), with dampRate as the smoothing time.
			rB.velocity = Vector3.SmoothDamp(rB.velocity, temp, ref damp, dampRate);
		}

		public void Move(Vector2 input) 
		{
			// Stick input below 0.1 counts as none and clears the wanted velocity, so the body
			// damps to a stop.
			if (input.magnitude < 0.1f) 
			{
				Friction ();
			} 
			else if (OnTheGround ()) 
			{
				Move_Ground (input);
			} 
			else 
			{
				Move_Air (input);
			}

			animations.SetMovement(input.x,input.y);
		}

		void Move_Ground(Vector2 input) 
		{
			velocity = Vector3.zero;
			velocity += transform.right * input.x;
			velocity += transform.forward * input.y;
			// Normalizing makes speed independent of stick deflection, so inputs of (1, 1) and (1,
			// 0) both give exactly groundSpeed.
			velocity = velocity.normalized * groundSpeed;

		}

		void Move_Air(Vector2 input) 
		{
			// Calculate temporary movement variable.
			Vector3 temp = Vector3.zero;
			temp += transform.right * input.x;
			temp += transform.forward * input.y;
			temp = temp.normalized * airSpeedInfluence;

			// Update current velocity by temporary, cap it's magnitude to max speed.
			velocity += temp;

			// Each airborne call adds airSpeedInfluence in the input direction. With 0.5 and a
			// groundSpeed of 5, ten calls from rest reach the cap. Steering against the current
			// velocity reduces it instead of adding to it.
			if (velocity.magnitude > groundSpeed) 
			{
				velocity = velocity.normalized * groundSpeed;
			}
		}

		public void Rotate(Vector2 input) 
		{
			// Rotate on the X axis.
			float amountX = input.x * rotationXSpeed * Time.deltaTime;

			// Only horizontal look turns the body; vertical look is passed on to the animations.
			transform.Rotate(transform.up, amountX);

			// Rotate on the Y axis.

			float amountY = input.y * rotationYSpeed * Time.deltaTime;
			animations.UpdateRotation (amountY);
		}

		public void Jump() 
		{
			if (OnTheGround ()) {
				// VelocityChange adds jumpForce straight to the speed, regardless of the body's
				// mass.
				rB.AddForce (transform.up * jumpForce, ForceMode.VelocityChange);
			}
		}

		public void Friction() 
		{
			velocity = Vector3.zero;
		}

		public bool OnTheGround() 
		{
			Ray ray = new Ray (groundDetection.position, -groundDetection.up);
			Debug.DrawRay (groundDetection.position, -groundDetection.up * groundDetectionLength, Color.green);

			RaycastHit hit;

			if (Physics.Raycast (ray, out hit, groundDetectionLength)) 
			{
				return true;
			}

			return false;
		}

		public void Reset() 
		{
			rB.velocity = Vector3.zero;
			transform.rotation = Quaternion.identity;
		}

	}
}
