/*
 * At start, scales the map and the anchor's vertical offset by the border width divided by 566,
 * then scrolls the view. A 283-wide border gives a scale of 0.5 and an offset of 470.
 */
using UnityEngine;

public class MapScaleManager : MonoBehaviour {
	public UISprite border;
	public Transform map;
	public UIAnchor anchor;
	public UIScrollView scroll;

	[ContextMenu("Way")]
	// Use this for initialization
	void Start () {
		map.localScale = new Vector3(border.width/566f, border.width/566f, 1);
		anchor.pixelOffset.y = 940 * (border.width/566f);
		scroll.Scroll (0.1f);
	}
}
