/*
 * Initializes the Facebook SDK, restores a saved access token from PlayerPrefs, and shows either
 * the login button or the life-request button according to login state. Awake either starts SDK
 * init, whose callback calls Login, or calls Login directly when the SDK is already initialized. A
 * successful login stores the token fields so that a later Login can rebuild the token without
 * prompting. Life requests are sent only to friends who use the app.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Serializable record of a request's sender, receiver, type and id.
/// </summary>
[System.Serializable]
class AppReq
{
    public string senderId;
    public string receiverId;
    public string reqType;
    public string reqId;
}
public class FBManager : MonoBehaviour
{
    /// <summary>
    /// Permissions attached to a token rebuilt from PlayerPrefs; the login call passes its own list
    /// with the same three entries.
    /// </summary>
    private List<string> FBpermissions = new List<string>() { "public_profile", "email", "user_friends" };
    public GameObject FBLoginBtn;
    public GameObject LifeReqBtn;
    void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
            Login();
        }
    }
    void Update()
    {

    }
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            // Continue with Facebook SDK
            Login();
        }
        else { Debug.Log("Failed to Initialize the Facebook SDK"); }
    }
    /// <summary>
    /// Pauses game time while the SDK hides the game and resumes it when the game is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    public void Login()
    {
        // Expiry and last refresh are parsed back from the DateTime ToString text that
        // AuthCallback saved.
        if (PlayerPrefs.HasKey("FBACCESSTOKEN") && PlayerPrefs.HasKey("FBUSERID") && PlayerPrefs.HasKey("FBEXPIRE"))
        {
            AccessToken.CurrentAccessToken = new AccessToken(
               PlayerPrefs.GetString("FBACCESSTOKEN"),
               PlayerPrefs.GetString("FBUSERID"),
               System.DateTime.Parse(PlayerPrefs.GetString("FBEXPIRE")),
               FBpermissions,
               System.DateTime.Parse(PlayerPrefs.GetString("FBLASTREFRESH")));

        }
        // Only one of the two buttons is active at a time: login when logged out, life request
        // when logged in.
        if (FB.IsLoggedIn)
        {
            FBLoginBtn.SetActive(false);
            LifeReqBtn.SetActive(true);
        }
        else
        {
            FBLoginBtn.SetActive(true);
            LifeReqBtn.SetActive(false);
        }
    }
    public void OnClickLogin()
    {
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
    }
    /// <summary>
    /// Runs whether the login succeeded or not; the saved token and the buttons both follow
    /// FB.IsLoggedIn rather than the result object.
    /// </summary>
    void AuthCallback(IResult result)
    {
        if (FB.IsLoggedIn)
        {
            // Persisted so that Login can restore the session on a later run.
            PlayerPrefs.SetString("FBACCESSTOKEN", AccessToken.CurrentAccessToken.TokenString);
            PlayerPrefs.SetString("FBUSERID", AccessToken.CurrentAccessToken.UserId);
            PlayerPrefs.SetString("FBEXPIRE", AccessToken.CurrentAccessToken.ExpirationTime.ToString());
            PlayerPrefs.SetString("FBLASTREFRESH", AccessToken.CurrentAccessToken.LastRefresh.ToString());
            PlayerPrefs.Save();
        }
        if (FB.IsLoggedIn)
        {
            FBLoginBtn.SetActive(false);
            LifeReqBtn.SetActive(true);
        }
        else
        {
            FBLoginBtn.SetActive(true);
            LifeReqBtn.SetActive(false);
        }

    }
    /// <summary>
    /// Asks friends who use the app for a life, with at most three recipients and askfor data
    /// attached; the result is only logged.
    /// </summary>
    public void OnClickAppReuest()
    {

        string message = "Running out of life";
        List<string> filter = new List<string>();
        filter.Add("app_users");
        // Arguments in order: message, no preset recipients, the app_users filter, no exclusions,
        // max recipients 3, the data string, then the title.
        FB.AppRequest(
        message,
        null,
        filter,
        null,
        3,
        "{\"askfor\":\"life\"}",
        "Need Life",
        result =>
        {
            Debug.Log(result.RawResult);
        }
    );

    }
}
