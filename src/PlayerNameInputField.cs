/*
 * Loads the nickname saved in PlayerPrefs into the input field and into Photon's NickName at
 * start; SetPlayerName stores any non-empty entry in both.
 */
using UnityEngine;
using Photon.Pun;
using TMPro;

[RequireComponent(typeof(TMP_InputField))]

public class PlayerNameInputField : MonoBehaviour
{
    const string PlayerNamePrefKey = "PlayerName";

    void Start()
    {
        string defaultName = string.Empty;
        TMP_InputField inputField = this.GetComponent<TMP_InputField>();
        if(inputField != null)
        {
            if(PlayerPrefs.HasKey(PlayerNamePrefKey))
            {
                defaultName = PlayerPrefs.GetString(PlayerNamePrefKey);
                inputField.text = defaultName;
            }
        }

        // Runs even when no name is saved or the field is missing, and then NickName is set to the
        // empty default.
        PhotonNetwork.NickName = defaultName;
    }
    public void SetPlayerName()
    {
        string value = GetComponent<TMP_InputField>().text;
        // Empty input is rejected, so the previous NickName and saved name stay as they were.
        if (string.IsNullOrEmpty(value))
        {
            Debug.LogError("Player Name is null or empty");
            return;
        }

        PhotonNetwork.NickName = value;

        PlayerPrefs.SetString(PlayerNamePrefKey, value);
    }
}
