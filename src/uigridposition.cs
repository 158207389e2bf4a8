using UnityEngine;

public class uigridposition : MonoBehaviour {

public Vector3 pos = Vector3.zero;

	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
        // Re-applied every LateUpdate, so it overrides any local position set earlier in the
        // frame.
        transform.localPosition = pos;
	}
}
