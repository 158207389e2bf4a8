/*
 * Pulls tagged rigidbodies, listed cloths and legacy particle emitters toward this object's
 * position, but only those whose distance is at most ForceRange. The same distance test and pull
 * run from four entry points. Every frame while Active is set. Every frame with the right mouse
 * button held when OnMouseEvent is set and Active is not. When a collision contact begins, if
 * OnCollision is set. During trigger overlap, if OnTrigger is set. Cloth accelerations and emitter
 * velocities persist once written, so the matching exit handlers and the mouse release path zero
 * them, while rigidbody forces need no reset.
 */
using System;
using System.Linq;

[Serializable]
[UnityEngine.AddComponentMenu("Forces/Global/Spherical Force")]
public class SphericalForce : UnityEngine.MonoBehaviour
{
	public bool Active;
	public bool OnMouseEvent;
	/// <summary>
	/// Enables the collision handlers: the pull is applied when contact begins, and cloth and
	/// emitter values are cleared when it ends.
	/// </summary>
	public bool OnCollision;
	/// <summary>
	/// Enables the trigger handlers, which pull on each physics step while a collider overlaps this
	/// object's trigger and clear cloth and emitter values when one leaves.
	/// </summary>
	public bool OnTrigger;
	public string ObjectsTagName;
	public UnityEngine.Cloth[] Cloths;
	public UnityEngine.ParticleEmitter[] ParticleSystems;
	/// <summary>
	/// Radius of the pull in world units, compared against the distance between transform
	/// positions; a target exactly at this distance still counts as in range.
	/// </summary>
	public float ForceRange;
	public float ForceSpeed;

	public SphericalForce()
	{
		// Active starts on, so a newly added component pulls every frame and the mouse path is
		// skipped until Active is cleared.
		Active = true;
		ForceRange = 1;
		ForceSpeed = 1;
	}

	public virtual void Update()
	{
		// Active takes precedence: FunctionOnMouse runs only on frames when Active is false.
		if (Active)
			ActiveForce();
		else if (OnMouseEvent)
			FunctionOnMouse();
	}

	public virtual void ActiveForce()
	{
		UnityEngine.Transform[] targets =
			UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName)
				.Select(go => go.transform)
				.ToArray();
		for (int i = 0; i < targets.Length; i++) {
			UnityEngine.Transform target = targets[i];
			float distance = UnityEngine.Vector3.Distance(target.position, gameObject.transform.position);
			if (distance <= ForceRange) {
				// The offset points from the target to this object, so the force attracts. With
				// this object at the origin, a target at (3,4,0) is 5 away; with ForceRange 6 it
				// is in range and gets direction (-0.6,-0.8,0) times ForceSpeed.
				UnityEngine.Vector3 offset = gameObject.transform.position - target.position;
				// A target at exactly this object's position has a zero offset, and normalized
				// then yields a zero vector, so it receives no force.
				UnityEngine.Vector3 direction = offset.normalized;
				UnityEngine.Rigidbody body = target.GetComponent<UnityEngine.Rigidbody>();
				body.AddForce(direction*ForceSpeed);
			}
		}
		if (Cloths != null) {
			for (int i = 0; i < Cloths.Length; i++) {
				UnityEngine.Cloth cloth = Cloths[i];
				float distance = UnityEngine.Vector3.Distance(cloth.gameObject.transform.position, gameObject.transform.position);
				if (distance <= ForceRange) {
					UnityEngine.Vector3 offset = gameObject.transform.position - cloth.gameObject.transform.position;
					UnityEngine.Vector3 direction = offset.normalized;
					// A tenth of gravity is subtracted, so with gravity (0,-9.81,0) the cloth also
					// gets +0.981 upward on top of the pull.
					cloth.externalAcceleration = direction*ForceSpeed- 
						UnityEngine.Physics.gravity/10f;
				}
				else {
					// Cloths outside the range are zeroed every frame, so a cloth that moves out
					// of range stops being pulled.
					cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
				}
			}
		}
		if (ParticleSystems != null) {
			for (int i = 0; i < ParticleSystems.Length; i++) {
				float distance = UnityEngine.Vector3.Distance(ParticleSystems[i].transform.position, gameObject.transform.position);
				if (distance <= ForceRange) {
					UnityEngine.Vector3 offset = gameObject.transform.position - ParticleSystems[i].transform.position;
					UnityEngine.Vector3 direction = offset.normalized;
					// localVelocity is in the emitter's own space, so the world direction is
					// converted with InverseTransformDirection first; a rotated emitter still
					// sends particles toward this object.
					ParticleSystems[i].localVelocity = ParticleSystems[i].transform.InverseTransformDirection(direction)*ForceSpeed;
				}
				else if (distance > ForceRange) {
					ParticleSystems[i].localVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
				}
			}
		}
	}

	public virtual void FunctionOnMouse()
	{
		UnityEngine.Transform[] targets;
		int i;
		float distance;
		// While the button is held, each frame repeats the same rigidbody pull as ActiveForce.
		if (UnityEngine.Input.GetMouseButton(1)) {
			targets =
				UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName)
					.Select(go => go.transform)
					.ToArray();
			for (i = 0; i < targets.Length; i++) {
				UnityEngine.Transform target = targets[i];

				distance = UnityEngine.Vector3.Distance(target.position, gameObject.transform.position);
				if (distance <= ForceRange) {
					UnityEngine.Vector3 offset = gameObject.transform.position - target.position;
					UnityEngine.Vector3 direction = offset.normalized;
					UnityEngine.Rigidbody body = target.GetComponent<UnityEngine.Rigidbody>();
					body.AddForce(direction*ForceSpeed);
				}
			}
		}
		if (UnityEngine.Input.GetMouseButton(1)) {
			if (Cloths != null) {
				for (i = 0; i < Cloths.Length; i++) {
					UnityEngine.Cloth cloth = Cloths[i];
					distance = UnityEngine.Vector3.Distance(cloth.gameObject.transform.position, gameObject.transform.position);
					// With the button held, out-of-range cloths keep whatever acceleration they
					// last had, unlike in ActiveForce; only release zeroes them.
					if (distance <= ForceRange) {
						UnityEngine.Vector3 offset = gameObject.transform.position - cloth.gameObject.transform.position;
						UnityEngine.Vector3 direction = offset.normalized;
						cloth.externalAcceleration = direction*ForceSpeed- 
							UnityEngine.Physics.gravity/10f;
					}
				}
			}
		}
		else {
			// On release every listed cloth is zeroed, whatever its distance.
			for (i = 0; i < Cloths.Length; i++) {
				UnityEngine.Cloth cloth = Cloths[i];
				cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
			}
		}
		// Here the button is tested inside the null check. With the button held, out-of-range
		// emitters are zeroed as in ActiveForce; on release all of them are.
		if (ParticleSystems != null) {
			if (UnityEngine.Input.GetMouseButton(1)) {
				for (i = 0; i < ParticleSystems.Length; i++) {
					distance = UnityEngine.Vector3.Distance(ParticleSystems[i].transform.position, gameObject.transform.position);
					if (distance <= ForceRange) {
						UnityEngine.Vector3 offset = gameObject.transform.position - ParticleSystems[i].transform.position;
						UnityEngine.Vector3 direction = offset.normalized;
						ParticleSystems[i].localVelocity = ParticleSystems[i].transform.InverseTransformDirection(direction)*ForceSpeed;
					}
					else if (distance > ForceRange) {
						ParticleSystems[i].localVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
					}
				}
			}
			else {
				for (i = 0; i < ParticleSystems.Length; i++) {
					ParticleSystems[i].localVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
				}
			}
		}
	}

	/// <summary>
	/// This fires once when contact begins, so rigidbodies get a distance step's force while cloth
	/// and emitter values persist until OnCollisionExit. The collision argument is not read, so
	/// everything tagged within range is pulled, not only the object that struck.
	/// </summary>
	public virtual void OnCollisionEnter(UnityEngine.Collision collision)
	{
		if (OnCollision) {
			UnityEngine.Transform[] targets =
				UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName)
					.Select(go => go.transform)
					.ToArray();
			for (int i = 0; i < targets.Length; i++) {
				UnityEngine.Transform target = targets[i];
				float distance = UnityEngine.Vector3.Distance(target.position, gameObject.transform.position);
				if (distance <= ForceRange) {
					UnityEngine.Vector3 offset = gameObject.transform.position - target.position;
					UnityEngine.Vector3 direction = offset.normalized;
					UnityEngine.Rigidbody body = target.GetComponent<UnityEngine.Rigidbody>();
					body.AddForce(direction*ForceSpeed);
				}
			}
			if (Cloths != null) {
				for (int i = 0; i < Cloths.Length; i++) {
					UnityEngine.Cloth cloth = Cloths[i];
					float distance = UnityEngine.Vector3.Distance(cloth.gameObject.transform.position, gameObject.transform.position);
					if (distance <= ForceRange) {
						UnityEngine.Vector3 offset = gameObject.transform.position - cloth.gameObject.transform.position;
						UnityEngine.Vector3 direction = offset.normalized;
						cloth.externalAcceleration = direction*ForceSpeed-
							UnityEngine.Physics.gravity/10f;
					}
					else if (distance > ForceRange) {
						// Out-of-range cloths are zeroed here, so a new contact clears any value
						// left over from earlier.
						cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
					}
				}
			}
			if (ParticleSystems != null) {
				for (int i = 0; i < ParticleSystems.Length; i++) {
					float distance = UnityEngine.Vector3.Distance(ParticleSystems[i].transform.position, gameObject.transform.position);
					if (distance <= ForceRange) {
						UnityEngine.Vector3 offset = gameObject.transform.position - ParticleSystems[i].transform.position;
						UnityEngine.Vector3 direction = offset.normalized;
						ParticleSystems[i].localVelocity = ParticleSystems[i].transform.InverseTransformDirection(direction)*ForceSpeed;
					}
					else if (distance > ForceRange) {
						ParticleSystems[i].localVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
					}
				}
			}
		}
	}

	public virtual void OnCollisionExit(UnityEngine.Collision collision)
	{
		// Clears every listed emitter and cloth when any contact ends, even if other contacts
		// continue; the collision argument is not read.
		if (OnCollision) {
			for (int i = 0; i < ParticleSystems.Length; i++) {
				ParticleSystems[i].localVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
			}
			for (int i = 0; i < Cloths.Length; i++) {
				UnityEngine.Cloth cloth = Cloths[i];
				cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
			}
		}
	}

	/// <summary>
	/// Unity calls this on each physics step for each collider staying inside this object's
	/// trigger. With several overlapping colliders, the rigidbody pull is applied once per collider
	/// per step; other is not read.
	/// </summary>
	public virtual void OnTriggerStay(UnityEngine.Collider other)
	{
		if (OnTrigger) {
			UnityEngine.Transform[] targets =
				UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName)
					.Select(go => go.transform)
					.ToArray();
			for (int i = 0; i < targets.Length; i++) {
				UnityEngine.Transform target = targets[i];
				float
					distance = UnityEngine.Vector3.Distance(target.position, gameObject.transform.position);
				if (distance <= ForceRange) {
					UnityEngine.Vector3 offset = gameObject.transform.position - target.position;
					UnityEngine.Vector3 direction = offset.normalized;
					UnityEngine.Rigidbody body = target.GetComponent<UnityEngine.Rigidbody>();
					body.AddForce(direction*ForceSpeed);
				}
			}
			if (Cloths != null) {
				for (int i = 0; i < Cloths.Length; i++) {
					UnityEngine.Cloth cloth = Cloths[i];
					float distance = UnityEngine.Vector3.Distance(cloth.gameObject.transform.position, gameObject.transform.position);
					if (distance <= ForceRange) {
						UnityEngine.Vector3 offset = gameObject.transform.position - cloth.gameObject.transform.position;
						UnityEngine.Vector3 direction = offset.normalized;
						cloth.externalAcceleration = direction*ForceSpeed-
							UnityEngine.Physics.gravity/10f;
					}
					else {
						cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
					}
				}
			}
			if (ParticleSystems != null) {
				for (int i = 0; i < ParticleSystems.Length; i++) {
					float distance = UnityEngine.Vector3.Distance(ParticleSystems[i].transform.position, gameObject.transform.position);
					if (distance <= ForceRange) {
						UnityEngine.Vector3 offset = gameObject.transform.position - ParticleSystems[i].transform.position;
						UnityEngine.Vector3 direction = offset.normalized;
						ParticleSystems[i].localVelocity = ParticleSystems[i].transform.InverseTransformDirection(direction)*ForceSpeed;
					}
					else if (distance > ForceRange) {
						ParticleSystems[i].localVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Zeroes all listed emitters and cloths as soon as any collider leaves the trigger, even if
	/// others remain inside; the next OnTriggerStay call writes them again.
	/// </summary>
	public virtual void OnTriggerExit(UnityEngine.Collider other)
	{
		if (OnTrigger) {
			for (int i = 0; i < ParticleSystems.Length; i++) {
				ParticleSystems[i].localVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
			}
			for (int i = 0; i < Cloths.Length; i++) {
				UnityEngine.Cloth cloth = Cloths[i];
				cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		// Shows the pull radius as a red wire sphere while the object is selected in the editor.
		UnityEngine.Gizmos.DrawWireSphere(gameObject.transform.position, ForceRange);
	}
}
