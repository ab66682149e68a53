/*
 * Sends one fixed JSON body that marks a player record as empty to a web endpoint when the scene
 * starts. It then stores whether the request succeeded in a saved flag. Start builds the body,
 * SavePlayerInfo forms the URL, and the POST coroutine sends it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DebugClearData : MonoBehaviour {
    public string pid = "g00000000000000000000";
    public string dbURL = "https://api.example/test/";
    public string apiKey = "YOUR_API_KEY";

    public void Start()
    {
        string data = "{\"Item\":{\"EMPTY\":true}}";
        SavePlayerInfo(pid, data);
    }
    void SavePlayerInfo(string id, string data)
    {
        byte[] body = System.Text.Encoding.ASCII.GetBytes(data.ToCharArray());
        // The id is appended directly, so dbURL needs its trailing slash.
        string url = dbURL + id;
        StartCoroutine(POST(url, body));
    }

    IEnumerator POST(string url, byte[] body)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("x-api-key", apiKey);
        headers.Add("Content-Type", "application/json");

        WWW www = new WWW(url, body, headers);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
            // IS_SAVED becomes 1 on success or 0 on any error, and is written to disk only after
            // the branch.
            PlayerPrefs.SetInt("IS_SAVED", 1);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            PlayerPrefs.SetInt("IS_SAVED", 0);
        }
        PlayerPrefs.Save();
    }
}
