using UnityEngine;

/// <summary>
/// On a dot, buff or debuff effect: switches the effect off when the server no longer lists it.
/// </summary>
public class dotDeactivator : MonoBehaviour
{
	public void Deacticvate()
	{
		// The particles stop emitting and the ones already out fade before the object goes.
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			ps.Stop();
		Destroy(gameObject, 1f);
	}
}
