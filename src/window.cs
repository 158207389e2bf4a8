/*
 * Shows or hides its own GameObject, caching the reference the first time go is read.
 */
using UnityEngine;

public class window : MonoBehaviour
{

    private GameObject myGo;
    public GameObject go
    {
        get
        {
            if (myGo == null)
            {
                myGo = gameObject;
            }

            return myGo;
        }
    }
    
    public void Open()
    {
        go.SetActive(true);
    }

    public void Close()
    {
        go.SetActive(false);
    }
}
