/*
 * Starts a multiplayer game against a chosen friend. It reads the opponent from the clicked
 * button's parent and joins a request with '~'. It XXTEA-encrypts the request to Base64 with
 * URL-safe characters and calls the challenge endpoint in a coroutine. A reply with status 1 fills
 * the shared MultiplayerGameplay with questions, date and game ID, switches the menu into the game
 * and then chains a push request. Status 2 shows a pending-game message. The loader turned on at
 * the start is turned off for status 1, status 2 and network errors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ChallengeFriend : MonoBehaviour {

    public MultiplayerGameplay mGameplay;
    public GameObject BackButton;
    public GameObject GamePage;
    public GameObject ChallengeFriends;
    public MainMenu mMenu;
    public bool StartNewGame = false;
    public MultiplayerScoreScene mpScore;

    private string opponentId;
    private string opponentName;
    private string opponentFacebookId;

    string url = "https://gameserver.example/ham/";
    XxTeaHelper enc = new XxTeaHelper();

    void Start()
    {

    }

    /// <summary>
    /// go must be a child of an object carrying MultiplayerHAMFriend; the opponent values are kept
    /// in fields because Game reads opponentFacebookId again after the request returns.
    /// </summary>
    public void SendChallengeFriend(GameObject go)
    {
        LoaderController.TurnOnLoader();
        opponentId = go.transform.parent.gameObject.GetComponent<MultiplayerHAMFriend>().UserId.ToString();
        opponentName = go.transform.parent.gameObject.GetComponent<MultiplayerHAMFriend>().UserName.ToString();
        opponentFacebookId = go.transform.parent.gameObject.GetComponent<MultiplayerHAMFriend>().UserFacebookId.ToString();

        // Field order is own username, FB.UserId, opponent name, opponent's UserFacebookId, then
        // the stored DB user ID, all joined by '~'.
        string sendMsg = GameStateManager.Username + "~" + FB.UserId + "~" + opponentName + "~" + opponentFacebookId + "~" + GameManager.instance.DBUserID.ToString();
        Debug.Log("CHALLENGE FRIEND " + sendMsg);
        string encryptedText = enc.XxteaEncryptToBase64(sendMsg, enc.XXTEAKey);
        Debug.Log("Encrypted Text : " + encryptedText);
        // Standard Base64 may contain '+' and '/', which carry meaning in a URL query; they are
        // swapped for '-' and '_', while '=' padding is left as is.
        encryptedText = encryptedText.Replace("+","-");
        encryptedText = encryptedText.Replace("/","_");

        // Starting the coroutine by name passes the encoded text as Game's single argument.
        StartCoroutine("Game", encryptedText);
    }

    public void CreateChallengeGame()
    {
    }


    /// <summary>
    /// Expects a comma-separated reply whose field 0 is a status code; for status 1, fields 1 to 3
    /// hold the '|'-joined questions, the creation date and the game ID, e.g. "1,a|b|c,d,42" gives
    /// three questions and game ID 42.
    /// </summary>
    IEnumerator Game(string s)
    {
        string post_url = url + "challengefriend.php?e=" + s;
        Debug.Log("POST URL : " + post_url);
        WWW data_post = new WWW(post_url);
        yield return data_post;

        //Variables
        string gameID = string.Empty;
        string GameP1Name = string.Empty;
        string GameP1 = string.Empty;
        string questions = string.Empty;
        List<string> questionsList = new List<string>();
        string date = string.Empty;
        
        if (data_post.error == null)
        {
            string responseData = data_post.text;
            // Only '\n' characters at either end are removed before splitting.
            responseData = responseData.Trim(new char[] {'\n'});
            Debug.Log(responseData);
            string[] GameInfo = responseData.Split(new char[] { ',' });
            
            if (GameInfo.Length > 0)
            {
                gameID = GameInfo[0];
            }
            else { gameID = string.Empty; }


            switch (GameInfo[0])
            {
                case "1":
                    Debug.Log("return is 1");
                    questions = GameInfo[1];
                    questionsList = questions.Split(new char[] { '|' }).ToList<string>();
                    mGameplay.questions = questionsList;
                    date = GameInfo[2];
                    Debug.Log(questions);

                    // The loader stays visible for this three-second pause before the game view
                    // opens.
                    yield return new WaitForSeconds(3f);
                    LoaderController.TurnOffLoader(this.gameObject);
                    Debug.Log("Date Created : " + date);

                    BackButton.SetActive(false);

                    mGameplay.gameObject.SetActive(true);
                    mGameplay.isBOT = false;
                    mGameplay.Player2FacebookId = opponentFacebookId;
                    mGameplay.GetPlayer2Thumbnail();

                    // The challenger is player 1; GetChallengeGame sets 2 for the side that
                    // accepts.
                    mGameplay.CurrentPlayer = 1;
                    mGameplay.GameDateCreated = date;
                    // int.Parse throws on a non-numeric fourth field, ending the coroutine before
                    // the menu switch and the push.
                    mGameplay.CurrentGameId = int.Parse(GameInfo[3]);
                    // The first question is requested only after the question list, opponent and
                    // game ID are in place, using mGameplay's current question index.
                    mGameplay.GetQuestion(mGameplay.currentQuestion);

                    mMenu.MultiplayerInGame();
                    GamePage.SetActive(false);
                    // The push payload is the opponent's id and the new game ID joined by '~';
                    // SendPushRoutine then appends the own DB user ID.
                    SendPush(opponentFacebookId + "~" + GameInfo[3]);
                    break;

                case "2":
                    Debug.Log("return is 2, You already have a game pending with this Friend");
                    // HAMArabicText only writes its text into the UILabel in Start or ConvertText,
                    // so ConvertText must follow the assignment for the new message to appear.
                    mMenu.MessageCenter.transform.FindChild("Text").gameObject.GetComponent<HAMArabicText>().text = "لديك مباراة قائمة مع هذا اللاعب";
                    mMenu.MessageCenter.transform.FindChild("Text").gameObject.GetComponent<HAMArabicText>().ConvertText();
                    mMenu.MessageCenter.SetActive(true);
                    LoaderController.TurnOffLoader(this.gameObject);
                    break;

                default:
                    break;
            }

        }
        else
        {
            // On a transport error the loader is hidden and the loader controller's
            // connection-problem object is shown instead.
            Debug.Log("WWW Error: " + data_post.error);
            LoaderController.TurnOffLoader(this.gameObject);
            LoaderController.instance.ConnectionProblem.SetActive(true);
        }

    }

    public void SendPush(string s)
    {
        StartCoroutine("SendPushRoutine", s);
    }

    /// <summary>
    /// Encrypts and URL-adjusts the payload as SendChallengeFriend does, then starts
    /// SendPushRequest and ends on the next frame without waiting for it.
    /// </summary>
    public IEnumerator SendPushRoutine(string s)
    {
        string stringToEncrypt = s + "~" + GameManager.instance.DBUserID.ToString();
        Debug.Log("String to Encrypt : " + stringToEncrypt);
        string encryptedUserText = enc.XxteaEncryptToBase64(stringToEncrypt, enc.XXTEAKey);
        Debug.Log("Encrypted Text : " + encryptedUserText);
        encryptedUserText = encryptedUserText.Replace("+", "-");
        encryptedUserText = encryptedUserText.Replace("/", "_");

        StartCoroutine("SendPushRequest", encryptedUserText);

        yield return null;
    }

    /// <summary>
    /// Calls simplepush.php with the encoded payload, and only success or failure is logged.
    /// </summary>
    IEnumerator SendPushRequest(string s)
    {
        Debug.Log("Sending Push Notification");
        string post_url = url + "simplepush.php?e=" + s;
        Debug.Log("POST URL : " + post_url);
        WWW data_post = new WWW(post_url);
        yield return data_post;

        if (data_post.error == null)
        {
            string responseData = data_post.text;
            responseData = responseData.Trim(new char[] { '\n' });
            Debug.Log("Push Sent");
            string[] GameInfo = responseData.Split(new char[] { ',' });

        }
        else
        {
            Debug.Log("Error Pushing Notification");
        }

    }
  

}
