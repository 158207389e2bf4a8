/*
 * Shows a fill indicator for a resource storage. Each frame after GUI data loads, it reads the
 * storage capacity and current amount of the chosen resource. It then turns on one of five objects
 * in purples according to the fill fraction.
 */
using UnityEngine;

/// <summary>
/// Получение данных о ресурсе;
/// </summary>
public class ResourseStorageHelper : MonoBehaviour {

    public GameObject[] purples;
    /// <summary>
    /// These keep their values between frames. With curResource outside 1 to 3 they stay at their
    /// starting 0, so every indicator is hidden.
    /// </summary>
    private float max, cur;
    public int curResource = -1;
	
    public void Update()
    {
        if (staticManager.gui.isLoadedData)
        {
            if (curResource == 1)
            {
                max = staticManager.gui.fire_storage_price_cur.value;
                cur = staticManager.gui.player_Res_Fire;
            }
            else if (curResource == 2)
            {
                max = staticManager.gui.frost_storage_price_cur.value;
                cur = staticManager.gui.player_Res_Frost;
            }
            else if (curResource == 3)
            {
                max = staticManager.gui.arcane_storage_price_cur.value;
                cur = staticManager.gui.player_Res_Arcane;
            }


            // Buckets are fifths of the capacity. For example, 30 of 100 gives 0.3 and index 1,
            // and 100 of 100 gives index 4. An empty store passes -1, which hides them all.
            if (cur == 0) VisibleObj(-1); //0%

            else if (cur / max <= 0.2f) VisibleObj(0); //20%

            else if (cur / max > 0.2f && cur / max <= 0.4f) VisibleObj(1); //40%

            else if (cur / max > 0.4f && cur / max <= 0.6f) VisibleObj(2); //60%

            else if (cur / max > 0.6f && cur / max <= 0.8f) VisibleObj(3); //80%

            else if (cur / max > 0.8f) VisibleObj(4); //100%
        }
    }

    private void VisibleObj(int index)
    {
        // Expects at least five entries in purples; only the entry matching index stays active.
        for (int i = 0; i < 5; i++)
        {
            if (i == index)
            {
                purples[i].SetActive(true);
            }
            else
            {
                purples[i].SetActive(false);
            }
        }
    }
}
