/*
 * Each space press spawns the next particles prefab at this transform, plays its ParticleSystem
 * and advances a wrapping index.
 */
using UnityEngine;

public class ParticlesShoot : MonoBehaviour {

    public GameObject bulletGO;
    public float speed;
    private int i;

    public  GameObject[] particles;
	
    // Use this for initialization
    void Start () {
        Debug.Log("długość tablicy " + particles.Length);
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown("space"))
        {
            print(particles[i].name);

            GameObject newBullet = Instantiate(particles[i], transform.position, transform.rotation) as GameObject;

            // Each prefab needs a ParticleSystem on its root object.
            newBullet.GetComponent<ParticleSystem>().Play();
            
            i++;


            // The index wraps to 0 after the last prefab, so it always points at the next one to
            // fire.
            if (i >= particles.Length)
            {
                i = 0;
            }
               
        }

	}

    void OnGUI()
    {
        // Labels the prefab that fires next; particles must be non-empty, since index 0 is read
        // here every frame.
        GUI.Label(new Rect(10, 10, 150, 150), particles[i].ToString());
    }
}
