using UnityEngine;

/// <summary>
/// On a dot, buff or debuff effect: switches the effect off when it is replaced, when the server no
/// longer lists it, or when the match ends.
/// </summary>
public class dotDeactivator : MonoBehaviour
{
	public void Deacticvate()
	{
		Destroy(gameObject);
	}
}
