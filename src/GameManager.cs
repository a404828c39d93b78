/*
 * Opens and closes the training panel while mirroring its state in a static flag, and saves the
 * mobile number found for a nickname as the emobile preference.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static bool isGameStart;
    public static bool isTranningPanelOpen;

    public GameObject tranningPanel;
    public UserConnectionManager userConnectionManager;

    void Start()
    {
        isGameStart = true;
    }

    public void OnTranningPanelOpen()
    {
        tranningPanel.SetActive(true);
        isTranningPanelOpen = true;
    }

    public void OnTranningPanelClose()
    {
        tranningPanel.SetActive(false);
        isTranningPanelOpen = false;
    }

    public void OnSetEmergencyContact(string nickname)
    {
        string mobile = userConnectionManager.getMobileNumber(nickname);
        // getMobileNumber gives the string "false" when there is no match, and the earlier stored
        // number is then kept.
        if (mobile != "false")
        {
            PlayerPrefs.SetString("emobile", mobile);
        }
    }
}
