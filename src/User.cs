/*
 * Plain data holder for a nickname and a mobile number.
 */
using UnityEngine;

public class User
{
    public string nickname;
    public string mobile;


    public User()
    {

    }
}
