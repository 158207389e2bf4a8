/*
 * Offers a static LoadScene entry point taking a scene name; calling it has no effect.
 */
using UnityEngine;

public class ClientManager : MonoBehaviour
{

    public static void LoadScene(string name)
    {
    }

}
