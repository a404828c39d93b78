/*
 * xUnit tests that drive the game only through Host.Do commands, then check scene objects, the
 * contact file, PlayerPrefs and captured console output. The constructor runs before each test and
 * resets shared state: it empties the contact file, clears the stored emergency number, resets the
 * static GameManager and GestureManager flags and rebuilds the scene. Helpers wrap common command
 * sequences. Every command except wait advances one frame of 1/60 s, so the waits set how much
 * game time passes between steps.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GoodVibesTests
{
    /// <summary>
    /// Contact file: as the assertions show, each entry is written as nickname|mobile followed by a
    /// semicolon.
    /// </summary>
    const string Contacts = "/mnt/sdcard/GoodVibes/Contact.bat";

    public GoodVibesTests()
    {
        Directory.CreateDirectory("/mnt/sdcard/GoodVibes");
        File.WriteAllText(Contacts, "");
        PlayerPrefs.SetString("emobile", "");
        // Static fields outlive a test, so they are reset by hand before the rebuild.
        GameManager.isTranningPanelOpen = false;
        GestureManager.movement = false;
        Host.Build();
    }

    /// <summary>
    /// Points Console at a fresh writer and returns everything it captured, including what the
    /// device stubs print. The redirection stays in place after Run returns.
    /// </summary>
    static string Run(params string[] lines)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var line in lines) Host.Do(line);
        return output.ToString();
    }

    static GameObject O(string name) => Host.objects[name];

    static InputField Field(string name) => O(name).GetComponent<InputField>();

    static void Add(string nickname, string mobile) =>
        Run("click InstructionPanel OnShowUserList", "type Nickname " + nickname, "type Mobile " + mobile, "click Contacts AddNewContact", "wait 0.2");

    /// <summary>
    /// One "nickname|mobile" string per row under UserIndexParent, in child order.
    /// </summary>
    static string[] Rows() => O("UserIndexParent").transform.Cast<Transform>()
        .Select(t => t.GetComponent<UserIndexManager>()).Select(r => r.nickNameText.text + "|" + r.mobileText.text).ToArray();

    /// <summary>
    /// One shake is a spike to x = 3 and back to rest, one frame apart, so Shake(4) runs eight
    /// commands.
    /// </summary>
    static string Shake(int times) =>
        Run(Enumerable.Repeat(new[] { "accel 3 0 -1", "accel 0 0 -1" }, times).SelectMany(x => x).ToArray());

    [Fact]
    public void AddContactStoresItAndFlashesGreen()
    {
        Add("alice", "12345");
        Assert.Equal("alice|12345;", File.ReadAllText(Contacts));
        Assert.Equal("", Field("Nickname").text);
        // Success turns the mobile field green at the same alpha, and "wait 2" brings back white.
        Assert.Equal(new Vector4(0, 1, 0, 0.7f), O("Mobile").GetComponent<Image>().color);
        Run("wait 2");
        Assert.Equal(new Vector4(1, 1, 1, 0.7f), O("Mobile").GetComponent<Image>().color);
    }

    [Fact]
    public void ContactListShowsEveryStoredContact()
    {
        // Rebuilding after the file is deleted checks that adding contacts works when no contact
        // file exists yet.
        File.Delete(Contacts);
        Host.Build();
        Add("alice", "12345");
        Add("bob", "67890");
        Assert.Equal(new[] { "alice|12345", "bob|67890" }, Rows());
        // A file written from outside the game must replace the shown rows within 12 frames.
        File.WriteAllText(Contacts, "carol|55555;");
        Run("wait 0.2");
        Assert.Equal(new[] { "carol|55555" }, Rows());
    }

    [Fact]
    public void EmergencyContactStoresTheNumberOfItsNickname()
    {
        Add("alice", "12345");
        Run("click GameManager OnSetEmergencyContact alice");
        Assert.Equal("12345", PlayerPrefs.GetString("emobile"));
        // An unknown nickname leaves the stored number unchanged.
        Run("click GameManager OnSetEmergencyContact nobody");
        Assert.Equal("12345", PlayerPrefs.GetString("emobile"));
    }

    [Fact]
    public void ShakingStartsTheSosFlashlightUntilStopped()
    {
        Shake(4);
        // Four quick shakes count to 4 and show the stop button, and within a second the
        // flashlight is turned on.
        Assert.Equal("4", O("ShakeText").GetComponent<Text>().text);
        Assert.True(O("EmergencyStopButton").activeSelf);
        Assert.Contains("Flashlight on", Run("wait 1"));
        // Once stop is clicked, the button is hidden after 1.5 s, and no flashlight output follows
        // in the next 2 s.
        Run("click GestureManager OnStopEmergencyNotification", "wait 1.5");
        Assert.False(O("EmergencyStopButton").activeSelf);
        Assert.DoesNotContain("Flashlight", Run("wait 2"));
        // Shakes spaced one second apart must not add up: the count reads 0.
        Run(Enumerable.Repeat(new[] { "accel 3 0 -1", "accel 0 0 -1", "wait 1" }, 4).SelectMany(x => x).ToArray());
        Assert.Equal("0", O("ShakeText").GetComponent<Text>().text);
    }

    [Fact]
    public void ShakingPastSevenCallsTheEmergencyContact()
    {
        Add("alice", "12345");
        Run("click GameManager OnSetEmergencyContact alice");
        // Eight quick shakes dial the stored emergency number.
        Assert.Contains("Calling 12345", Shake(8));
    }

    [Fact]
    public void MovementFollowsTheAccelerometer()
    {
        // Movement is on after 1.1 s at x = 0.5 and is still on one second after x jumps to 1. It
        // is off after a further second with no change.
        Run("accel 0.5 0 -1", "wait 1.1");
        Assert.True(GestureManager.movement);
        Run("accel 1 0 -1", "wait 1");
        Assert.True(GestureManager.movement);
        Run("wait 1");
        Assert.False(GestureManager.movement);
    }

    [Fact]
    public void EscapeThreeTimesOpensTheSettingPanelAndEscapeClosesIt()
    {
        // Three Escapes on consecutive frames open the panel. A fourth straight away leaves it
        // open, but one sent after 3 s closes it.
        Run("key Escape", "key Escape", "key Escape");
        Assert.True(O("TranningPanel").activeSelf);
        Run("key Escape");
        Assert.True(O("TranningPanel").activeSelf);
        Run("wait 3", "key Escape");
        Assert.False(O("TranningPanel").activeSelf);
    }

    [Fact]
    public void LongPressOpensTheSettingPanelAndShortPressDoesNot()
    {
        // A 1 s press that is released does not open the panel; holding for 2 s, Build's
        // LongPressTime, does.
        Run("click SettingButton OnDownSettingButton", "wait 1", "click SettingButton OnUpSettingButton", "wait 2");
        Assert.False(O("TranningPanel").activeSelf);
        Run("click SettingButton OnDownSettingButton", "wait 2");
        Assert.True(O("TranningPanel").activeSelf);
    }

    [Fact]
    public void SwipesBrowseTheTrainingPages()
    {
        // A 100 px left swipe moves to the next page and a right swipe moves back. Swiping left
        // stops at the last page, and a 5 px or vertical swipe changes nothing.
        Run("click GestureManager OpenSetting", "swipe -100 0");
        Assert.Equal(new[] { false, true, false }, Pages());
        Run("swipe -100 0", "swipe -100 0");
        Assert.Equal(new[] { false, false, true }, Pages());
        Run("swipe 100 0", "swipe 5 0", "swipe 0 -100");
        Assert.Equal(new[] { false, true, false }, Pages());
    }

    /// <summary>
    /// Active state of the three training pages, in order.
    /// </summary>
    static bool[] Pages() => new[] { "Tranning1", "Tranning2", "Tranning3" }.Select(n => O(n).activeSelf).ToArray();

    [Fact]
    public void InstructionPanelSwitchesAndClearsItsContentWhenHidden()
    {
        Run("click InstructionPanel OnShowUserList");
        Assert.True(O("UserList").activeSelf);
        Assert.False(O("Instruction").activeSelf);
        // Hiding and then showing the panel must return it to the instruction page and remove both
        // placeholders under Content.
        Run("active InstructionPanel false", "active InstructionPanel true");
        Assert.True(O("Instruction").activeSelf);
        Assert.Equal(0, O("Content").transform.childCount);
    }

    [Fact]
    public void BadNicknameTurnsItsFieldRedWithTheMessage()
    {
        Add("alice", "12345");
        // A taken nickname and an empty one are rejected the same way, and the message clears
        // after 2 s.
        foreach (var nickname in new[] { "alice", "" })
        {
            Add(nickname, "99999");
            Assert.Equal("try different nickname", Field("Nickname").text);
            Assert.Equal(new Vector4(1, 0, 0, 0.7f), O("Nickname").GetComponent<Image>().color);
            Run("wait 2");
            Assert.Equal("", Field("Nickname").text);
        }
        Assert.Equal("alice|12345;", File.ReadAllText(Contacts));
    }

    [Fact]
    public void TakenOrShortMobileTurnsItsFieldRed()
    {
        Add("alice", "12345");
        // A taken number and a four-digit one get the same message, and neither is saved.
        foreach (var mobile in new[] { "12345", "1234" })
        {
            Add("bob", mobile);
            Assert.Equal("Mobile number already registered", Field("Mobile").text);
            Run("wait 2");
        }
        Assert.Equal("alice|12345;", File.ReadAllText(Contacts));
    }
}
