/*
 * Each frame after GUI data loads, animates a resource source by how full it is. Any curResource
 * other than 1 to 3, including the default -1, changes nothing.
 */
using UnityEngine;

/// <summary>
/// Помошффник для источника - красивое изменение размера;
/// </summary>
public class ResourceSourceHelper : MonoBehaviour {

    public int curResource = -1; // 1 - Фаер / 2 - лёд / 3 - свет

    public new ParticleSystem particle;
    public Transform targetGo;

    public void Update()
    {
        if (staticManager.gui.isLoadedData)
        {
            if (curResource == 1) //Фаер
            {
                float max = staticManager.gui.fire_source_price_cur.maxValue;
                // Fill is the rate times the seconds since the last click. A rate of 2 with 30 s
                // elapsed and a max of 120 gives 60/120 = 0.5, so startSize is 2 and x scale is
                // 1.0. Mathf.Lerp clamps the fraction, so past the max the size stays at 4.
                float cur = staticManager.gui.fire_source_price_cur.value * (staticManager.GetUnixTime() - staticManager.gui.fire_source_click);

                particle.startSize = Mathf.Lerp(0, 4, cur / max);

                targetGo.localScale = new Vector3(Mathf.Lerp(0.5f, 1.5f, cur / max), 1, 1);
            }

            else if (curResource == 2) //Лед
            {
                float max = staticManager.gui.frost_source_price_cur.maxValue;
                float cur = staticManager.gui.frost_source_price_cur.value * (staticManager.GetUnixTime() - staticManager.gui.frost_source_click);


                // Ice grows only its z scale, from 0.16 to 1.2, as it fills.
                targetGo.localScale = new Vector3(1.2f, 1.2f, Mathf.Lerp(0.16f, 1.2f, cur / max));
            }

            else if (curResource == 3) //Свет
            {
                float max = staticManager.gui.arcane_source_price_cur.maxValue;
                float cur = staticManager.gui.arcane_source_price_cur.value * (staticManager.GetUnixTime() - staticManager.gui.arcane_source_click);

                // Arcane raises the emission rate from 0 to 50 instead of scaling.
                particle.emissionRate = (int)Mathf.Lerp(0, 50, cur / max);
            }
        }
    }
}
