/*
 * Exposes a public animEvent method that takes a state string and has an empty body, so calls do
 * nothing.
 */
using UnityEngine;

public class AnimGuiEvent : MonoBehaviour {

    public void animEvent(string state) {
        
    }

}
