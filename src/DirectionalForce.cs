/*
 * Pushes every object with a given tag along this object's forward axis, and drives a list of
 * cloths and legacy particle emitters the same way. Each frame Update either applies the push or
 * zeroes the cloth and emitter values, depending on Active. If OnMouseEvent is set, it then lets
 * the right mouse button apply or clear the same push, and because this step runs last its cloth
 * and emitter values replace those just written. Each push first jitters the object's pitch by
 * ForceTurbulence, so the direction wanders from frame to frame.
 */
using System;
using System.Linq;

[Serializable]
[UnityEngine.AddComponentMenu("Forces/Global/Directional Force")]
public class DirectionalForce : UnityEngine.MonoBehaviour
{
	public bool Active;
	public bool OnMouseEvent;
	public string ObjectsTagName;
	public UnityEngine.Cloth[] Cloths;
	public UnityEngine.ParticleEmitter[] ParticleSystems;
	/// <summary>
	/// Magnitude shared by rigidbody forces, cloth acceleration and emitter velocity; the
	/// constructor gives a newly added component the value 1.
	/// </summary>
	public float ForceSpeed;
	/// <summary>
	/// Degrees of pitch added per push: each push rotates about local X by -1, 0 or 1 times this
	/// value.
	/// </summary>
	public float ForceTurbulence;

	public DirectionalForce()
	{
		ForceSpeed = 1;
	}

	public virtual void Update()
	{
		if (Active)
			ActiveForce();
		else
			DeActiveForce();
		if (OnMouseEvent)
			FunctionOnMouse();
	}

	public virtual void ActiveForce()
	{
		// The int overload of Random.Range excludes its upper bound, so the X component is -1, 0
		// or 1; with ForceTurbulence 2 the object turns -2, 0 or 2 degrees.
		UnityEngine.Vector3 tilt = new UnityEngine.Vector3(UnityEngine.Random.Range(-1, 2), 0f, 0f);
		gameObject.transform.Rotate(tilt*ForceTurbulence);
		UnityEngine.Vector3 forward = gameObject.transform.TransformDirection(0f, 0f, 1f);
		UnityEngine.Transform[] targets = 
			UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName)
				.Select(go => go.transform)
				.ToArray();
		for (int i = 0; i < targets.Length; i++) {
			UnityEngine.Transform target = targets[i];
			UnityEngine.Rigidbody body = target.GetComponent<UnityEngine.Rigidbody>();
			body.AddForce(forward*ForceSpeed);
		}
		if (Cloths != null) {
			for (int i = 0; i < Cloths.Length; i++) {
				UnityEngine.Cloth cloth = Cloths[i];
				// Subtracting a tenth of gravity lifts the cloth: with gravity (0,-9.81,0),
				// forward (0,0,1) and ForceSpeed 1 the acceleration is (0,0.981,1).
				cloth.externalAcceleration = forward*ForceSpeed-
					UnityEngine.Physics.gravity/10f;
			}
		}
		if (ParticleSystems != null) {
			for (int i = 0; i < ParticleSystems.Length; i++) {
				ParticleSystems[i].worldVelocity = forward*ForceSpeed;
			}
		}
	}

	public virtual void DeActiveForce()
	{
		// Resets cloth and emitter values so they stop moving once Active is cleared; rigidbodies
		// need no reset because AddForce acts only for the step it is called in.
		for (int i = 0; i < Cloths.Length; i++) {
			UnityEngine.Cloth cloth = Cloths[i];
			cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
		}
			for (int i = 0; i < ParticleSystems.Length; i++) {
				ParticleSystems[i].worldVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
			}
	}

	public virtual void FunctionOnMouse()
	{
		UnityEngine.Vector3 tilt;
		UnityEngine.Vector3 forward = new UnityEngine.Vector3();

		// Button 1 is the right mouse button. Its state holds for the whole frame, so all three
		// checks agree and forward is set before the cloth and emitter blocks read it.
		if (UnityEngine.Input.GetMouseButton(1)) {
			tilt = new UnityEngine.Vector3(UnityEngine.Random.Range(-1, 2), 0f, 0f);

			gameObject.transform.Rotate(tilt*ForceTurbulence);
			forward = gameObject.transform.TransformDirection(0f, 0f, 1f);
			UnityEngine.Transform[] targets = UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName).Select(go => go.transform).ToArray();
			for (int i = 0; i < targets.Length; i++) {
				UnityEngine.Transform target = targets[i];

				UnityEngine.Rigidbody body = target.GetComponent<UnityEngine.Rigidbody>();
				body.AddForce(forward*ForceSpeed);
			}
		}
		if (UnityEngine.Input.GetMouseButton(1)) {
			if (Cloths != null) {
				for (int i = 0; i < Cloths.Length; i++) {
					UnityEngine.Cloth cloth = Cloths[i];

					cloth.externalAcceleration = forward*ForceSpeed-
						UnityEngine.Physics.gravity/10f;
				}
			}
		}
		else {
			for (int i = 0; i < Cloths.Length; i++) {
				UnityEngine.Cloth cloth = Cloths[i];

				cloth.externalAcceleration = new UnityEngine.Vector3(0f, 0f, 0f);
			}
		}
		if (UnityEngine.Input.GetMouseButton(1)) {
			if (ParticleSystems != null) {
				for (int i = 0; i < ParticleSystems.Length; i++) {
					ParticleSystems[i].worldVelocity = forward*ForceSpeed;
				}
			}
		}
		else {
			for (int i = 0; i < ParticleSystems.Length; i++) {
				ParticleSystems[i].worldVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		UnityEngine.Vector3
			forward = gameObject.transform.TransformDirection(UnityEngine.Vector3.forward);
		// Draws a five-unit red ray from the object along the push direction while it is selected
		// in the editor.
		UnityEngine.Gizmos.DrawRay(gameObject.transform.position, forward*5f);
	}
}
