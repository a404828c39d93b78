/*
 * Turns accelerometer and Back-key input into actions while a game is running and the training
 * panel is closed. Update high-pass filters acceleration to count shakes. A burst of four to six
 * shakes starts an emergency that blinks the flashlight and shows a stop button, and more than
 * seven while that emergency is on dials the number saved under "emobile". Three Escape presses
 * inside a timed window open the settings panel, and Escape closes it once it is open. A
 * self-restarting coroutine separately refreshes the shared static movement flag every second.
 */
using System.Collections;
using DeadMosquito.AndroidGoodies;
using UnityEngine;
using UnityEngine.UI;

public class GestureManager : MonoBehaviour
{

	/// <summary>
	/// Shared by all instances; set true when any axis changed by more than 0.01 over the last
	/// one-second sample, false when none did.
	/// </summary>
	public static bool movement = false;
    public float lowPassFilterFactor;
    public Vector3 lowPassValue;

    public bool isEscapeClick;
    public int clickCount;
    public int interval;
    public int EmergencyCount;

    public bool isSettingPanelOpen;
    public bool isEmergency;

    public GameObject EmergencyStopButton;

    public bool isMobileMoving;
    public float lastTime;

    public int shakeCount;
    public Text shakeText;

    public Vector3 oldAccValue;

    public float accelerometerUpdateInterval = 1.0f / 60.0f;
    public float lowPassKernelWidthInSeconds = 1.0f;
    public float shakeDetectionThreshold = 2.0f;

    // Use this for initialization

    private void Start()
    {
        // With the defaults, 1/60 divided by 1 gives about 0.0167, so each frame moves the
        // smoothed value less than two percent toward the new reading.
        lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
        lowPassValue = Input.acceleration;
        lastTime = Time.time;

        StartCoroutine(CheckMovement());
    }

    private void Update()
    {
        if (GameManager.isGameStart && !GameManager.isTranningPanelOpen)
        {
            Vector3 curAcc = Input.acceleration;
            lowPassValue = Vector3.Lerp(lowPassValue, curAcc, lowPassFilterFactor);
            // Subtracting the slow average leaves only sudden change; the threshold is compared
            // with the squared length, so 2.0 means a jolt of about 1.41 g.
            Vector3 deltaAcceleration = curAcc - lowPassValue;

            if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
            {
                // A jolt only counts when the previous one came less than half a second earlier,
                // so isolated bumps never build up a count.
                if (Time.time - lastTime < .5f)
                {
                    shakeCount++;
                }
                lastTime = Time.time;
            }

            // Two quiet seconds clear the streak.
            if (Time.time - lastTime > 2)
            {
                shakeCount = 0;
            }

            shakeText.text = shakeCount.ToString();

            if (shakeCount > 3 && shakeCount < 7)
            {
                // The flag stops repeated frames in the four-to-six range from starting more
                // flashlight coroutines.
                if (!isEmergency)
                {
                    isEmergency = true;
                    StartCoroutine(StartFlashLightSOS());
                    EmergencyStopButton.SetActive(true);
                }
            }
            else if (shakeCount > 7)
            {
                if(isEmergency)
                {
                    // The emergency stays on after dialing; only the count is cleared, so the
                    // flashlight keeps blinking.
                    AGDialer.PlacePhoneCall(PlayerPrefs.GetString("emobile"));
                    shakeCount = 0;
                }
            }


            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The first press counts to one, the second opens the timed window and counts to
                // two, and a third while the window is open starts the settings panel.
                if (clickCount < 2)
                {
                    if (clickCount == 1)
                    {
                        StartCoroutine(EscapeClickWindow());
                    }
                    clickCount++;
                }
                else
                {
                    if (isEscapeClick)
                        StartCoroutine(OpenSettingPanel());
                }
            }
        }
        // Checked outside the game-state guard so the panel can still be closed while the training
        // panel is open.
        if (Input.GetKeyDown(KeyCode.Escape) && isSettingPanelOpen)
        {
            CloseSettingPanel();
        }
    }

    public IEnumerator CheckMovement()
    {
        oldAccValue = Input.acceleration;

        // The acceleration is read again after the wait, so the comparison measures change across
        // one second.
        yield return new WaitForSeconds(1f);

        if ((Mathf.Abs(oldAccValue.x - Input.acceleration.x) > 0.01f || Mathf.Abs(oldAccValue.y - Input.acceleration.y) > 0.01f || Mathf.Abs(oldAccValue.z - Input.acceleration.z) > 0.01f) && !movement)
        {
            movement = true;
        }
        else if (Mathf.Abs(oldAccValue.x - Input.acceleration.x) <= 0.01f && Mathf.Abs(oldAccValue.y - Input.acceleration.y) <= 0.01f && Mathf.Abs(oldAccValue.z - Input.acceleration.z) <= 0.01f)
        {
            if (movement)
            {
                movement = false;
            }
        }
        // Starting a fresh coroutine at the end keeps sampling going for as long as this object
        // runs coroutines.
        StartCoroutine(CheckMovement());
    }

    public IEnumerator EscapeClickWindow()
    {
        isEscapeClick = true;
        // After interval seconds the press count resets, so presses must fall inside this window.
        yield return new WaitForSeconds(interval);
        isEscapeClick = false;
        clickCount = 0;
    }

    public void OpenSetting()
    {
        StartCoroutine(OpenSettingPanel());
    }

    public IEnumerator OpenSettingPanel()
    {
        GameObject.Find("GameManager").GetComponent<GameManager>().OnTranningPanelOpen();
        // Escape cannot close the panel during this three-second delay because isSettingPanelOpen
        // is still false.
        yield return new WaitForSeconds(3);
        isSettingPanelOpen = true;
    }

    public void CloseSettingPanel()
    {
        isSettingPanelOpen = false;
        GameObject.Find("GameManager").GetComponent<GameManager>().OnTranningPanelClose();
    }

    public IEnumerator StartFlashLightSOS()
    {
        // isEmergency is only rechecked after a full on/off cycle, so the light ends disabled when
        // the loop stops.
        while(isEmergency)
        {
            yield return new WaitForSeconds(.5f);
            AGFlashLight.Enable();
            yield return new WaitForSeconds(.5f);
            AGFlashLight.Disable();
        }
    }

    public void OnStopEmergencyNotification()
    {
        isEmergency = false;
        shakeCount = 0;
        EmergencyStopButton.SetActive(false);
    }
}
