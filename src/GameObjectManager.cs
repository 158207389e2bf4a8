/*
 * Switches objects in the gameObjects array on or off, either one at a time by a text command or
 * all at once through Off.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
public class GameObjectManager : MonoBehaviour
{
    public GameObject[] gameObjects;

    [ContextMenu("GameObjectController")]
    public void GameObjectController(string msg)
    {
        // Commands take the form type_index. For example, "onGO_2" splits into "onGO" and 2 and
        // activates gameObjects[2]. Types other than onGO and offGO do nothing, and int.Parse
        // throws if the index is not a number.
        string[] masMsg = msg.Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
        string animType = masMsg[0];
        int ind = int.Parse(masMsg[1]);
        switch (animType)
        {
            case "onGO":
                if (!gameObjects[ind].activeSelf)
                {
                    gameObjects[ind].SetActive(true);
                }
                    break;

            case "offGO":
                gameObjects[ind].SetActive(false);
                break;

        }

    }

    public void Off()
    {
        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i].SetActive(false);
        }
    }
}
