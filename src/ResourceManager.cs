/*
 * Keeps one persistent instance whose inspector arrays of objects and spells are searched by
 * GameObject name. Load and LoadSpell return the first match or null, and they need an Awake to
 * have set the instance first.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour {
    
    private static ResourceManager it = null;
       
	public GameObject[] objects = new GameObject[]{};
	public GameObject[] spells = new GameObject[]{};
    
    public void Awake(){
        if (it == null) {
			it = this;
		} else if (!it.Equals(this)) {
			Object.Destroy(this.gameObject);
		}
        Object.DontDestroyOnLoad (this);
    }
    
    public static Object Load(string name) {
		foreach(GameObject aGame in it.objects) {
			if(aGame.name == name) {
				return aGame;
			}
		}
		
		return null;
	}

	public static Object LoadSpell(string name) {
		foreach(GameObject aGame in it.spells) {
			if(aGame.name == name) {
				return aGame;
			}
		}
		return null;
	}

	
}
