/*
 * A list row that shows one contact's nickname and mobile in two text fields.
 */
using UnityEngine; 
using UnityEngine.UI;

public class UserIndexManager : MonoBehaviour
{
    public Text nickNameText;
    public Text mobileText;

    public void AssignData(string nickname, string mobile)
    {
        nickNameText.text = nickname;
        mobileText.text = mobile;
    }
}
