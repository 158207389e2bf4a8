using UnityEngine;

public class rotate : MonoBehaviour {

	public float speedX = 10f;
    public float speedY = 10f;
    public float speedZ = 10f;
    
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        // In FixedUpdate, Time.deltaTime is the fixed step, so speeds are degrees per second.
        transform.Rotate(speedX * Time.deltaTime, speedY * Time.deltaTime, speedZ * Time.deltaTime);
	}
}
