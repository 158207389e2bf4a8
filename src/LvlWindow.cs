/*
 * Shows a new-level message with the level number; Del destroys the whole window object rather
 * than hiding it.
 */
using UnityEngine;

public class LvlWindow : MonoBehaviour
{
    public UILabel label;
    public UILabel lvllabel;
    public GameObject go;

    public void Init(int lvl)
    {
        label.text = Localizations.Text("newLvl") + "!!!";
        lvllabel.text = lvl+""; 
    }

    public void Del()
    {
        Destroy(this.gameObject);
    }
}
