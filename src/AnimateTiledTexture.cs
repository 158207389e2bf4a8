/*
 * Plays a sprite-sheet animation: the main texture is scaled to one cell of a columns-by-rows
 * grid, and a coroutine moves its offset to the next cell framesPerSecond times a second.
 */
using UnityEngine;
using System.Collections;

class AnimateTiledTexture : MonoBehaviour {

	int index = 0;
	public int columns = 2;
	public int rows = 2;
	public float framesPerSecond = 10f;
	
	// Use this for initialization
	void Start () {
		StartCoroutine (updateTiling ());
		// set tiling size using shader properties - scales the texture
		Vector2 size = new Vector2 (1f / columns, 1f / rows);
		// sharedMaterial is changed, so every renderer using this material shows the same scale
		// and frame.
		GetComponent<Renderer>().sharedMaterial.SetTextureScale ("_MainTex", size);
	}
	
	IEnumerator updateTiling()
	{
		
		while (true)
		{
			
			// The index advances before it is used, so the first frame shown is cell 1, and it
			// wraps to 0 after the last cell.
			index++;
			
			
			if (index >= rows*columns)
				index = 0;

			
			// With 2 columns and 2 rows, index 3 gives x = 1.5 - 1 = 0.5 and y = 1 / 2 = 0.5.
			Vector2 offset = new Vector2 ((float)index / columns - (index / columns), // x displacement
			                              (float)(index / columns) / rows);            // y displacement
			
			GetComponent<Renderer>().sharedMaterial.SetTextureOffset ("_MainTex", offset);
			
			yield return new WaitForSeconds(1f / framesPerSecond);
		}
	}
}
