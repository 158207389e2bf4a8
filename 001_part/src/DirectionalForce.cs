using System;
using System.Linq;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Pushes every object tagged ObjectsTagName, plus the listed cloths and emitters, along this
/// object's forward axis, and tips that axis a little each frame.
/// </summary>
[Serializable]
[UnityEngine.AddComponentMenu("Forces/Global/Directional Force")]
public class DirectionalForce : UnityEngine.MonoBehaviour
{
	public bool Active;
	public bool OnMouseEvent;
	public string ObjectsTagName;
	public UnityEngine.Cloth[] Cloths;
	public UnityEngine.ParticleEmitter[] ParticleSystems;
	public float ForceSpeed;
	public float ForceTurbulence;

	public DirectionalForce()
	{
		ForceSpeed = 1;
	}

	public virtual void Update()
	{
		bool active = true;
		if (Active == active)
			ActiveForce();
		else
			DeActiveForce();
		// This runs after the Active branch, so with both flags on, releasing the right button
		// zeroes the cloths and emitters that ActiveForce set earlier in this frame.
		if (OnMouseEvent == active)
			FunctionOnMouse();
	}

	public virtual void ActiveForce()
	{
		// The integer Range excludes its upper bound, so x is -1, 0 or 1. With ForceTurbulence 2
		// the object pitches by -2, 0 or +2 degrees about its local X axis each frame, and the
		// tilts add up over time.
		UnityEngine.Vector3 vector = new UnityEngine.Vector3(UnityEngine.Random.Range(-1, 2), 0f, 0f);
		UnityEngine.Transform
			transform = gameObject.transform;
		transform.Rotate(vector*ForceTurbulence);
		UnityEngine.Vector3 vector3 = gameObject.transform.TransformDirection(0f, 0f, 1f);
		UnityEngine.Transform[] array = 
			UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName)
				.Select(go => go.transform)
				.ToArray();
		for (int i = 0; i < Extensions.get_length(array); i++) {
			UnityEngine.Transform transform2 = array[i];
			// Every tagged object needs a Rigidbody, because GetComponent returns null otherwise
			// and AddForce then throws.
			UnityEngine.Rigidbody component = transform2.GetComponent<UnityEngine.Rigidbody>();
			component.AddForce(vector3*ForceSpeed);
		}
		if (!RuntimeServices.EqualityOperator(Cloths, null)) {
			for (int i = 0; i < Extensions.get_length(Cloths); i++) {
				// Subtracting a tenth of gravity lifts the cloth. With gravity (0, -9.81, 0),
				// ForceSpeed 1 and forward (0, 0, 1), the acceleration is (0, 0.981, 1).
				UnityEngine.Cloth clothCloth = Cloths[i];
				((UnityEngine.Cloth)(clothCloth.transform.GetComponent(typeof(UnityEngine.Cloth))))
					.externalAcceleration = vector3*ForceSpeed-
					UnityEngine.Physics.gravity/10f;
			}
		}
		if (!RuntimeServices.EqualityOperator(ParticleSystems, null)) {
			for (int i = 0; i < Extensions.get_length(ParticleSystems); i++) {
				ParticleSystems[i].worldVelocity = vector3*ForceSpeed;
			}
		}
	}

	public virtual void DeActiveForce()
	{
		for (int i = 0; i < Extensions.get_length(Cloths); i++) {
			UnityEngine.Cloth cloth = Cloths[i];
			((UnityEngine.Cloth)(cloth.transform.GetComponent(typeof(UnityEngine.Cloth))))
				.externalAcceleration =
					new UnityEngine.Vector3(0f, 0f, 0f);
		}
			for (int i = 0; i < Extensions.get_length(ParticleSystems); i++) {
				ParticleSystems[i].worldVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
			}
	}

	public virtual void FunctionOnMouse()
	{
		UnityEngine.Vector3 vector;
		UnityEngine.Vector3 vector3 = new UnityEngine.Vector3();

		// Button 1 is the right mouse button. Its state holds for the whole frame, so all three
		// checks agree and vector3 is set before the cloth and emitter blocks read it.
		if (UnityEngine.Input.GetMouseButton(1)) {
			vector = new UnityEngine.Vector3(UnityEngine.Random.Range(-1, 2), 0f, 0f);
			UnityEngine.Transform ownTransform = gameObject.transform;

			ownTransform.Rotate(vector*ForceTurbulence);
			vector3 = gameObject.transform.TransformDirection(0f, 0f, 1f);
			UnityEngine.Transform[] array = UnityEngine.GameObject.FindGameObjectsWithTag(ObjectsTagName).Select(go => go.transform).ToArray();
			for (int i = 0; i < Extensions.get_length(array); i++) {
				UnityEngine.Transform transform = array[i];

				UnityEngine.Rigidbody component = transform.GetComponent<UnityEngine.Rigidbody>();
				component.AddForce(vector3*ForceSpeed);
			}
		}
		if (UnityEngine.Input.GetMouseButton(1)) {
			if (!RuntimeServices.EqualityOperator(Cloths, null)) {
				for (int i = 0; i < Extensions.get_length(Cloths); i++) {
					UnityEngine.Cloth clothCloth = Cloths[i];

					((UnityEngine.Cloth)(clothCloth.transform.GetComponent(typeof(UnityEngine.Cloth))))
						.externalAcceleration = vector3*ForceSpeed-
						UnityEngine.Physics.gravity/10f;
				}
			}
		}
		else {
			for (int i = 0; i < Extensions.get_length(Cloths); i++) {
				UnityEngine.Cloth cloth = Cloths[i];

				((UnityEngine.Cloth)(cloth.transform.GetComponent(typeof(UnityEngine.Cloth))))
					.externalAcceleration =
						new UnityEngine.Vector3(0f, 0f, 0f);
			}
		}
		if (UnityEngine.Input.GetMouseButton(1)) {
			if (!RuntimeServices.EqualityOperator(ParticleSystems, null)) {
				for (int i = 0; i < Extensions.get_length(ParticleSystems); i++) {
					ParticleSystems[i].worldVelocity = vector3*ForceSpeed;
				}
			}
		}
		else {
			for (int i = 0; i < Extensions.get_length(ParticleSystems); i++) {
				ParticleSystems[i].worldVelocity = new UnityEngine.Vector3(0f, 0f, 0f);
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		UnityEngine.Vector3
			forward = gameObject.transform.TransformDirection(UnityEngine.Vector3.forward);
		// This is only a 5-unit preview of the push direction, and ForceSpeed does not scale it.
		UnityEngine.Vector3 vector = forward*5f;
		UnityEngine.Gizmos.DrawRay(gameObject.transform.position, vector);
	}
}
