/*
 * Writes the chosen color into the named material property of the renderer every frame.
 */
using UnityEngine;

public class MaterialColorSet : MonoBehaviour
{
	public Color color;

	public string propertyColorName;

	public Renderer rend;

	private void Update()
	{
		this.rend.material.SetColor(this.propertyColorName, this.color);
	}
}
