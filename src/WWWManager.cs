/*
 * Talks to the game server through Unity's WWW class and moves user data between the server's JSON
 * replies and DataManager. Each public call starts a coroutine that builds a WWWForm, with every
 * value encrypted by AddField, and posts it to Global.URL. Reply fields are decrypted with ToData
 * before use. Results go out through static events (server status, version, opponent found, image
 * loaded) or are written straight into DataManager's user data and UIManager's widgets.
 * SaveGameData stops any save still running before it starts a new one, and a failed save flags
 * the data to be saved again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

public class WWWManager : SingletonMono<WWWManager> {
    #region Singleton
    #endregion

    #region Variables
	/// <summary>
	/// Handle of the running save coroutine, kept so that a later SaveGameData call can stop it; it
	/// is cleared when the request completes.
	/// </summary>
	private	IEnumerator ieSaveGameData = null;
    /// <summary>
    /// One switch controls both directions: encryption of outgoing values in AddField and
    /// decryption of incoming fields in ToData.
    /// </summary>
    private bool applyEncrypt = true;
    
	/// <summary>
	/// Set from the GetVersion reply; it stays empty until a reply with data arrives.
	/// </summary>
	public string IAPKey = string.Empty;
    #endregion

    #region Event
    public static event LoadImageEventHandler loadImageEvent;
    public static event OpponentFoundEventHandler opponentFoundEvent;

    public static event GetServerInfoEventHandler getServerInfoEventHandler;
    public static event GetVersionEventHandler getVersionEvent;
    #endregion

    #region Private functions
    private void AddField(WWWForm form, string key, string value) {
        if (applyEncrypt == true) {
            // Each value gets a leading "M" before encryption, while field keys are sent as plain
            // text.
            value = Encryption.EncryptIt("M" + value);
        }
        form.AddField(key, value);
    }

    private string ToData(string data) {
        if (applyEncrypt == true) {
            data = Encryption.DecryptIt(data);
            // DecryptIt trims only trailing nulls; this loop also removes nulls inside the text,
            // so "ab\0c" becomes "abc".
            if (data.IndexOf('\0') >= 0) {
                string stripped = string.Empty;
                for (int i = 0; i < data.Length; i++) {
                    if (data[i] != 0x00)
                        stripped = stripped + data[i];
                }
                data = stripped;
            }
        }
        return data;
    }
    #endregion

    #region GetServerInfo
    public void GetServerInfo() {
        StartCoroutine(coGetServerInfo());
    }

    IEnumerator coGetServerInfo() {
        WWWForm form = new WWWForm();
        // Every request carries a Mode field that names the server action.
        AddField(form, "Mode", "GetServerInfo");

        byte[] rawData = form.data;
        WWW www = new WWW(Global.URL, rawData);
        yield return www;

        // A reply whose ServerInfo is "SERVERDOWN" reports false, with the server's description,
        // for the ServerDown popup. Any other ServerInfo reports true. A network error or an empty
        // JSON reply reports false with ConnectError.
        if (www.error == null) {
            JsonData json = JsonMapper.ToObject(www.text);
            if (json.Count > 0) {
                string serverInfo = ToData(json["ServerInfo"].ToString());
                string description = ToData(json["Description"].ToString());

                if (serverInfo == "SERVERDOWN") {
                    if (getServerInfoEventHandler != null) getServerInfoEventHandler(false, SystemPopupType.ServerDown, description);
                }
                else {
                    if (getServerInfoEventHandler != null) getServerInfoEventHandler(true, SystemPopupType.ConnectError, string.Empty);
                }
            }
            else {
                if (getServerInfoEventHandler != null) getServerInfoEventHandler(false, SystemPopupType.ConnectError, string.Empty);
            }
        }
        else {
            if (getServerInfoEventHandler != null) getServerInfoEventHandler(false, SystemPopupType.ConnectError, string.Empty);
        }
    }
    #endregion

    #region GetVersion
    public void GetVersion() {
        StartCoroutine(coGetVersion());
    }

    IEnumerator coGetVersion() {
        WWWForm form = new WWWForm();
        AddField(form, "Mode", "GetVersion");
        // Tells the server whether this is the free build, sent as "1" or "0".
        AddField(form, "FV", ((Global.FREE_VERSION == true) ? 1 : 0).ToString());

        byte[] rawData = form.data;
        WWW www = new WWW(Global.URL, rawData);
        yield return www;

        if (www.error == null) {
            JsonData json = JsonMapper.ToObject(www.text);
            // On success IAPKey is set and the event gets the version string. Every other outcome
            // falls through and fires the event with an empty string.
            if (json.Count > 0) {
                string version = ToData(json["Version"].ToString());
                IAPKey = ToData(json["IAPKey"].ToString());

                if (getVersionEvent != null) getVersionEvent(version);
                yield break;
            }
        }

        if (getVersionEvent != null) getVersionEvent(string.Empty);
    }
    #endregion
    
    #region upload to server
    /// <summary>
    /// Sends identity, device details, starting gold and jewel amounts and data size limits, with
    /// the current time for both date fields. On success the first JSON row overwrites
    /// DataManager's user data.
    /// </summary>
    IEnumerator coLoadGameData() {
        WWWForm form = new WWWForm();
        AddField(form, "Mode", "LoadData");
        AddField(form, "LogonDeviceName", SystemInfo.deviceName);
        AddField(form, "LogonDeviceModel", SystemInfo.deviceModel);
        AddField(form, "LogonDeviceType", SystemInfo.deviceType.ToString());
        AddField(form, "InitGold", Global.INIT_GOLD.ToString());
        AddField(form, "InitJewel", Global.INIT_JEWEL.ToString());
        AddField(form, "UserID", DataManager.Instance.GetUserID());
        AddField(form, "UserGID", DataManager.Instance.GetUserGID());
        AddField(form, "UserPortrait", DataManager.Instance.GetUserPortrait());
        AddField(form, "UserName", DataManager.Instance.GetUserName());
        AddField(form, "MaxCharCount", Global.MAX_CHARACTER_DATA.ToString());
        AddField(form, "MaxStatCount", Global.MAX_STAT_DATA.ToString());
        AddField(form, "MaxSkillCount", Global.MAX_SKILL_DATA.ToString());
        AddField(form, "LastLoginDate", Util.Now());
        AddField(form, "LastPvPDate", Util.Now());

        byte[] rawData = form.data;
        WWW www = new WWW(Global.URL, rawData);
        yield return www;

        // A network error only shows a popup; user data is left as it was.
        if (www.error != null) {
            Debug.Log("error");
            Util.ShowPopup(SystemPopupType.ConnectError, string.Empty);
        }
        else {
            JsonData json = JsonMapper.ToObject(www.text);

            // An empty JSON reply is logged and leaves user data unchanged.
            if (json.Count > 0) {
                JsonToUserData(json, DataManager.Instance.userData);
            } else {
                Debug.Log("coLoadGameData() Error!! www.text:" + www.text);
            }
        }
    }

    IEnumerator coInsertCharacterData() {
        yield return null;
    }
    #endregion
    
    public void LoadImage(string url, bool isAlly) {
        StartCoroutine(coLoadImage(url, isAlly));
    }
    
    IEnumerator coLoadImage(string url, bool isAlly) {
        WWW www = new WWW (url);
        yield return www;
		Sprite sprite = null;
		// The image is used only if the download succeeded and is at least 96 by 96. The sprite
		// takes the 96 by 96 region at texture origin 0,0, which Unity counts from the
		// bottom-left.
		if (www.error == null && www.texture.width >= 96 && www.texture.height >= 96)
			sprite = Sprite.Create(www.texture, new Rect(0, 0, 96, 96), Vector2.zero);
		if (sprite != null) {
           if (isAlly) SingletonMono<UIManager>.Instance.portraitAlly.sprite = sprite;
           else SingletonMono<UIManager>.Instance.portraitOpponent.sprite = sprite;
         }
        // The event fires whether or not a sprite was applied, so it signals that the load
        // finished, not that it succeeded.
        if (loadImageEvent != null) loadImageEvent();
    }

    /// <summary>
    /// Reads the first row of the reply and decrypts each field. Numeric fields go through
    /// int.Parse, which throws on non-numeric text. SetData runs last, after every field has been
    /// assigned.
    /// </summary>
    private void JsonToUserData(JsonData json, UserData userData) {
        userData.userID = ToData(json[0]["UserID"].ToString());
        userData.userGID = ToData(json[0]["UserGID"].ToString());
        userData.userName = ToData(json[0]["UserName"].ToString());
        userData.userPortrait = ToData(json[0]["UserPortrait"].ToString());
        userData.currentStage = int.Parse(ToData(json[0]["CurrentStage"].ToString()));
        userData.maxClearStage = int.Parse(ToData(json[0]["MaxClearStage"].ToString()));
        userData.gold = int.Parse(ToData(json[0]["Gold"].ToString()));
        userData.heart = int.Parse(ToData(json[0]["Heart"].ToString()));
        userData.jewel = int.Parse(ToData(json[0]["Jewel"].ToString()));
        userData.heartRegenDate = ToData(json[0]["HeartRegenDate"].ToString());
        userData.slotDataNo = int.Parse(ToData(json[0]["SlotDataNo"].ToString()));
        userData.slotData = ToData(json[0]["SlotData"].ToString());
        userData.charDataNo = int.Parse(ToData(json[0]["CharDataNo"].ToString()));
        userData.charData = ToData(json[0]["CharData"].ToString());
        userData.skillLevelData = ToData(json[0]["SkillLevelData"].ToString());
        userData.statLevelData = ToData(json[0]["StatLevelData"].ToString());
        userData.PvPDataNo = int.Parse(ToData(json[0]["PvPDataNo"].ToString()));
        userData.PvP3Data = ToData(json[0]["PvP3Data"].ToString());
        userData.PvP5Data = ToData(json[0]["PvP5Data"].ToString());
        userData.PvP8Data = ToData(json[0]["PvP8Data"].ToString());
        userData.lastLoginDate = ToData(json[0]["LastLoginDate"].ToString());
        userData.lastPvPDate = ToData(json[0]["LastPvPDate"].ToString());
        // Only "1" counts as reviewed; coSaveGameData writes the flag back as "1" or "0".
        userData.reviewed = (int.Parse(ToData(json[0]["Reviewed"].ToString())) == 1) ? true : false;
        userData.SetData();
    }

    IEnumerator coSearchUser(PvPType pvpType) {
        // The request starts one frame after GetOpponent is called.
        yield return null;
        WWWForm form = new WWWForm();
        AddField(form, "Mode", "FindOpponent");
        AddField(form, "UserID", DataManager.Instance.GetUserID());
        AddField(form, "PvPMode", pvpType.ToString());
        // PVP3 and PVP5 send their own power value; any other mode, including PVP8, sends
        // PvP8Power.
        switch (pvpType) {
            case PvPType.PVP3:
                AddField(form, "BattlePower", DataManager.Instance.userData.PvP3Power.ToString());
                break;
            case PvPType.PVP5:
                AddField(form, "BattlePower", DataManager.Instance.userData.PvP5Power.ToString());
                break;
            default:
                AddField(form, "BattlePower", DataManager.Instance.userData.PvP8Power.ToString());
                break;
        }

        byte[] rawData = form.data;
        WWW www = new WWW(Global.URL, rawData);
        yield return www;

        // Both failure paths fire opponentFoundEvent with null, so listeners have to check for
        // null.
        if (www.error != null) {
            Debug.Log("error:" + www.text);
			if (opponentFoundEvent != null) opponentFoundEvent(null);
        }
        else {
            JsonData json = JsonMapper.ToObject(www.text);
            
            if (json.Count > 0) {
                UserData userData = new UserData();
                // JsonToUserData does not touch isAlly, so this value is still set when SetData
                // runs.
                userData.isAlly = false;
                JsonToUserData(json, userData);

                // The opponent's name is written to the UI before listeners are notified.
                SingletonMono<UIManager>.Instance.opponentName.text = userData.userName;
                
				if (opponentFoundEvent != null) opponentFoundEvent(userData);
            } else {
                Debug.Log("coSearchUser() Error!! www.text:" + www.text);
				if (opponentFoundEvent != null) opponentFoundEvent(null);
            }
        }
    }

    public void GetOpponent(PvPType pvpType) {
        StartCoroutine(coSearchUser(pvpType));
    }

    private void GetPortrait(UserData userData) {
        StartCoroutine(coGetPortrait(userData));
    }

    IEnumerator coGetPortrait(UserData userData) 
    {
        WWW www = new WWW(userData.userPortrait);
        yield return www;
    }

    #region LoadGameData
    public void LoadGameData() {
        StartCoroutine(coLoadGameData());
    }
    #endregion

    #region SaveGameData
    /// <summary>
    /// Stopping the running save means only the latest request keeps running, though a stopped
    /// request may already have been sent.
    /// </summary>
    public void SaveGameData() {
		if (ieSaveGameData != null) {
			StopCoroutine(ieSaveGameData);
			ieSaveGameData = null;
		}

		if (ieSaveGameData == null) {
			ieSaveGameData = coSaveGameData();
			StartCoroutine(ieSaveGameData);
		}
    }

    /// <summary>
    /// StartCoroutine runs this body up to its first yield at once, so every field is read from
    /// DataManager during the SaveGameData call.
    /// </summary>
    IEnumerator coSaveGameData() {
        WWWForm form = new WWWForm();
        AddField(form, "Mode", "SaveData");
        AddField(form, "UserID", DataManager.Instance.GetUserID());
        AddField(form, "UserName", DataManager.Instance.GetUserName());
        AddField(form, "UserPortrait", DataManager.Instance.GetUserPortrait());
        AddField(form, "Gold", DataManager.Instance.GetAsset(AssetType.Gold).ToString());
        AddField(form, "Jewel", DataManager.Instance.GetAsset(AssetType.Jewel).ToString());
        AddField(form, "Heart", DataManager.Instance.GetAsset(AssetType.Heart).ToString());
        AddField(form, "HeartRegenDate", DataManager.Instance.userData.heartRegenDate);
        AddField(form, "CurrentStage", DataManager.Instance.userData.currentStage.ToString());
        AddField(form, "MaxClearStage", DataManager.Instance.userData.maxClearStage.ToString());
        AddField(form, "Reviewed", (DataManager.Instance.userData.reviewed == true) ? "1" : "0");
        AddField(form, "LastPvPDate", DataManager.Instance.userData.lastPvPDate);
        AddField(form, "PvP3Power", DataManager.Instance.userData.PvP3Power.ToString());
        AddField(form, "PvP5Power", DataManager.Instance.userData.PvP5Power.ToString());
        AddField(form, "PvP8Power", DataManager.Instance.userData.PvP8Power.ToString());
        AddField(form, "PvPDataNo", DataManager.Instance.userData.PvPDataNo.ToString());
        AddField(form, "PvP3Data", DataManager.Instance.userData.PvP3Data);
        AddField(form, "PvP5Data", DataManager.Instance.userData.PvP5Data);
        AddField(form, "PvP8Data", DataManager.Instance.userData.PvP8Data);
        AddField(form, "SlotDataNo", DataManager.Instance.userData.slotDataNo.ToString());
        AddField(form, "SlotData", DataManager.Instance.userData.slotData);
        AddField(form, "CharDataNo", DataManager.Instance.userData.charDataNo.ToString());
        AddField(form, "CharData", DataManager.Instance.userData.charData);
        AddField(form, "SkillLevelData", DataManager.Instance.userData.skillLevelData);
        AddField(form, "StatLevelData", DataManager.Instance.userData.statLevelData);
        AddField(form, "LastLoginDate", DataManager.Instance.userData.lastLoginDate);

        byte[] rawData = form.data;
        WWW www = new WWW(Global.URL, rawData);
        yield return www;

		// Cleared before the error check, so a later SaveGameData call will not try to stop a
		// coroutine that has already finished.
		ieSaveGameData = null;
		if (www.error != null) {
			Debug.Log("coSaveGameData() error:" + www.error);
			// On a network error the data is flagged to be saved again; a reply without an error
			// is not inspected.
			DataManager.Instance.userData.SetNeedToSave();
		}
    }
    #endregion
}
