/*
 * Shows one training page at a time: next and previous move the index by one and stop at either
 * end, and SelectTranning activates only the chosen page.
 */
using UnityEngine;

public class TranningManager : MonoBehaviour
{
    public GameObject[] tranning;
    public int currentTranning;

    public void OnNextTranning()
    {
        if (currentTranning < tranning.Length - 1)
        {
            SelectTranning(currentTranning + 1);
        }
    }

    public void OnPrevTranning()
    {
        if (currentTranning > 0)
        {
            SelectTranning(currentTranning - 1);
        }
    }

    void SelectTranning(int x)
    {
        currentTranning = x;
        for (int i = 0; i < tranning.Length; i++)
        {
            tranning[i].SetActive(i == x);
        }
    }
}
