/*
 * Holds references to a tooltip sprite and widget; its Update does nothing.
 */
using UnityEngine;

public class tooltipManager : MonoBehaviour
{
	public GameObject sprite;

	public UISprite tooltip;

	private void Update()
	{
	}
}
