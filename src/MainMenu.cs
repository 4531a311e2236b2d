/*
 * Drives the main menu as a page state machine. Each button handler hides and shows NGUI page
 * objects, fades the sprites in Backgrounds with TweenAlpha and sets CurrentPage, and
 * BackButtonCall reads CurrentPage to undo the step that set it. Facebook sign-in fetches the
 * first name and profile picture, encrypts the name with the Facebook id and sends it to the game
 * server; the server's reply becomes the stored DBUserID, after which challenges are loaded. Start
 * loads the worlds and six themed question lists from DatabaseGetter and restores the sound and
 * vibrate toggles from GameManager. The multiplayer pages share one games grid, which several
 * handlers empty and re-aim before the list is loaded again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using System;
using Facebook.MiniJSON;

/// <summary>
/// Must sit on the same GameObject as a FriendsChallenges component, because AddUser and the
/// page-20 Back branch fetch it with gameObject.GetComponent.
/// </summary>
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Used by position. Index 0 is faded in with the main menu, 2 with the other menu pages and 3
    /// during a practice game, and 4 is faded out when Back leaves page 5, so the list needs at
    /// least five entries.
    /// </summary>
    public List<GameObject> Backgrounds = new List<GameObject>();
    public UITexture testNGUIFriendTexture; // Setting NGUİ Profile Picture

    /// <summary>
    /// Each value stands for the open page: 0 main menu, 1 game select, 2 practice themes, 3
    /// journey worlds, 4 journey levels, 6 practice game, 7 settings, 8 statistics, 9 store, 10
    /// journey questions, 11 journey question in play, 12 win scene, 13 friends list, 20
    /// multiplayer games, 21 game details, 22 multiplayer game and 23 challenge friends. No method
    /// here sets 5, but Back from 5 returns to the levels. Every handler that changes pages must
    /// set this value, since BackButtonCall chooses its branch from it alone.
    /// </summary>
    public int CurrentPage; // Indicate Pages.

    public GameObject Login; // Login Page

    public GameObject Menu; // Options Page

    // Profile texture For Options Page
    public GameObject profileMask;

    public GameObject FacebookSignin; // Facebook Sign in button
    public GameObject FacebookLogOut; // Facebook Logout (profile picture) button
    public GameObject FAcebookLogOutMessage; // Facebook log out Message
    public GameObject SignInText;
    public GameObject loginUserText;

    public GameObject ProfileName; // Profile Label showing login user name on Options page.

    public GameObject GameSelectMenu;
    public GameObject PracticeMode; // Practice Mode Game object
    public GameObject JourneyMode; // Journey Mode Game Object

    public GameObject WorldsScrollBar;

    // Practice and Journey Mode UnLoad
    public GameObject JourneyLevels;
    public GameObject JourneyWorlds;
    public GameObject JourneyInGame;
    public GameObject PracticeThemes;
    public GameObject PracticeInGame;
    public GameObject WinScene;

    public GameObject Settings;
    public GameObject Statistics;
    public GameObject Store;
    public GameObject Friends;
    public GameObject HAMFriends;

    public GameObject JourneyQuestions;
    public GameObject BackButton;
    public GameObject Multiplayer;
    public GameObject MultiplayerGameDetail;
    public GameObject MultiplayerGames;
    public GameObject MultiplayerScoreScene;
    public GameObject StoreManager;
    public GameObject InAppPurchaseM;
    public GameObject MessageCenter;
    public GameObject MultiplayerMessageCenter;
    public GameObject ChallengeMessage;
    public GameObject MultiplayerInGameObject;

    public UISprite SoundButton;
    public UISprite VibrateButton;
    public GameObject TutorialObject;
    public GameObject CreditsObject;

    public GameObject MultiplayerChallengeFriends;

    /// <summary>
    /// Each load assigns a new list object rather than adding to the old one, so a reference taken
    /// earlier keeps the old contents.
    /// </summary>
    public List<WorldInfo> Worlds = new List<WorldInfo>();
    public List<QuestionInfo> QuestionsHistory = new List<QuestionInfo>();
    public List<QuestionInfo> QuestionsScience = new List<QuestionInfo>();
    public List<QuestionInfo> QuestionsArts = new List<QuestionInfo>();
    public List<QuestionInfo> QuestionsSports = new List<QuestionInfo>();
    public List<QuestionInfo> QuestionsLiterature = new List<QuestionInfo>();
    public List<QuestionInfo> QuestionsGeo = new List<QuestionInfo>();

    /// <summary>
    /// These mirror GameManager's saved settings. Start sets them false when the saved setting is
    /// off, and the toggle handlers flip the flag and the saved value together.
    /// </summary>
    public bool Music = true;
    public bool Vibrate = true;

    /*FACEBOOK SIGN IN*/

    void FacebookLoginCall()
    {
        // The callback runs once the dialog closes, whether sign-in succeeded, failed or was
        // cancelled.
        FB.Login("public_profile,user_friends", result =>
        {
            // A failed or cancelled sign-in leaves the menu as it is.
            if (result.Error != null || !FB.IsLoggedIn)
            {
                Util.LogError(result.Error ?? "Sign-in cancelled");
                return;
            }

            // Only the id and first name are requested. first_name becomes the shown profile name
            // and also the start of the text sent to the server.
            FB.API("/me?fields=id,first_name", Facebook.HttpMethod.GET, me =>
            {
                if (me.Error != null)
                {
                    Util.LogError(me.Error);
                    return;
                }
                GameStateManager.Username = (Json.Deserialize(me.Text) as Dictionary<string, object>)["first_name"] as string;
                ProfileName.GetComponent<UILabel>().text = GameStateManager.Username;

                // The plain text joins name and Facebook id with '~': a name N with id 42 gives
                // "N~42". That text is XXTEA-encrypted with enc's key and returned as Base64.
                string encryptedUserText = enc.XxteaEncryptToBase64(GameStateManager.Username + "~" + FB.UserId, enc.XXTEAKey);
                // Base64 can contain '+' and '/', which carry meaning in a URL. They are swapped
                // for '-' and '_' because the text goes into the adduser query string; '=' padding
                // is left as it is.
                encryptedUserText = encryptedUserText.Replace("+", "-");
                encryptedUserText = encryptedUserText.Replace("/", "_");
                // Starting the coroutine by name passes the single string argument. The server
                // reply arrives later, and the menu does not wait for it.
                StartCoroutine("AddUser", encryptedUserText);
            });

            // This request runs alongside the /me request, and each one updates its own part of
            // the UI when it completes. If the picture request fails, the texture is never set.
            LoadPicture(Util.GetPictureURL(FB.UserId, 128, 128), texture =>
            {
                GameStateManager.UserTexture = texture;
                FacebookLogOut.transform.parent.gameObject.GetComponent<UITexture>().mainTexture = texture;
            });

            // Switches to the signed-in menu at once, before the name and picture arrive.
            // FB.IsLoggedIn is known to be true here, so JustEnter shows the logout button and the
            // name label.
            JustEnter();
        });
    }

    /// <summary>
    /// Base address for the server pages; AddUser appends the page name and query.
    /// </summary>
    string url = "https://game-server.example/ham/";
    XxTeaHelper enc = new XxTeaHelper();

    /// <summary>
    /// Asks the game server for the signed-in player's user id (the same one for the same Facebook
    /// id) and keeps it, for the friends, challenges and pushes; then counts the friends' challenges.
    /// </summary>
    IEnumerator AddUser(string s)
    {
        // s must already be the encrypted, character-swapped user text from FacebookLoginCall;
        // nothing further is escaped here.
        string post_url = url + "adduser.php?e=" + s;
        Debug.Log("POST URL : " + post_url);
        WWW data_post = new WWW(post_url);
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return data_post;
        if (data_post.error == null)
        {
            // The reply body is the id as text with trailing newlines trimmed, so "57\n" gives 57.
            // A body that is not a whole number makes int.Parse throw, which ends the coroutine
            // before anything is saved.
            GameManager.instance.DBUserID = int.Parse(data_post.text.Trim('\n'));
            // Stored in PlayerPrefs so the id survives restarts. Save writes it out immediately
            // instead of at quit.
            PlayerPrefs.SetInt("DBUserID", GameManager.instance.DBUserID);
            PlayerPrefs.Save();
            // The challenges are loaded only after the id has been stored, and only on a
            // successful reply.
            gameObject.GetComponent<FriendsChallenges>().GetMyChallenges();
        }
        else
        {
            Debug.Log("Error Adding User");
        }
    }

    /*FACEBOOK LOGOUT*/

    void FacebookLogoutCall()
    {
        // Only shows the confirmation message; FacebookLogoutConfirm does the sign-out.
        FAcebookLogOutMessage.SetActive(true);
    }

    void FacebookLogoutConfirm()
    {
        FB.Logout();
        // The UI reset runs half a second after FB.Logout instead of immediately, and the
        // JustEnter inside it reads FB.IsLoggedIn at that later moment.
        Invoke("FacebookCallInvoke", 0.5f);
    }

    void FacebookCallInvoke()
    {
        FacebookLogOut.transform.parent.gameObject.GetComponent<UITexture>().mainTexture = null; // Removing texture from the profile NGUI
        FacebookSignin.SetActive(true); // Turning on the Sign in button
        FacebookLogOut.SetActive(false); // Turning off the log out button

        // Show message inside sign in button
        SignInText.SetActive(true);
        loginUserText.SetActive(false);
        ProfileName.SetActive(false);

        // When signed out, JustEnter repeats the toggles above. It also hides the login page,
        // shows the menu and fades the menu background in.
        JustEnter();
    }

    /* SOUND AND VIBRATE BUTTONS */

    void SoundButtonCall(GameObject btn)
    {
        // Flips the music flag and the saved setting together. Muting greys the button's parent
        // sprite and changes the icon; unmuting restores a white tint and the sound icon.
        if (Music)
        {
            Debug.Log("SOUND CALL True");
            SoundButton.spriteName = "soundoff";
            SoundButton.transform.parent.gameObject.GetComponent<UISprite>().color = new Color(0.7058824f, 0.7058824f, 0.7058824f, 1f);
            Music = false;
            // GameManager holds the stored setting, and Music only tracks it to decide the next
            // click.
            GameManager.instance.SetAudioSettings(false);
        }
        else
        {
            Debug.Log("SOUND CALL False");
            SoundButton.spriteName = "sound";
            SoundButton.transform.parent.gameObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            Music = true;
            GameManager.instance.SetAudioSettings(true);
        }
    }

    /// <summary>
    /// Works on the clicked button btn rather than the VibrateButton field. btn needs a child named
    /// Icon that has a UISprite.
    /// </summary>
    void VibrationButtonCall(GameObject btn)
    {
        if (Vibrate)
        {
            Debug.Log("Vibrate CALL True");
            btn.transform.FindChild("Icon").gameObject.GetComponent<UISprite>().spriteName = "vibrate-off";
            btn.GetComponent<UISprite>().color = new Color(0.7058824f, 0.7058824f, 0.7058824f, 1f);
            Vibrate = false;
            GameManager.instance.SetVibrateSettings(false);
        }
        else
        {
            Debug.Log("Vibrate CALL False");
            // The device vibrates once only when vibration is being switched on, not when it is
            // switched off.
            Handheld.Vibrate();
            btn.transform.FindChild("Icon").gameObject.GetComponent<UISprite>().spriteName = "vibrate-on";
            btn.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            Vibrate = true;
            GameManager.instance.SetVibrateSettings(true);
        }
    }

    public void getWorlds()
    {
        // Clear empties the old list object before it is replaced, so any other holder of that
        // same list also sees it emptied.
        Worlds.Clear();
        Worlds = DatabaseGetter.getWorlds();
    }

    void Start()
    {
        // Opens an analytics session; OnApplicationPause and OnApplicationQuit close it and reopen
        // it.
        FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
        Debug.Log("Flurry Started");
        
        Debug.Log("Journey Score : " + DatabaseGetter.GetJourneyScore());
        // The flags start true, so only a saved setting of off changes anything here.
        if (!GameManager.instance.GetAudioSettings())
        {
            SoundButton.spriteName = "soundoff";
            Music = false;
        }

        if (!GameManager.instance.GetVibrateSettings())
        {
            VibrateButton.spriteName = "vibrate-off";
            Vibrate = false;
        }
        Debug.Log("ROUNDED " + round(4));
        // With runInBackground off, the app stops updating while it lacks focus.
        Application.runInBackground = false;
        // The journey pages start hidden; JourneyButtonCall shows them.
        JourneyMode.SetActive(false);
        JourneyInGame.SetActive(false);

        Worlds = DatabaseGetter.getWorlds();
        // Theme ids map to lists as 1 History, 2 Geo, 3 Science, 4 Arts, 5 Sports and 6
        // Literature, the same mapping ResetQuestions uses.
        QuestionsHistory = DatabaseGetter.getQuestionsByThemeId(1);
        QuestionsGeo = DatabaseGetter.getQuestionsByThemeId(2);
        QuestionsScience = DatabaseGetter.getQuestionsByThemeId(3);
        QuestionsArts = DatabaseGetter.getQuestionsByThemeId(4);
        QuestionsSports = DatabaseGetter.getQuestionsByThemeId(5);
        QuestionsLiterature = DatabaseGetter.getQuestionsByThemeId(6);
    }

    #region Flurry

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns. Each pause
    /// ends the analytics session and each resume starts a new one.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            FlurryAgent.Instance.onEndSession();
        }
        else
        {
            FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
        }
    }

    /// <summary>
    /// Ends the analytics session when the application exits.
    /// </summary>
    public void OnApplicationQuit()
    {
        FlurryAgent.Instance.onEndSession();
    }
    #endregion

    /// <summary>
    /// Replaces all six theme lists with what the database returns, using the same id mapping as
    /// Start.
    /// </summary>
    public void ResetQuestions()
    {
        QuestionsHistory = DatabaseGetter.getQuestionsByThemeId(1);
        QuestionsGeo = DatabaseGetter.getQuestionsByThemeId(2);
        QuestionsScience = DatabaseGetter.getQuestionsByThemeId(3);
        QuestionsArts = DatabaseGetter.getQuestionsByThemeId(4);
        QuestionsSports = DatabaseGetter.getQuestionsByThemeId(5);
        QuestionsLiterature = DatabaseGetter.getQuestionsByThemeId(6);
    }

    private int round(int i)
    {
        // Rounds down to a multiple of five. For example, 4 / 5 = 0.8, floored to 0, times 5 gives
        // 0; 13 gives 10. Negative input floors away from zero, so -1 gives -5.
        // The floored value is already whole, so CeilToInt only converts the type and never rounds
        // it up.
        return Mathf.CeilToInt(Mathf.Floor(i / 5f) * 5f);
    }

    /// <summary>
    /// Shows the main menu, fading the menu background in and the pages background out over 0.1
    /// seconds. It then shows the sign-in or the sign-out controls according to FB.IsLoggedIn. It
    /// is called after sign-in and after sign-out, and it does not change CurrentPage.
    /// </summary>
    public void JustEnter()
    {
        // With the Else statement, Call should be from Menu button.

        Login.SetActive(false);
        Menu.SetActive(true);
        TweenAlpha.Begin(Backgrounds[2], 0.1f, 0f);
        TweenAlpha.Begin(Backgrounds[0], 0.1f, 1f);

        // For showing Log out or Sign in Button
        if (!FB.IsLoggedIn)
        {
            FacebookSignin.SetActive(true);
            FacebookLogOut.SetActive(false);

            SignInText.SetActive(true);
            loginUserText.SetActive(false);
            ProfileName.SetActive(false);
        }
        else
        {
            FacebookLogOut.SetActive(true);
            FacebookSignin.SetActive(false);

            SignInText.SetActive(false);
            loginUserText.SetActive(true);
            ProfileName.SetActive(true);
        }
    }

    /// <summary>
    /// Reverses JustEnter: shows the login page, hides the menu, back button and sign-in button,
    /// and swaps the two background fades. CurrentPage is left unchanged.
    /// </summary>
    public void GoBackToLoginPage()
    {
        Debug.Log("Go back");
        BackButton.SetActive(false);
        Login.SetActive(true);
        Menu.SetActive(false);
        FacebookSignin.SetActive(false);
        TweenAlpha.Begin(Backgrounds[0], 0.1f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.1f, 1f);
    }

    /// <summary>
    /// Hides go1 before showing go2, so passing the same object for both leaves it active.
    /// </summary>
    void ActivateDual(GameObject go1, GameObject go2)
    {
        go1.SetActive(false);
        go2.SetActive(true);
    }

    /// <summary>
    /// Undoes the step recorded in CurrentPage and sets the value of the page it returns to. A
    /// value with no branch, such as 12, leaves everything as it is. On page 0 it quits, as the
    /// Escape key does in Update.
    /// </summary>
    public void BackButtonCall()
    {
        if (CurrentPage == 0)
        {
            // Application.Quit ends the player in device builds and has no effect in the editor.
            Application.Quit();
        }

        else if (CurrentPage == 1)
        {
            // Game select back to the main menu; the back button is hidden because page 0 has
            // none.
            BackButton.gameObject.SetActive(false);
            CurrentPage = 0;
            Menu.SetActive(true);
            GameSelectMenu.SetActive(false);

            TweenAlpha.Begin(Backgrounds[2], 0.1f, 0f);
            TweenAlpha.Begin(Backgrounds[0], 0.1f, 1f);
        }

        else if (CurrentPage == 2)
        {
            //Sent to Game Select Pages
            CurrentPage = 1;
            PracticeMode.SetActive(false);
            GameSelectMenu.SetActive(true);
        }

        else if (CurrentPage == 3)  //WorldsScrollBar
        {
            //Destroy SpringPanel reposition On journey worlds from wordls to levels

            Destroy(JourneyWorlds.GetComponent<SpringPanel>());
            // Removing any SpringPanel and disabling the scroll view keeps the worlds list from
            // moving while it is hidden. TurnOnWorldScroller enables the scroll view again when
            // the worlds are reopened.
            JourneyWorlds.GetComponent<UIScrollView>().enabled = false;

            CurrentPage = 1;
            GameSelectMenu.SetActive(true);
            JourneyMode.SetActive(false);
        }

        else if (CurrentPage == 4)  //WorldsScrollBar Off & JourneyLevels
        {
            //Coming from Journey Levels
            //Destory all levels and all worlds
            CurrentPage = 3;
            // The worlds are rebuilt from scratch, with UnloadWorld first and then GetWorlds. The
            // scroll view is enabled 0.4 seconds later through Invoke rather than at once.
            WorldsScrollBar.SetActive(true);
            JourneyMode.GetComponent<JourneyMode>().UnloadWorld();
            JourneyMode.GetComponent<JourneyMode>().GetWorlds();
            Invoke("TurnOnWorldScroller", 0.4f);
            JourneyLevels.SetActive(false);
            JourneyWorlds.SetActive(true);
            JourneyMode.SetActive(true);
        }

        else if (CurrentPage == 5)  //PracticeInGame // JourneyInGame
        {
            CurrentPage = 4;
            //Sent to Practice or Journey Themes
            TweenAlpha.Begin(Backgrounds[4], 0.3f, 0f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);

            // Leaving a journey game also hides the win scene, then refreshes and repositions the
            // level list before the levels page is seen.
            JourneyInGame.SetActive(false);
            JourneyLevels.SetActive(true);
            JourneyMode.GetComponent<JourneyMode>().UpdateLevels();
            JourneyMode.GetComponent<JourneyMode>().Reposition();
            WinScene.SetActive(false);
        }

        else if (CurrentPage == 6)  //PracticeInGame
        {
            //Sent to Practice model if in Play mode (question)

            CurrentPage = 2;
            // Fades the practice game background out and the pages background in over 0.3 seconds,
            // reversing PracticeGameStart.
            TweenAlpha.Begin(Backgrounds[3], 0.3f, 0f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
            PracticeMode.SetActive(true);

            PracticeInGame.SetActive(false);
            PracticeThemes.SetActive(true);
        }

        else if (CurrentPage == 7)  //SETTINGS
        {
            //Sent to Main Menu
            CurrentPage = 0;
            // Settings, statistics, friends and store all return to the main menu the same way:
            // back button hidden, menu background faded in, the page hidden and the menu shown.
            BackButton.gameObject.SetActive(false);
            TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
            Settings.SetActive(false);
            Menu.SetActive(true);
        }

        else if (CurrentPage == 8)  //STATS
        {
            //Sent to Main Menu
            CurrentPage = 0;
            BackButton.gameObject.SetActive(false);
            TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
            Statistics.SetActive(false);
            Menu.SetActive(true);
        }

        else if (CurrentPage == 13)  //HAM Friends
        {
            //Sent to Main Menu
            CurrentPage = 0;
            BackButton.gameObject.SetActive(false);
            TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
            HAMFriends.SetActive(false);
            Menu.SetActive(true);
        }

        else if (CurrentPage == 9)  //Store
        {
            //Sent to MAin Menu
            CurrentPage = 0;
            BackButton.gameObject.SetActive(false);
            TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
            Store.SetActive(false);
            Menu.SetActive(true);
        }
        else if (CurrentPage == 10)
        {
            //From Questions to Level Select
            JourneyMode.GetComponent<JourneyMode>().Score = 0;
            // Reverses JourneyGameStart. The running level score resets to 0, the world score
            // header returns, the level score label hides, and the loaded level is unloaded before
            // the levels page shows.
            CurrentPage = 4;
            JourneyMode.GetComponent<JourneyMode>().JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(true);
            JourneyMode.GetComponent<JourneyMode>().JourneyLevelScoreLabel.SetActive(false);
            JourneyMode.GetComponent<JourneyMode>().UnloadLevel();
            JourneyQuestions.SetActive(false);
            JourneyLevels.SetActive(true);
        }

        else if (CurrentPage == 11)
        {
            //Journey In Game Back To Question Page
            CurrentPage = 10;
            // Page 11 only restores the pages background and the back button and records page 10;
            // the question and game objects are left as they are.
            TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
            BackButton.SetActive(true);
        }

        else if (CurrentPage == 20)
        {
            // Leaving the multiplayer list hides the loader and reloads challenges, then empties
            // the games grid and re-aims its scroller.
            LoaderController.TurnOffLoader(gameObject);
            Debug.Log("Test 2");
            gameObject.GetComponent<FriendsChallenges>().GetMyChallenges();
            CurrentPage = 1;
            Multiplayer.SetActive(false);
            GameSelectMenu.SetActive(true);

            // Destroy takes effect at the end of the frame, so the children stay in the transform
            // while this loop walks over it.
            foreach (Transform child in MultiplayerGames.transform.FindChild("InfiniteScroller").transform.FindChild("Grid").transform)
            {
                Destroy(child.gameObject);
            }

            // If the scroller already has a SpringPanel, it gets the target and is re-enabled;
            // otherwise one is added first. Either way the scroller springs to local position (0,
            // -115, 0).
            if (MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>())
            {
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
            }
            else
            {
                MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.AddComponent<SpringPanel>();
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
            }
        }

        else if (CurrentPage == 21)//Multiplayer Game Details To Multiplayer Games
        {

            // The grid was emptied on entering the details page, so GetMyGames refills it here;
            // GetMyHAMFriends is also called.
            CurrentPage = 20;
            Multiplayer.GetComponent<Multiplayer>().GetMyHAMFriends();

            MultiplayerGames.SetActive(true);
            MultiplayerGameDetail.SetActive(false);
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.GetComponent<GamesListPopulator>().GetMyGames();
        }
        else if (CurrentPage == 22) //Multiplayer InGame To MultiplayerGames
        {

            CurrentPage = 20;
            // The game played on the main-menu background; the games list is back on the pages one.
            TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
            TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
            Multiplayer.GetComponent<Multiplayer>().GetMyHAMFriends();

            MultiplayerGames.SetActive(true);
            MultiplayerChallengeFriends.SetActive(false);
            MultiplayerGameDetail.SetActive(false);

            // Clearing the text and running ConvertText leaves the result label empty for the next
            // game.
            MultiplayerScoreScene.GetComponent<MultiplayerScoreScene>().ResultLabel.GetComponent<HAMArabicText>().text = string.Empty;
            MultiplayerScoreScene.GetComponent<MultiplayerScoreScene>().ResultLabel.GetComponent<HAMArabicText>().ConvertText();
            MultiplayerScoreScene.SetActive(false);
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.GetComponent<GamesListPopulator>().GetMyGames();
        }

        else if (CurrentPage == 23) //Multiplayer ChallengeFriends To MultiplayerGames
        {
            // Empties the friends table, which MultiplayerChallengeFriendsCall fills again on the
            // next visit, then resets and reloads the games list as the page-20 branch does.
            CurrentPage = 20;

            foreach (Transform child in MultiplayerChallengeFriends.transform.FindChild("HAMFriendsScroll").transform.FindChild("Table"))
            {
                Destroy(child.gameObject);
            }

            Multiplayer.GetComponent<Multiplayer>().GetMyHAMFriends();
            if (MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>())
            {
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
            }
            else
            {
                MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.AddComponent<SpringPanel>();
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
                MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
            }

            MultiplayerChallengeFriends.SetActive(false);
            MultiplayerGames.SetActive(true);
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.GetComponent<GamesListPopulator>().GetMyGames();
        }
    }

    /// <summary>
    /// Called by name through Invoke 0.4 seconds after a worlds page opens, while
    /// TurnOffWorldScroller below is called directly.
    /// </summary>
    private void TurnOnWorldScroller()
    {
        JourneyWorlds.GetComponent<UIScrollView>().enabled = true;
    }
    private void TurnOffWorldScroller()
    {
        JourneyWorlds.GetComponent<UIScrollView>().enabled = false;
    }

    /// <summary>
    /// Hides the loader, empties and re-aims the games list, then lets MultiplayerButtonCall reload
    /// it. A signed-out player gets the sign-in message instead.
    /// </summary>
    public void RefreshGames()
    {
        LoaderController.TurnOffLoader(gameObject);
        foreach (Transform child in MultiplayerGames.transform.FindChild("InfiniteScroller").transform.FindChild("Grid").transform)
        {
            Destroy(child.gameObject);
        }

        Multiplayer.GetComponent<Multiplayer>().GetMyHAMFriends();
        if (MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>())
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.AddComponent<SpringPanel>();
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }

        MultiplayerButtonCall();
    }

    /// <summary>
    /// Static, so it can be passed as a callback without an instance; it only stores the texture in
    /// GameStateManager.
    /// </summary>
    public static void FriendPictureCallback(Texture texture)
    {
        GameStateManager.FriendTexture = texture;
    }

    /// <summary>
    /// From the main menu to game select: page 1, back button shown, menu background faded out.
    /// </summary>
    public void PlayButtonPress()
    {
        CurrentPage = 1;
        Menu.SetActive(false);
        GameSelectMenu.SetActive(true);
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);

        BackButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shape of the callback LoadPicture passes the downloaded texture to.
    /// </summary>
    public delegate void LoadPictureCallback(Texture texture);

    IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);

        yield return www;

        callback(www.texture);
    }

    /// <summary>
    /// Works in two steps. The Graph API call on url returns JSON holding the image location, which
    /// Util.DeserializePictureURLString extracts, and the coroutine then downloads that image. On
    /// an API error the callback is never called.
    /// </summary>
    public void LoadPicture(string url, LoadPictureCallback callback)
    {
        FB.API(
            url,
            Facebook.HttpMethod.GET,
            result =>
            {
                if (result.Error != null)
                {
                    Util.LogError(result.Error);
                    return;
                }

                var imageUrl = Util.DeserializePictureURLString(result.Text);

                StartCoroutine(LoadPictureEnumerator(imageUrl, callback));
            });
    }

    public void PracticeButtonCall()
    {
        // Page 2; the page-2 branch of BackButtonCall reverses each step.
        CurrentPage = 2;
        GameSelectMenu.SetActive(false);
        PracticeMode.SetActive(true);
    }

    /// <summary>
    /// Opens the journey worlds at page 3. The world score header is shown, the worlds panel is set
    /// fully opaque, and the scroll view is enabled after 0.4 seconds.
    /// </summary>
    public void JourneyButtonCall()
    {
        WorldsScrollBar.SetActive(true);
        CurrentPage = 3;
        Debug.Log("Current Page : WORLDS " + CurrentPage);
        JourneyMode.GetComponent<JourneyMode>().JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(true);
        JourneyMode.SetActive(true);
        JourneyWorlds.SetActive(true);
        JourneyWorlds.GetComponent<UIPanel>().alpha = 1f;
        Invoke("TurnOnWorldScroller", 0.4f);
        GameSelectMenu.SetActive(false);
    }


    ////PRACTICE START
    public void PracticeGameStart()
    {
        // Page 6 with the practice game background; the page-6 branch of BackButtonCall reverses
        // every step.
        CurrentPage = 6;
        PracticeThemes.SetActive(false);
        PracticeInGame.SetActive(true);
        TweenAlpha.Begin(Backgrounds[3], 0.3f, 1f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
    }

    //JOURNEY WORLD SECTIONS

    public void LoadLevels()
    {
        // Page 4. The worlds and their scroll bar are hidden, and the worlds scroll view is turned
        // off at once, with no delay.
        WorldsScrollBar.SetActive(false);
        CurrentPage = 4;
        Debug.Log("Current Page : Levels " + CurrentPage);
        TurnOffWorldScroller();
        JourneyWorlds.SetActive(false);
        JourneyLevels.SetActive(true);
    }

    //JOURNEY START
    public void JourneyGameStart()
    {
        // Page 10. The world score header hides and the level score label shows, reset to "0".
        // That label is found through the child names JourneyLevelScore and then
        // JourneyLevelScoreLabel, so renaming those children breaks the lookup.
        CurrentPage = 10;
        JourneyMode.GetComponent<JourneyMode>().JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(false);
        JourneyMode.GetComponent<JourneyMode>().JourneyLevelScoreLabel.SetActive(true);
        JourneyMode.GetComponent<JourneyMode>().JourneyLevelScoreLabel.transform.FindChild("JourneyLevelScore").transform.FindChild("JourneyLevelScoreLabel").gameObject.GetComponent<UILabel>().text = "0";
        Debug.Log("Current Page : " + CurrentPage);
        JourneyLevels.SetActive(false);
        JourneyQuestions.SetActive(true);
    }

    public void JourneyQuestionStart()
    {
        // Page 11. The questions give way to the game on the main menu background, and the back
        // button is hidden while a question is in play.
        CurrentPage = 11;
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
        BackButton.SetActive(false);
        JourneyQuestions.SetActive(false);
        JourneyInGame.SetActive(true);
    }


    //SETTINGS BUTTON

    /********************THIS IS CALLED WHEN YOU CLICK THE SETTINGS BUTTON IN MAIN MENU TO GO TO SETTINGS*****************/

    public void SettingsButtonCall()
    {
        // Page 7, left through the shared main-menu branch in BackButtonCall.
        BackButton.gameObject.SetActive(true);
        CurrentPage = 7;
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
        Menu.SetActive(false);
        Settings.SetActive(true);
    }

    /// <summary>
    /// A signed-in player gets the Facebook app request dialog with the given message and title;
    /// anyone else sees the sign-in message page. CurrentPage is not changed.
    /// </summary>
    public void FriendsButtonCall()
    {
        if (FB.IsLoggedIn)
        {
            FacebookDelegate callback = appRequestCallback;
            FB.AppRequest(
    message: "Check out Haram Al Maarifa!",
    callback: callback,
    title: "Check out Haram Al Maarifa!");
        }
        else
        {
            Debug.Log("Not signed in");
            MultiplayerMessageCenter.SetActive(true);
        }
    }

    /// <summary>
    /// Logs the dialog outcome from the result JSON. A cancelled key is checked first, then a
    /// request key; with neither key, only the first log line appears.
    /// </summary>
    void appRequestCallback(FBResult result)
    {
        Util.Log("appRequestCallback");

        if (result != null)
        {
            var resultDict = Json.Deserialize(result.Text) as Dictionary<string, object>;
            object obj = 0;
            if (resultDict.TryGetValue("cancelled", out obj))
            {
                Util.Log("Request cancelled");
            }
            else if (resultDict.TryGetValue("request", out obj))
            {
                Util.Log("Request sent");
            }
        }
    }

    public void HAMFriendsButtonCall()
    {
        BackButton.gameObject.SetActive(true);
        // Page 13, left through the same branch as settings.
        CurrentPage = 13;
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
        Menu.SetActive(false);
        HAMFriends.SetActive(true);
    }

    /********************THIS IS CALLED WHEN YOU CLICK THE STATISTICS BUTTON IN MAIN MENU TO GO TO STATS*****************/
    public void StatisticsButtonCall()
    {
        BackButton.gameObject.SetActive(true);
        // Page 8, left through the same branch as settings.
        CurrentPage = 8;
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
        Menu.SetActive(false);
        Statistics.SetActive(true);
    }

    /// <summary>
    /// Opens the store over the journey pages with no background fade and turns the loader on. Back
    /// from page 9 goes to the main menu, not back to the worlds.
    /// </summary>
    public void OpenStoreFromWorlds()
    {
        Debug.Log("Open Store From Worlds");
        Store.SetActive(true);
        BackButton.gameObject.SetActive(true);
        CurrentPage = 9;
        JourneyMode.SetActive(false);

        LoaderController.TurnOnLoader();
    }
    /********************THIS IS CALLED WHEN YOU CLICK THE STORE BUTTON IN MAIN MENU TO GO TO STORE*****************/
    public void StoreButtonCall()
    {
        BackButton.gameObject.SetActive(true);
        // Page 9. The loader is turned on before the store page is activated.
        CurrentPage = 9;
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
        Menu.SetActive(false);

        LoaderController.TurnOnLoader();

        Store.SetActive(true);
    }

    /*Journey WinScene Back Buttons*/

    public void OpenWinScene()
    {
        // Only records page 12. BackButtonCall has no branch for it, so Back does nothing until
        // one of the three win scene handlers sets another page.
        CurrentPage = 12;
    }

    public void MainMenuFromWinScene()
    {
        // Hides the whole journey stack, rebuilds the worlds and restores the score labels. It
        // records page 1 with the menu shown and the back button on, so Back then runs the page-1
        // branch, which hides the back button and shows the menu again.
        WinScene.SetActive(false);

        JourneyLevels.SetActive(false);
        JourneyWorlds.SetActive(false);

        JourneyMode.SetActive(false);
        TurnOffWorldScroller();
        CurrentPage = 1;
        Menu.SetActive(true);
        BackButton.SetActive(true);

        JourneyMode.GetComponent<JourneyMode>().UnloadWorld();
        JourneyMode.GetComponent<JourneyMode>().GetWorlds();   // Get Worlds again

        JourneyMode.GetComponent<JourneyMode>().JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(true);
        JourneyMode.GetComponent<JourneyMode>().JourneyLevelScoreLabel.SetActive(false);

        Invoke("TurnOnWorldScroller", 0.4f);
    }

    public void GoToLevelsFromWinScene()
    {
        // Only sets page 4, the back button and the two score labels; the levels page itself is
        // not toggled here.
        CurrentPage = 4;
        BackButton.SetActive(true);

        JourneyMode.GetComponent<JourneyMode>().JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(true);
        JourneyMode.GetComponent<JourneyMode>().JourneyLevelScoreLabel.SetActive(false);
    }

    public void GoToWorldsFromWinScene()
    {
        // Page 3. The worlds are rebuilt with UnloadWorld and then GetWorlds, and the grid is
        // repositioned. The scroll view is turned off now and on again after 0.4 seconds.
        CurrentPage = 3;
        TurnOffWorldScroller();
        BackButton.SetActive(true);
        WorldsScrollBar.SetActive(true);
        JourneyWorlds.SetActive(true);
        JourneyMode.GetComponent<JourneyMode>().UnloadWorld();
        JourneyMode.GetComponent<JourneyMode>().GetWorlds();   // Get Worlds again
        JourneyWorlds.GetComponent<UIGrid>().Reposition();
        JourneyMode.GetComponent<JourneyMode>().JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(true);
        JourneyMode.GetComponent<JourneyMode>().JourneyLevelScoreLabel.SetActive(false);

        Invoke("TurnOnWorldScroller", 0.4f);
    }


    //Multiplayer & HAM FRIENDS
    public void MultiplayerButtonCall()
    {
        // Signed in: page 20, the multiplayer page shown and the games loaded. Signed out:
        // CurrentPage is unchanged, and the sign-in message text is converted before the message
        // is shown.
        if (FB.IsLoggedIn)
        {
            CurrentPage = 20;
            //Multiplayer
            Multiplayer.SetActive(true);
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.GetComponent<GamesListPopulator>().GetMyGames();
            GameSelectMenu.SetActive(false);
        }
        else
        {
            Debug.Log("Need to sign in");
            MultiplayerMessageCenter.transform.FindChild("Text").gameObject.GetComponent<HAMArabicText>().ConvertText();
            MultiplayerMessageCenter.SetActive(true);
        }
    }

    //Sent to multiplayer Game Details
    public void MultiplayerGameDetailsCall()
    {
        // Page 21. The games grid is emptied and its scroller re-aimed as the list hides, which is
        // why the page-21 Back branch calls GetMyGames to refill it.
        CurrentPage = 21;
        Debug.Log("CurrentPage = 21");
        MultiplayerGames.SetActive(false);
        MultiplayerGameDetail.SetActive(true);
        foreach (Transform child in MultiplayerGames.transform.FindChild("InfiniteScroller").transform.FindChild("Grid").transform)
        {
            Destroy(child.gameObject);
        }

        if (MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>())
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.AddComponent<SpringPanel>();
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }
    }





    public void MultiplayerInGame()
    {
        // Page 22 from the list or challenge pages. All three multiplayer pages hide, the main
        // menu background returns, and both the games grid and the friends table are emptied.
        CurrentPage = 22;
        Debug.Log("CurrentPage = 22");
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
        MultiplayerGameDetail.SetActive(false);
        MultiplayerChallengeFriends.SetActive(false);
        MultiplayerGames.SetActive(false);

        foreach (Transform child in MultiplayerGames.transform.FindChild("InfiniteScroller").transform.FindChild("Grid").transform)
        {
            Destroy(child.gameObject);
        }

        if (MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>())
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.AddComponent<SpringPanel>();
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }

        foreach (Transform child in MultiplayerChallengeFriends.transform.FindChild("HAMFriendsScroll").transform.FindChild("Table"))
        {
            Destroy(child.gameObject);
        }
    }

    public void MultiplayerInGameFromAnywhere()
    {
        // Does the same as MultiplayerInGame, but first hides the menu, journey, settings,
        // statistics and store pages and the tutorial and credits, so it can be called from any
        // page. It also turns on Multiplayer and its in-game object.
        CurrentPage = 22;
        Debug.Log("CurrentPage = 22");
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
        MultiplayerGameDetail.SetActive(false);
        MultiplayerChallengeFriends.SetActive(false);
        MultiplayerGames.SetActive(false);
        /*TurningAllOtherPAGEOFF*/
        Menu.SetActive(false);
        GameSelectMenu.SetActive(false);
        MultiplayerScoreScene.SetActive(false);
        MultiplayerChallengeFriends.SetActive(false);
        MultiplayerGames.SetActive(false);
        JourneyMode.SetActive(false);
        JourneyInGame.SetActive(false);
        Settings.SetActive(false);
        Statistics.SetActive(false);
        Store.SetActive(false);
        JourneyLevels.SetActive(false);
        Settings.SetActive(false);
        /*SETTING THE PAGE VALUES*/
        Multiplayer.SetActive(true);
        MultiplayerInGameObject.SetActive(true);
        /*TURNING ON TUTORIAL AND CREDITS OFF*/
        TutorialObject.SetActive(false);
        CreditsObject.SetActive(false);
        /*RESET UP MULTIPLAYER*/
        foreach (Transform child in MultiplayerGames.transform.FindChild("InfiniteScroller").transform.FindChild("Grid").transform)
        {
            Destroy(child.gameObject);
        }

        if (MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>())
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }
        else
        {
            MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.AddComponent<SpringPanel>();
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().target = new Vector3(0f, -115f, 0f);
            MultiplayerGames.transform.FindChild("InfiniteScroller").GetComponent<SpringPanel>().enabled = true;
        }

        foreach (Transform child in MultiplayerChallengeFriends.transform.FindChild("HAMFriendsScroll").transform.FindChild("Table"))
        {
            Destroy(child.gameObject);
        }
    }

    public void MultiplayerInGame2()
    {
        // Page 22 from the score scene: only the score scene and the games list hide, and nothing
        // is emptied.
        CurrentPage = 22;
        Debug.Log("CurrentPage = 22");
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 1f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 0f);
        MultiplayerScoreScene.SetActive(false);
        MultiplayerGames.SetActive(false);
    }


    public void MultiplayerChallengeFriendsCall()
    {
        // Page 23. HamFriends.GetMyHAMFriends fills the friends table and the games list hides;
        // Back from 23 empties the table again.
        CurrentPage = 23;
        Debug.Log("CurrentPage = 23");
        MultiplayerChallengeFriends.SetActive(true);
        MultiplayerChallengeFriends.transform.FindChild("HAMFriendsScroll").gameObject.GetComponent<HamFriends>().GetMyHAMFriends();
        MultiplayerGames.SetActive(false);
    }

    /// <summary>
    /// Swaps the backgrounds only; CurrentPage and the pages stay as they are.
    /// </summary>
    public void SwitchBackgroundQuestions()
    {
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);
    }

    void OpenChallenges()
    {
        Debug.Log("Open Challenges");
        // Opens the multiplayer games list straight from the main menu at page 20, with the back
        // button on and the pages background faded in.
        CurrentPage = 20;

        Menu.SetActive(false);
        GameSelectMenu.SetActive(true);
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0f);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1f);

        BackButton.gameObject.SetActive(true);
        Multiplayer.SetActive(true);

        MultiplayerGames.transform.FindChild("InfiniteScroller").gameObject.GetComponent<GamesListPopulator>().GetMyGames();
        GameSelectMenu.SetActive(false);
    }

    void OnGUI()
    {
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, and Unity maps the Android back key to
        // Escape. Only page 0 reacts here, quitting as BackButtonCall does.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (CurrentPage == 0)
            { Application.Quit(); }
        }
    }
}
