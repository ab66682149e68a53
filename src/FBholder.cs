/*
 * Connects the game to Facebook: it starts the SDK, logs in, shows the player's avatar and first
 * name, lists friends' scores, and sends, lists, accepts and deletes app requests that carry
 * lives. UI buttons call the public methods, which send Graph API calls; the replies arrive in
 * callbacks that clear and rebuild scroll lists from prefab entries and fetch each avatar with a
 * further request. Toggles on list entries fill LifeReqList, SendLifeList and AcceptedLifeList,
 * which SendLifeReq and AcceptReq later read, so the matching query has to run first.
 * ScoresCallback fills friends, which GetIcon reads to put friend badges on level buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class FBholder : MonoBehaviour
{
    public GameObject canv;
    /// <summary>
    /// Set in Awake, so the most recently awakened holder is the one other code reaches.
    /// </summary>
    public static FBholder instance;
    public GameObject UIFBIsLoggedIn;
    public GameObject UIFBNotLoggedIn;
    public GameObject UIFBAvatar;
    public GameObject UIFBUserName;
    /// <summary>
    /// Each of these lists holds parsed reply entries that the callbacks cast to
    /// Dictionary&lt;string, object&gt;.
    /// </summary>
    List<object> scoresList = null;
    List<object> appUsersList = null;
    List<object> appReqsList = null;
    public GameObject ScoreEntryPanel;
    public GameObject ScoreScrollList;
    public GameObject AppUserEntryPanel;
    public GameObject AppUserScrollList;
    public GameObject AppReqEntryPanel;
    public GameObject AppReqScrollList;
    Dictionary<string, string> profile = null;
    /// <summary>
    /// Requests of type FreeLifeReq that the player toggled on, meaning friends who asked for a
    /// life; AcceptReq answers them.
    /// </summary>
    List<AppReq> AcceptedLifeList;
    /// <summary>
    /// Requests of type Life that the player toggled on, meaning lives friends sent; both lists are
    /// rebuilt on each AppRequestsCallback.
    /// </summary>
    List<AppReq> SendLifeList;
    /// <summary>
    /// Ids of the friends toggled on in the request screen; replaced on each AppUsersCallback and
    /// read by SendLifeReq.
    /// </summary>
    List<string> LifeReqList;
    // Profile requests that fail are sent again, at most this many times in all.
    int profileRetries = 3;

    public Text LifeTxt;
    public GameObject requestScreen;
    public GameObject messagesScreen;
    public Sprite empty;
    public bool scoresLoaded;
    /// <summary>
    /// Object id sent with both the ASKFOR and the SEND life requests.
    /// </summary>
    public string LifeObjectId = "YOUR_LIFE_OBJECT_ID";


    /// <summary>
    /// Keyed by user id, with the whole score entry as the value; a repeated id overwrites the
    /// earlier entry.
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> friends = new Dictionary<string, Dictionary<string, object>>();

    void Awake()
    {
        // The canvas carrying the Facebook panels is kept across scene loads.
        DontDestroyOnLoad(canv);
        FBholder.instance = this;
        // SetInit runs when initialization completes, and OnHideUnity runs whenever the SDK hides
        // or shows the game.
        FB.Init(SetInit, OnHideUnity, null);
        LifeTxt.text = PlayerInfo.instance.lives.ToString();
    }

    void SetInit()
    {
        if (FB.IsLoggedIn)
        {
        }
        else
        {

        }
    }
    void Update()
    {
        // The lives label is refreshed every frame, so changes made elsewhere appear without a
        // callback.
        LifeTxt.text = PlayerInfo.instance.lives.ToString();
    }

    public void OnClickFacebook()
    {
        this.DealWithFBMenus(FB.IsLoggedIn);
    }

    /// <summary>
    /// While the SDK covers the game, time scale 0 pauses it; scale 1 resumes it.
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

    public void FBlogin()
    {
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, this.AuthCallback);
    }

    public void OnClickBackProfile()
    {
        UIFBIsLoggedIn.SetActive(false);
    }
    public void OnClickBackRequest()
    {
        requestScreen.SetActive(false);
    }

    public void OnClickBackLogin()
    {
        UIFBNotLoggedIn.SetActive(false);
    }

    public void OnClickBackMesssages()
    {
        messagesScreen.SetActive(false);
    }

    /// <summary>
    /// Used by both the read-permission and the publish-permission logins; it checks FB.IsLoggedIn
    /// rather than the result, so the menus follow the actual login state.
    /// </summary>
    void AuthCallback(IResult result)
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("FB login worked!");
            this.DealWithFBMenus(true);

        }
        else
        {
            Debug.Log("FB Login fail");
            this.DealWithFBMenus(false);
        }
    }

    /// <summary>
    /// The picture request and the name request run in parallel, so their replies can arrive in
    /// either order.
    /// </summary>
    void DealWithFBMenus(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            UIFBIsLoggedIn.SetActive(true);
            UIFBNotLoggedIn.SetActive(false);
            FB.API(Util.GetPictureURL("me", 128, 128), Facebook.Unity.HttpMethod.GET, this.DealWithProfilePicture);
            FB.API("/me?fields=id,first_name", Facebook.Unity.HttpMethod.GET, this.DealWithUserName);
        }
        else
        {
            UIFBIsLoggedIn.SetActive(false);
            UIFBNotLoggedIn.SetActive(true);
        }
    }
    /// <summary>
    /// On error the same request is sent again while profileRetries lasts.
    /// </summary>
    void DealWithProfilePicture(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("problem with getting profile picture");
            // The postfix decrement lets the test see 3, 2 and 1 before reaching 0, and
            // DealWithUserName draws on the same counter.
            if (profileRetries-- > 0)
                FB.API(Util.GetPictureURL("me", 128, 128), Facebook.Unity.HttpMethod.GET, this.DealWithProfilePicture);
            return;
        }
        var profilePic = UIFBAvatar.GetComponent<Image>();
        // The rect matches the 128 by 128 size requested, and the pivot is the bottom-left corner.
        profilePic.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
    }

    void DealWithUserName(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("problem with getting profile picture");
            if (profileRetries-- > 0)
                FB.API("/me?fields=id,first_name", Facebook.Unity.HttpMethod.GET, this.DealWithUserName);
            return;
        }
        // The parsed profile must contain first_name, which the next lines read.
        profile = Util.DeserializeJSONProfile(result.RawResult);

        var nameText = UIFBUserName.GetComponent<Text>();
        nameText.text = "Hello, " + profile["first_name"];
    }

    /// <summary>
    /// Nothing happens when the player is not logged in; otherwise the profile panel is hidden
    /// after logout.
    /// </summary>
    public void Logout()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
            OnClickBackProfile();
        }
    }
    public void ShareWithFriends()
    {
    }

    public void InviteFriends()
    {
        FB.AppRequest("This game is awesome, join me. now.", title: "Invite your friends to join aMax");
    }

    public void QueryScores()
    {
        scoresLoaded = false;
        // scoresLoaded stays false until ScoresCallback has rebuilt the whole list.
        FB.API("/app/scores?fields=score,user.limit(30)", Facebook.Unity.HttpMethod.GET, ScoresCallback);
    }
    public void QueryAppUsers()
    {
        // UpdateFBReqUsers runs before the friends query, whose callback filters on FbReqUsers.
        PlayerInfo.instance.UpdateFBReqUsers();
        requestScreen.SetActive(true);
        Debug.Log("Clicked");
        FB.API("/me/friends?fields=installed,name", Facebook.Unity.HttpMethod.GET, this.AppUsersCallback);
    }
    void AppUsersCallback(IGraphResult result)
    {
        Debug.Log("Friends callback: " + result.RawResult);

        appUsersList = Util.DeserializeScores(result.RawResult);
        // A new list drops any selection made in the previous request screen.
        LifeReqList = new List<string>();
        // Destroy is deferred until the end of the frame, so removing children while iterating the
        // transform does not disturb the loop.
        foreach (Transform child in AppUserScrollList.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (object score in appUsersList)
        {
            var entry = (Dictionary<string, object>)score;
            // Friends already stored in FbReqUsers are not listed, because a life has been asked
            // of them.
            if (!PlayerInfo.instance.FbReqUsers.Keys.ToList().Contains(entry["id"].ToString()))
            {
                GameObject appUserEntry = Instantiate(AppUserEntryPanel);
                appUserEntry.transform.parent = AppUserScrollList.transform;
                var AppUserName = appUserEntry.transform.Find("AppUserName");
                Transform AppUserSelect = appUserEntry.transform.Find("FriendSelect");
                var AppUserNameText = AppUserName.GetComponent<Text>();
                AppUserNameText.text = entry["name"].ToString();
                var AppUserSelectToggle = AppUserSelect.GetComponent<Toggle>();
                // The foreach variable is fresh in each iteration, so every toggle adds or removes
                // its own friend's id.
                AppUserSelectToggle.onValueChanged.AddListener((toggled) =>
                {
                    Debug.Log("CLICKED...");
                    if (toggled)
                    {
                        Debug.Log("add id " + entry["id"].ToString());
                        LifeReqList.Add(entry["id"].ToString());
                    }
                    else
                    {
                        Debug.Log("remove id " + entry["id"].ToString());
                        // RemoveAll also clears duplicates if the same id was added more than
                        // once.
                        LifeReqList.RemoveAll(x => x == entry["id"].ToString());
                    }
                });
                var Mask = appUserEntry.transform.Find("Mask");
                var userRaw = Mask.transform.Find("AppUserAvatar");
                var UserAvatar = userRaw.GetComponent<Image>();
                // Each avatar downloads on its own and appears whenever its reply arrives, after
                // the entry is already shown.
                FB.API(Util.GetPictureURL(entry["id"].ToString(), 128, 128), Facebook.Unity.HttpMethod.GET, delegate (IGraphResult pictureResult)
                {
                    if (pictureResult.Error != null)
                    {
                        Debug.Log(pictureResult.Error);
                    }
                    else
                    {
                        UserAvatar.sprite = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                    }
                });
            }
        }
    }

    void ScoresCallback(IGraphResult result)
    {
        Debug.Log("Scores callback: " + result.RawResult);

        scoresList = Util.DeserializeScores(result.RawResult);

        foreach (Transform child in ScoreScrollList.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (object score in scoresList)
        {
            var entry = (Dictionary<string, object>)score;
            // A score entry holds a nested user dictionary with id and name.
            var user = (Dictionary<string, object>)entry["user"];
            if (friends.ContainsKey(user["id"].ToString()))
            {
                friends[user["id"].ToString()] = entry;
            }
            else
            {
                friends.Add(user["id"].ToString(), entry);
            }

            GameObject scoreEntry = Instantiate(ScoreEntryPanel);
            scoreEntry.transform.parent = ScoreScrollList.transform;
            Transform userNameTransform = scoreEntry.transform.Find("FriendName");
            Transform userScoreTransform = scoreEntry.transform.Find("FriendScore");

            Text userNameText = userNameTransform.GetComponent<Text>();
            Text userScoreText = userScoreTransform.GetComponent<Text>();

            userNameText.text = user["name"].ToString();
            userScoreText.text = entry["score"].ToString();

            var userAvatarRaw = scoreEntry.transform.Find("FriendAvatar");
            var UserAvatar = userAvatarRaw.GetComponent<Image>();

            FB.API(Util.GetPictureURL(user["id"].ToString(), 128, 128), Facebook.Unity.HttpMethod.GET, delegate (IGraphResult pictureResult)
            {
                if (pictureResult.Error != null)
                {
                    Debug.Log(pictureResult.Error);
                }
                else
                {
                    UserAvatar.sprite = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                }

            });

        }
        // Set after the entries exist; their avatars may still be loading.
        scoresLoaded = true;
    }

    /// <summary>
    /// The asset path comes from the current level and stage, so level 2 stage 3 loads
    /// Levels/Level_2_Stage_3.
    /// </summary>
    public void SetScore()
    {
        // Posts the levelScoreNumber of the player's furthest stage, which the stage buttons compare
        // friends' scores with.
        LevelInfo info = Resources.Load("Levels/Level_" + PlayerInfo.instance.currentLevel.ToString() + "_Stage_" + PlayerInfo.instance.currentStage.ToString()) as LevelInfo;
        // The score is sent as a string field in the POST body.
        var scoreData = new Dictionary<string, string>(){{"score",info.levelScoreNumber.ToString()}};
        FB.API("/me/scores", Facebook.Unity.HttpMethod.POST, delegate (IGraphResult result)
        {
            Debug.Log("Score submit result: " + result.RawResult);
        }, scoreData);
    }

    public void SendLifeReq()
    {
        // Without publish_actions the player is asked for that permission, and the send has to be
        // triggered again afterwards.
        if (Facebook.Unity.AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            Debug.Log("===========SENDLIFEREQ=============");
            Debug.Log("Sending life");
            if (LifeReqList.Count > 0)
            {
                // The data value FreeLifeReq is what AppRequestsCallback on the friend's side uses
                // to file this request under SendLifeList.
                FB.AppRequest("Will you Send me a Free Life?", Facebook.Unity.OGActionType.ASKFOR, LifeObjectId, LifeReqList, "FreeLifeReq", "aMax", delegate (IAppRequestResult result)
                {
                    Debug.Log(result.RawResult);
                    appReqsList = Util.DeserializeScores(result.RawResult);
                });
                // Times are stored as soon as the request is issued, without waiting for its
                // reply.
                var reqDT = System.DateTime.Now;
                for (int i = 0; i < LifeReqList.Count; i++)
                {
                    // A friend asked again, for example when the same selection is sent twice,
                    // gets the new time.
                    PlayerInfo.instance.FbReqUsers[LifeReqList[i]] = reqDT.ToString();
                }
                PlayerInfo.instance.UpdateFBReqUsers();
            }
        }
        else
        {
            var perms = new List<string>() { "publish_actions" };
            FB.LogInWithPublishPermissions(perms, this.AuthCallback);
        }
    }

    public void GetAppRequests()
    {
        messagesScreen.SetActive(true);
        // Only requests from yesterday up to now are fetched.
        FB.API("me/apprequests?fields=data,from,to,message,created_time&since=yesterday&until=now", Facebook.Unity.HttpMethod.GET, this.AppRequestsCallback);
    }
    void AppRequestsCallback(IGraphResult result)
    {
        Debug.Log("AppReq callback: " + result.RawResult);
        Debug.Log("===========APPREQCALLBACK=============");

        // Fresh lists drop selections made on the previously shown requests.
        SendLifeList = new List<AppReq>();
        AcceptedLifeList = new List<AppReq>();
        appReqsList = Util.DeserializeScores(result.RawResult);
        Debug.Log("111111111111111");
        if (AppReqScrollList.transform.childCount > 0)
        {
            foreach (Transform child in AppReqScrollList.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        Debug.Log("222222222222222");
        Debug.Log("########" + appReqsList.Count);
        foreach (object appReq in appReqsList)
        {
            var entry = (Dictionary<string, object>)appReq;
            var fromUser = (Dictionary<string, object>)entry["from"];
            var toUser = (Dictionary<string, object>)entry["to"];
            Debug.Log("!!!!!!!!!!!!!!");
            Debug.Log("##############" + fromUser["id"].ToString());
            Debug.Log("^^^^^^^^^^^^^^" + Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
            // Requests the player sent appear in the reply too; keeping only those from other
            // users leaves the received ones.
            if (fromUser["id"].ToString() != Facebook.Unity.AccessToken.CurrentAccessToken.UserId)
            {
                Debug.Log("$$$$$$$$$$$$$$$");
                Debug.Log(">>>>>>>>>>>>1");
                GameObject appReqEntry = Instantiate(AppReqEntryPanel);
                Debug.Log(">>>>>>>>>>>>2");
                appReqEntry.transform.parent = AppReqScrollList.transform;
                Debug.Log(">>>>>>>>>>>>3");
                var AppReqName = appReqEntry.GetComponent<FriendItem>().pName.transform;
                var AppReqMessage = appReqEntry.GetComponent<FriendItem>().message.transform;
                Debug.Log(">>>>>>>>>>>>4");
                Transform AppReqSelect = appReqEntry.transform.Find("FriendSelect");
                Debug.Log(">>>>>>>>>>>>5");
                var AppReqNameText = AppReqName.GetComponent<Text>();
                var AppReqMessageText = AppReqMessage.GetComponent<Text>();

                Debug.Log(">>>>>>>>>>>>6");
                AppReqNameText.text = fromUser["name"].ToString();
                AppReqMessageText.text = entry["message"].ToString();

                Debug.Log(">>>>>>>>>>>>7");
                var AppReqToggle = appReqEntry.GetComponent<FriendItem>().tog;
                Debug.Log("@@@@@@@@@@@@@");
                // Each change builds a new AppReq; toggling off removes by request id from both
                // lists, and types other than FreeLifeReq and Life are never added.
                AppReqToggle.onValueChanged.AddListener((toggled) =>
                {
                    Debug.Log("clicked");
                    var tmpAR = new AppReq();
                    tmpAR.reqId = entry["id"].ToString();
                    // A plain invite has no data field.
                    tmpAR.reqType = entry.ContainsKey("data") ? entry["data"].ToString() : "";
                    tmpAR.senderId = fromUser["id"].ToString();
                    tmpAR.receiverId = toUser["id"].ToString();
                    if (toggled)
                    {
                        if (tmpAR.reqType == "FreeLifeReq")
                        {
                            SendLifeList.Add(tmpAR);
                        }
                        if (tmpAR.reqType == "Life")
                        {
                            AcceptedLifeList.Add(tmpAR);
                        }
                    }
                    else
                    {
                        SendLifeList.RemoveAll(x => x.reqId == entry["id"].ToString());
                        AcceptedLifeList.RemoveAll(x => x.reqId == entry["id"].ToString());
                    }
                    foreach (AppReq ar in SendLifeList)
                    {
                        Debug.Log(ar.reqType + "-" + ar.reqId);
                    }
                    foreach (AppReq ar in AcceptedLifeList)
                    {
                        Debug.Log(ar.reqType + "-" + ar.reqId);
                    }
                });
                var AppReqIcon = appReqEntry.GetComponent<FriendItem>().icon.transform;
                var UserAvatar = AppReqIcon.GetComponent<Image>();
                Debug.Log("*************");
                FB.API(Util.GetPictureURL(fromUser["id"].ToString(), 128, 128), Facebook.Unity.HttpMethod.GET, delegate (IGraphResult pictureResult)
                {
                    // An error or an empty raw reply leaves the icon as it is.
                    if (pictureResult.Error != null || string.IsNullOrEmpty(pictureResult.RawResult))
                    {
                        Debug.Log(pictureResult.Error);
                    }
                    else
                    {
                        UserAvatar.sprite = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                    }

                });
            }
        }
    }
    public void AcceptReq()
    {
        Debug.Log("===========ACCEPTING=============");
        if (Facebook.Unity.AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            // LifeList keeps a reference to this list object, so when GetAppRequests later assigns
            // a new SendLifeList, the callback still deletes the requests that were answered.
            var LifeList = SendLifeList;
            // Every sender gets a life; a sender with two selected requests appears twice.
            var reqInfoAccept = LifeList.Select(a => a.senderId).ToList();
            if (reqInfoAccept.Count > 0)
            {
                Debug.Log("accepting");
                // The data value Life makes the receiver's AppRequestsCallback file this under
                // AcceptedLifeList.
                FB.AppRequest("Enjoy!", Facebook.Unity.OGActionType.SEND, LifeObjectId, reqInfoAccept, "Life", "aMax", delegate (IAppRequestResult result)
                {
                    Debug.Log("!!!!!!!!!!!!" + result.RawResult);
                    // A non-empty reply counts as success, after which each answered request is
                    // deleted and the list is fetched again.
                    if (!string.IsNullOrEmpty(result.RawResult))
                    {
                        Debug.Log("%%%%%%%%%%%%" + LifeList.Count);
                        foreach (AppReq Request in LifeList)
                        {
                            Debug.Log("@@@@@@@@@@" + Request.reqId);
                            FB.API("/" + Request.reqId, Facebook.Unity.HttpMethod.DELETE, delegate (IGraphResult delresult)
                            {
                                Debug.Log(delresult.RawResult);
                            });
                        }
                        GetAppRequests();
                    }
                });
            }
            if (AcceptedLifeList.Count > 0)
            {
                foreach (AppReq Request in AcceptedLifeList)
                {
                    // The first accepted request consumes its life and sets fbLife to 1, so later
                    // entries in the same call are left in place; for example, with fbLife 0 and
                    // three entries, only the first is deleted.
                    if (PlayerInfo.instance.fbLife < 1)
                    {
                        FB.API("/" + Request.reqId, Facebook.Unity.HttpMethod.DELETE, delegate (IGraphResult delresult)
                        {
                            Debug.Log(delresult.RawResult);
                        });
                        PlayerInfo.instance.fbLife = 1;
                        // Removing the sender from FbReqUsers lets that friend appear again in the
                        // request screen, which hides stored ids.
                        PlayerInfo.instance.FbReqUsers.Remove(Request.senderId);
                        PlayerInfo.instance.UpdateFBReqUsers();
                    }
                    GetAppRequests();
                }
            }
        }
        else
        {
            var perms = new List<string>() { "publish_actions" };
            FB.LogInWithPublishPermissions(perms, this.AuthCallback);
        }
    }
    /// <summary>
    /// Returns before any picture callback can run, so the return value is normally empty; the
    /// result reaches the caller through image and friendBadge once the download finishes.
    /// </summary>
    public Sprite GetIcon(int levelNumber, Image image, GameObject friendBadge)
    {
        bool gotit = false;
        Sprite spr = empty;
        foreach (var item in friends)
        {
            // The score field holds a level number here, so a friend whose score is 12 is matched
            // on level button 12; several matches each start a download, and the last one to
            // arrive sets the image.
            if (item.Value.ContainsKey("score") && int.Parse(item.Value["score"].ToString()) == levelNumber)
            {
                FB.API(Util.GetPictureURL(item.Key, 128, 128), Facebook.Unity.HttpMethod.GET, delegate (IGraphResult pictureResult)
                {
                    if (pictureResult.Error != null)
                    {
                        Debug.Log(pictureResult.Error);
                        gotit = false;
                    }
                    else
                    {
                        gotit = true;
                        spr = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                        image.sprite = spr;
                        friendBadge.SetActive(true);
                    }
                });
            }
        }
        if (!gotit)
        {
            return empty;
        }
        return spr;
    }
}
