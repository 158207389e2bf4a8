using UnityEngine;

/// <summary>
/// Linked from MainMenuManager; nothing calls it.
/// </summary>
public class SpellUpgradeHelper : MonoBehaviour
{
}
