/*
 * Scrolls one material's texture offset every frame at uvAnimationRate units per second, starting
 * from the offset the material already has. Each axis snaps back to that start once it has moved
 * BodyFrame units in its direction of travel.
 */
using UnityEngine;

public class AnimatedUVs_v2 : MonoBehaviour {
	
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f ); 
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	public float BodyFrame = 2f;
	Vector2 startUvOffset;
	void Start(){
		uvOffset = GetComponent<Renderer>().materials[ materialIndex ].GetTextureOffset( textureName ); //Start with uv's as they are.
		startUvOffset = uvOffset;
	}
	
	// Update is called once per frame
	void LateUpdate(){
		// The offset keeps advancing while the renderer is disabled; only writing it to the
		// material is skipped.
		uvOffset += ( uvAnimationRate * Time.deltaTime );
        if (GetComponent<Renderer>().enabled == true)
        {
            GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, uvOffset);
            
        }
        
        // With a rate of (1, 0), a BodyFrame of 2 and a start of 0, x reaches 2 after about 2
        // seconds and is reset to 0. The value written this frame is the one before the reset.
        if (uvAnimationRate.x < 0 && startUvOffset.x - uvOffset.x >= BodyFrame)
        {
            uvOffset.x = startUvOffset.x;
        }
        if (uvAnimationRate.x > 0 && uvOffset.x - startUvOffset.x >= BodyFrame)
        {
            uvOffset.x = startUvOffset.x;
        }
        if (uvAnimationRate.y < 0 && startUvOffset.y - uvOffset.y >= BodyFrame)
        {
            uvOffset.y = startUvOffset.y;
        }
        if (uvAnimationRate.y > 0 && uvOffset.y - startUvOffset.y >= BodyFrame)
        {
            uvOffset.y = startUvOffset.y;
        }
    }
       
}
