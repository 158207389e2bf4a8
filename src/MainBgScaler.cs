/*
 * Stretches the background sprite to the screen's pixel width and height once, at start.
 */
using UnityEngine;

public class MainBgScaler : MonoBehaviour
{
    public UISprite sprite;

    // Use this for initialization
    void Start()
    {
        if (sprite != null)
        {
            sprite.height = Screen.height;
            sprite.width = Screen.width;
        }
    }
}
