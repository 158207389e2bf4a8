/*
 * Tests the directional and spherical force components. Each test builds a force, bodies tagged
 * "Pushed", cloths and particle emitters, steps frames with Host.Frame, and compares the forces,
 * cloth accelerations and emitter velocities the components wrote against hand-worked vectors.
 * Near accepts a vector within 1e-3 of the expected one. The gizmo checks call
 * OnDrawGizmosSelected directly and read the calls Gizmos recorded.
 */
using UnityEngine;
using Xunit;

// The directional and spherical force components, driven by frames.
public class ForceTests
{
	/// <summary>
	/// xUnit makes a new instance of the class for every test, so Host.Reset runs before each test
	/// here, since this class does not derive from GameTest.
	/// </summary>
	public ForceTests() { Host.Reset(); }

	static Rigidbody Body(Vector3 at)
	{
		// The tag matches the ObjectsTagName that both force helpers set.
		var go = new GameObject("body") { tag = "Pushed" };
		go.transform.position = at;
		return go.AddComponent<Rigidbody>();
	}

	static T At<T>(Vector3 at) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.position = at;
		return go.AddComponent<T>();
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);

	static DirectionalForce Directional(bool active, bool mouse)
	{
		var f = new GameObject("force").AddComponent<DirectionalForce>();
		// ForceSpeed 2, with a single cloth and a single emitter at the origin.
		f.Active = active; f.OnMouseEvent = mouse; f.ObjectsTagName = "Pushed"; f.ForceSpeed = 2;
		f.Cloths = new[] { At<Cloth>(Vector3.zero) };
		f.ParticleSystems = new[] { At<ParticleEmitter>(Vector3.zero) };
		return f;
	}

	[Fact]
	public void DirectionalForcePushesAlongForward()
	{
		var body = Body(new Vector3(1, 0, 0));
		var f = Directional(true, false);
		Host.Frame();
		// The force points along the object's forward (0,0,1) times ForceSpeed 2. The cloth gets
		// the same plus 0.981 on y.
		Near(new Vector3(0, 0, 2), body.force);
		Near(new Vector3(0, 0.981f, 2), f.Cloths[0].externalAcceleration);
		Near(new Vector3(0, 0, 2), f.ParticleSystems[0].worldVelocity);

		// Deactivating zeroes the cloth and the emitter on the next frame.
		f.Active = false;
		Host.Frame();
		Near(Vector3.zero, f.Cloths[0].externalAcceleration);
		Near(Vector3.zero, f.ParticleSystems[0].worldVelocity);

		f.OnDrawGizmosSelected();
		var ray = Gizmos.Calls[0];
		Assert.Equal(Color.red, ray.Color);
		// The ray runs from the origin to 5 units along forward.
		Near(new Vector3(0, 0, 5), ray.B);
	}

	[Fact]
	public void DirectionalForceOnMouseFollowsTheRightButton()
	{
		var body = Body(Vector3.zero);
		var f = Directional(false, true);
		// Right mouse button 1 stands in for Active.
		Input.SetMouseButton(1, true);
		Host.Frame();
		Near(new Vector3(0, 0, 2), body.force);
		Near(new Vector3(0, 0.981f, 2), f.Cloths[0].externalAcceleration);
		Input.SetMouseButton(1, false);
		Host.Frame();
		// Releasing the button zeroes the cloth and the emitter, while the body's recorded force
		// keeps what it got.
		Near(new Vector3(0, 0, 2), body.force);
		Near(Vector3.zero, f.Cloths[0].externalAcceleration);
		Near(Vector3.zero, f.ParticleSystems[0].worldVelocity);
	}

	[Fact]
	public void DirectionalTurbulenceTipsAboutX()
	{
		var f = Directional(true, false);
		f.ForceTurbulence = 2;
		int turned = 0;
		for (int i = 0; i < 20; i++)
		{
			Vector3 before = f.transform.forward;
			Host.Frame();
			// Degrees between the forward vectors before and after the frame, from the arccosine
			// of their dot product, clamped against rounding. Each frame the angle is 0 or the
			// turbulence of 2, and forward.x stays 0, so any turn is about x.
			float angle = (float)(System.Math.Acos(System.Math.Clamp(Vector3.Dot(before, f.transform.forward), -1f, 1f)) * 180 / System.Math.PI);
			Assert.True(angle < 0.1f || Mathf.Abs(angle - 2f) < 0.1f, "turned " + angle);
			Assert.True(Mathf.Abs(f.transform.forward.x) < 1e-4f);
			if (angle > 1f) turned++;
		}
		Assert.True(turned > 0);
	}

	static SphericalForce Spherical()
	{
		var f = new GameObject("sphere").AddComponent<SphericalForce>();
		f.ObjectsTagName = "Pushed"; f.ForceRange = 5; f.ForceSpeed = 1;
		return f;
	}

	[Fact]
	public void SphericalForcePullsWhatIsInRange()
	{
		// Near is exactly 5 from the origin, on the edge of ForceRange 5. It is pulled toward the
		// force by its unit direction times ForceSpeed 1: (-3,-4,0)/5 = (-0.6,-0.8,0). Far, at 6,
		// gets nothing.
		var near = Body(new Vector3(3, 4, 0));
		var far = Body(new Vector3(6, 0, 0));
		var f = Spherical();
		f.Cloths = new[] { At<Cloth>(new Vector3(0, 2, 0)) };
		f.ParticleSystems = new[] { At<ParticleEmitter>(new Vector3(2, 0, 0)) };
		Host.Frame();
		Near(new Vector3(-0.6f, -0.8f, 0), near.force);
		Near(Vector3.zero, far.force);
		// The cloth at (0,2,0) gets (0,-1,0) plus 0.981 on y, and the emitter at (2,0,0) gets
		// (-1,0,0).
		Near(new Vector3(0, -1 + 0.981f, 0), f.Cloths[0].externalAcceleration);
		Near(new Vector3(-1, 0, 0), f.ParticleSystems[0].localVelocity);

		// A cloth out of range is cleared alone; an emitter under a parent is pulled by its world position,
		// along its own turned axes.
		f.Cloths = new[] { f.Cloths[0], At<Cloth>(new Vector3(9, 0, 0)) };
		// Set to one so the test can see the out-of-range cloth being zeroed.
		f.Cloths[1].externalAcceleration = Vector3.one;
		var parent = new GameObject("parent");
		parent.transform.position = new Vector3(0, 0, 2);
		f.ParticleSystems[0].transform.parent = parent.transform;
		f.ParticleSystems[0].transform.localPosition = Vector3.zero;
		f.ParticleSystems[0].transform.localRotation = Quaternion.Euler(0, 90, 0);
		Host.Frame();
		Near(new Vector3(0, -1 + 0.981f, 0), f.Cloths[0].externalAcceleration);
		Near(Vector3.zero, f.Cloths[1].externalAcceleration);
		// World position (0,0,2) gives direction (0,0,-1). After the 90° turn about y that is the
		// emitter's local x, so its local velocity is (1,0,0).
		Near(new Vector3(1, 0, 0), f.ParticleSystems[0].localVelocity);

		f.OnDrawGizmosSelected();
		Assert.Equal("DrawWireSphere", Gizmos.Calls[0].Kind);
		Assert.Equal(5f, Gizmos.Calls[0].Radius);
		Assert.Equal(Color.red, Gizmos.Calls[0].Color);
	}

	[Fact]
	public void SphericalForceMouseCollisionAndTriggerModes()
	{
		var body = Body(new Vector3(3, 4, 0));
		var f = Spherical();
		f.Active = false; f.OnMouseEvent = true;
		f.Cloths = new[] { At<Cloth>(new Vector3(0, 2, 0)) };
		f.ParticleSystems = new[] { At<ParticleEmitter>(new Vector3(2, 0, 0)) };
		Host.Frame();
		Near(Vector3.zero, body.force);
		Input.SetMouseButton(1, true);
		Host.Frame();
		Near(new Vector3(-0.6f, -0.8f, 0), body.force);
		Input.SetMouseButton(1, false);
		Host.Frame();
		Near(Vector3.zero, f.Cloths[0].externalAcceleration);

		f.OnMouseEvent = false;
		// With OnCollision off the collision adds nothing, and the force stays at the single push
		// from the mouse frame.
		f.gameObject.SendMessage("OnCollisionEnter", new Collision());
		Near(new Vector3(-0.6f, -0.8f, 0), body.force);
		f.OnCollision = true;
		f.gameObject.SendMessage("OnCollisionEnter", new Collision());
		// The asserted totals grow by (-0.6,-0.8,0) per push, so this collision gives two pushes
		// and the trigger stay below gives three. The exit events clear the emitter and the cloth.
		Near(new Vector3(-1.2f, -1.6f, 0), body.force);
		Near(new Vector3(-1, 0, 0), f.ParticleSystems[0].localVelocity);
		f.gameObject.SendMessage("OnCollisionExit", new Collision());
		Near(Vector3.zero, f.ParticleSystems[0].localVelocity);
		Near(Vector3.zero, f.Cloths[0].externalAcceleration);

		f.OnTrigger = true;
		// A trigger stay with OnTrigger on pushes the body and sets the cloth again, and the
		// trigger exit clears the cloth and the emitter.
		f.gameObject.SendMessage("OnTriggerStay", body.GetComponent<Collider>());
		Near(new Vector3(-1.8f, -2.4f, 0), body.force);
		Near(new Vector3(0, -1 + 0.981f, 0), f.Cloths[0].externalAcceleration);
		f.gameObject.SendMessage("OnTriggerExit", body.GetComponent<Collider>());
		Near(Vector3.zero, f.Cloths[0].externalAcceleration);
		Near(Vector3.zero, f.ParticleSystems[0].localVelocity);
	}
}
