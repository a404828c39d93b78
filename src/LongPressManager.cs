/*
 * Calls the GameManager's training-panel opening once per hold when a button stays pressed for
 * LongPressTime seconds.
 */
using UnityEngine;

public class LongPressManager : MonoBehaviour
{
    public bool isPress;
    public bool isTrigger;
    public int count;

    public float currentTime;

    public float LongPressTime;// 열리는데 걸리는 시간

    private void Update()
    {
        // isTrigger stops the call repeating every frame until the button is released.
        if (isPress && !isTrigger && Time.time > currentTime + LongPressTime)
        {
            isTrigger = true;
            GameObject.Find("GameManager").GetComponent<GameManager>().OnTranningPanelOpen();
        }
    }

    public void OnDownSettingButton()
    {
        currentTime = Time.time;
        isPress = true;
    }

    public void OnUpSettingButton()
    {
        isPress = false;
        isTrigger = false;
    }
}
