/*
 * Shows exactly one panel from an array at a time, resetting to the first each time the object is
 * enabled and destroying every child of parentObject when it is disabled.
 */
using UnityEngine;

public class InstructionPanelManager : MonoBehaviour
{
    public GameObject[] panel;
    public GameObject parentObject;

    // Use this for initialization
    void OnEnable()
    {
        SelectPanel(0);
    }

    public void OnDisable()
    {
        foreach (Transform child in parentObject.transform)
        {
            Destroy(child.gameObject);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void OnShowInstruction()
    {
        SelectPanel(0);
    }

    public void OnShowUserList()
    {
        SelectPanel(1);
       
    }

    /// <summary>
    /// An index outside the array hides every panel.
    /// </summary>
    public void SelectPanel(int x)
    {
        for(int i = 0; i < panel.Length; i++)
        {
            if(i == x)
            {
                panel[i].SetActive(true);
            }else
            {
                panel[i].SetActive(false);
            }
        }
    }
}
