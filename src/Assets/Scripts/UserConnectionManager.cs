/*
 * Keeps a contact list of nickname and mobile pairs in a text file on device storage and mirrors
 * it as prefab rows under a UI parent. Start makes sure the file exists, then starts ShowAllUsers,
 * which re-reads the file every few frames and rebuilds the rows when the entry count changes.
 * AddNewContact checks the input fields against the rows currently shown, appends a record to the
 * file, and leaves the polling loop to display it. The Warn coroutines tint an input field green
 * or red for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UserConnectionManager : MonoBehaviour
{
    public string path;

    public InputField nicknameInput;
    public InputField mobileInput;

    /// <summary>
    /// Parsed records from the last rebuild; reallocated on every poll, but only filled when a
    /// rebuild happens.
    /// </summary>
    public User[] user;

    /// <summary>
    /// Entry count that the rows were last built for; ShowAllUsers compares it with newCount to
    /// decide whether to rebuild.
    /// </summary>
    public int oldCount;
    public int newCount;

    public GameObject userIndexPrefeb;
    public GameObject userIndexParent;

    void Start ()
    {
		path = "/mnt/sdcard/GoodVibes/";
		// An empty file is created up front so that the first ReadAllText in ShowAllUsers finds a
		// file.
		if (!File.Exists(path + "Contact.bat")) {
			Directory.CreateDirectory(path);
			File.WriteAllText (path + "Contact.bat",string.Empty);
			Debug.Log (path);
		}
        StartCoroutine(ShowAllUsers());
    }

    public void OnEnable() 
    {
    }

    public void AddNewContact()
    {
		// The nickname must be non-empty and must not match any row already shown.
		if (nicknameInput.text.Length > 0 && CheckNichname(nicknameInput.text))
        {
			// The mobile text must be longer than four characters and must not match a shown row.
			if (mobileInput.text.Length > 4 && CheckMobile (mobileInput.text)) {
				StartCoroutine (WarnNicknameInput (nicknameInput.gameObject, true, string.Empty));
				StartCoroutine (WarnMobileInput (mobileInput.gameObject, true, string.Empty));
				// Each record is stored as "nickname|mobile;", so the file reads like
				// "ann|12345;bob|67890;".
				File.WriteAllText (path + "Contact.bat", File.ReadAllText (path + "Contact.bat") + nicknameInput.text + "|" + mobileInput.text + ";");
				nicknameInput.text = string.Empty;
				mobileInput.text = string.Empty;
			} else {
				StartCoroutine (WarnMobileInput (mobileInput.gameObject, false, "Mobile number already registered"));
			}
        }
        else
        {
			StartCoroutine(WarnNicknameInput(nicknameInput.gameObject, false, "try different nickname"));
        }
    }

    /// <summary>
    /// Checks only the instantiated rows, not the file, so an entry appended since the last rebuild
    /// is not yet seen here.
    /// </summary>
    public bool CheckNichname(string nickname)
    {
		Debug.Log (nickname);
        for (int x = 0; x < userIndexParent.transform.childCount; x++)
        {
            if (nickname == userIndexParent.transform.GetChild(x).gameObject.GetComponent<UserIndexManager>().nickNameText.text)
            {
                return false;
            }
        }
        return true;
    }

	public bool CheckMobile(String mobile)
    {
		for (int x = 0; x < userIndexParent.transform.childCount; x++)
        {
			if (mobile == userIndexParent.transform.GetChild(x).gameObject.GetComponent<UserIndexManager>().mobileText.text)
            {
                return false;
            }
        }
        return true;
    }

    public IEnumerator ShowAllUsers()
	{
		var rawData = File.ReadAllText (path+"Contact.bat");
		var userIndex = rawData.Split (';');
		// Every record ends in ';', so Split leaves one empty trailing element: "a|1;b|2;" gives
		// three parts and two users, and an empty file gives one part and zero users.
		user = new User[userIndex.Length - 1];
		newCount = user.Length;
		// Rows are rebuilt only when the number of entries changes; a file edit that keeps the
		// count the same is not shown.
		if (newCount != oldCount) {
			for (int x = 0; x < userIndexParent.transform.childCount; x++) {
				Destroy (userIndexParent.transform.GetChild (x).gameObject);
			}
			oldCount = newCount;
			for (int x = 0; x < user.Length; x++) {
				var temp = userIndex [x].Split ('|');
				user [x] = new User ();
				user [x].nickname = temp [0];
				user [x].mobile = temp [1];
				var UserIndex = Instantiate (userIndexPrefeb);
				UserIndex.GetComponent<UserIndexManager> ().AssignData (user [x].nickname, user [x].mobile);
				UserIndex.transform.SetParent (userIndexParent.transform);
				// Scale is reset after parenting so the row keeps unit scale under the list's
				// transform.
				UserIndex.transform.localScale = new Vector3 (1f, 1f, 1f);
			}
		}
		// Four frame waits, then the coroutine starts itself again, so the file is polled about
		// every four frames.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		StartCoroutine (ShowAllUsers ());
	}

    public IEnumerator WarnNicknameInput(GameObject x, bool isTrue, string message)
    {
        if (isTrue)
        {
            x.GetComponent<Image>().color = new Vector4(0, 1, 0, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(0, 1, 0, 1);
            yield return new WaitForSeconds(2f);
            x.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(1, 1, 1, 1);
        }
        else
        {
            // On failure the field temporarily allows standard text up to 100 characters so the
            // message can be shown in it. After two seconds it goes back to alphanumeric input
            // with a 15-character limit and is cleared.
            x.GetComponent<InputField>().contentType = InputField.ContentType.Standard;
            x.GetComponent<InputField>().characterLimit = 100;
            x.GetComponent<Image>().color = new Vector4(1, 0, 0, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(1, 0, 0, 1);
            x.GetComponent<InputField>().text = message;
            yield return new WaitForSeconds(2f);
            x.GetComponent<InputField>().contentType = InputField.ContentType.Alphanumeric;
            x.GetComponent<InputField>().characterLimit = 15;
            x.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(1, 1, 1, 1);
            x.GetComponent<InputField>().text = string.Empty;
        }
    }

    public IEnumerator WarnMobileInput(GameObject x, bool isTrue, string message)
    {
        if (isTrue)
        {
            x.GetComponent<Image>().color = new Vector4(0, 1, 0, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(0, 1, 0, 1);
            yield return new WaitForSeconds(2f);
            x.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(1, 1, 1, 1);
        }
        else
        {
            x.GetComponent<InputField>().contentType = InputField.ContentType.Standard;
            x.GetComponent<InputField>().characterLimit = 100;
            x.GetComponent<Image>().color = new Vector4(1, 0, 0, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(1, 0, 0, 1);
            x.GetComponent<InputField>().text = message;
            yield return new WaitForSeconds(2f);
            // The mobile field is restored to integer-only input instead of alphanumeric.
            x.GetComponent<InputField>().contentType = InputField.ContentType.IntegerNumber;
            x.GetComponent<InputField>().characterLimit = 15;
            x.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.7f);
            x.GetComponent<InputField>().textComponent.color = new Vector4(1, 1, 1, 1);
            x.GetComponent<InputField>().text = string.Empty;
        }
    }

	/// <summary>
	/// Looks up a shown row by exact nickname and returns the string "false" when none matches.
	/// </summary>
	public string getMobileNumber(string nickname)
	{
		for (int y = 0; y < userIndexParent.transform.childCount; y++)
		{
			if (nickname == userIndexParent.transform.GetChild(y).gameObject.GetComponent<UserIndexManager>().nickNameText.text)
			{
				return userIndexParent.transform.GetChild (y).gameObject.GetComponent<UserIndexManager> ().mobileText.text;
			}
		}
		return "false";
	}
}
