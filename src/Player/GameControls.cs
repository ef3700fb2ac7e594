/*
 * Reads the local player's input each frame and passes it to the Movement and Shooting components.
 * It also switches the player between an active state and a hidden, frozen one. Every instance
 * starts hidden through Start, and play begins after BeginPlaying registers the player with the
 * GameManager. Enable and Disable, or their ClientRpc forms sent from the server, toggle
 * visibility, gravity and the camera. Reset calls Reset on each sibling component.
 */
using UnityEngine;

using UnityEngine.Networking;
using UnityEngine.UI;

namespace Player
{
	public class GameControls : NetworkBehaviour 
	{

		[SerializeField] private Movement movement;

		[SerializeField] private Shooting shooting;

		[SerializeField] private Animations animations;

		[SerializeField] private Selection selection;

		[SerializeField] private Attributes attributes;

		private bool disabled;
		private bool shutup;

		void Start() 
		{
			// A scale of zero with gravity off keeps the player invisible and still until Enable
			// runs.
			Disable ();
		}

		public void BeginPlaying() 
		{
			Cursor.lockState = CursorLockMode.Locked;
	
			FindObjectOfType<GameManager> ().AddClientReference (this.gameObject);

			// Only the server asks the GameManager to place the player, so this happens once
			// rather than on every client.
			if (isServer) 
			{
				FindObjectOfType<GameManager> ().NoDeathRespawn (this.gameObject);
			}
		}

		[ClientRpc] private void Rpc_AssignName(string x) 
		{
			this.gameObject.name = x;
		}

		void Update() 
		{
			// Remote copies of the player read no input here; their state arrives over the
			// network.
			if (!isLocalPlayer)
				return;

			// This check comes before the disabled check, so the scoreboard can be toggled while
			// the player is hidden.
			if (Input.GetButtonDown ("Backtab")) {
				Cmd_Scoreboard (netId);
			}

			if (disabled)
				return;
					
			Vector2 move = new Vector2 (Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical"));
			Vector2 rotate = new Vector2 (Input.GetAxis ("Rotate X"), Input.GetAxis ("Rotate Y"));

			bool jump = Input.GetButtonDown ("Jump");

			bool trigger = Input.GetButton ("Fire");
			bool triggerDown = Input.GetButtonDown ("Fire");
			bool triggerUp = Input.GetButtonUp ("Fire");
			bool reload = Input.GetButtonDown ("Reload");
			bool pickup = Input.GetButtonDown ("Interact");
			bool drop = Input.GetButtonDown ("Drop");

			Inputs (move, rotate, jump, trigger, triggerDown, triggerUp, reload, pickup, drop);
		}

		void Inputs(Vector2 move, Vector2 rotate, bool jump, bool trigger, bool triggerdown, bool triggerup, bool reload, bool pickup, bool drop) 
		{
			movement.Move (move);
			movement.Rotate (rotate);

			if (jump)
				movement.Jump ();

			// PullTrigger runs only on frames where Fire is held, so the held flag it receives is
			// always true.
			if (trigger)
				shooting.PullTrigger (trigger, triggerdown, triggerup);

			if (reload)
				shooting.Reload ();

			if (pickup)
				shooting.Pickup ();

			if (drop)
				shooting.Drop ();
		}

		[Command] private void Cmd_Scoreboard(NetworkInstanceId id) 
		{
			FindObjectOfType<Scoreboard> ().Toggle (id);
		}

		public void Disable() 
		{
			GetComponent<Rigidbody> ().velocity = Vector3.zero;
			GetComponent<Rigidbody> ().useGravity = false;         
			transform.localScale = Vector3.zero;
			disabled = true;
			GetComponentInChildren<Camera> ().enabled = false;
		}

		[ClientRpc] public void Rpc_Disable() 
		{
			Disable ();
		}

		public void Enable() 
		{
			GetComponent<Rigidbody> ().useGravity = true;         
			transform.localScale = new Vector3 (1f, 1f, 1f);
			disabled = false;
			// Only the local player's camera is turned on, so each client renders from its own
			// player and not from the others.
			if (isLocalPlayer) {
				GetComponentInChildren<Camera> ().enabled = true;
			}
		}

		[ClientRpc] public void Rpc_Enable() 
		{
			Enable ();
		}

		public void Reset() 
		{
			animations.Reset ();
			shooting.Reset ();
			selection.Reset ();
			movement.Reset ();
			attributes.Reset ();
			shutup = false;
		}
		
	}
}
