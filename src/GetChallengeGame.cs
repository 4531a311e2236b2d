/*
 * Handles a challenge received from a friend. StartChallenge shows a prompt with the challenger's
 * name and stores the chosen game object on it. Accepting fills the shared MultiplayerGameplay as
 * player 2, opens the game and then sends an update request. Rejecting shows the loader and sends
 * a cancel request, refreshing the menu's games on success. Each request XXTEA-encrypts the game
 * ID, makes the Base64 URL-safe and calls its endpoint from a chained coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;


public class GetChallengeGame : MonoBehaviour {

    public MultiplayerGameplay mGameplay;
    public GameObject BackButton;
    public GameObject GamePage;
    public GameObject ChallengeFriends;
    public MainMenu mMenu;
    public bool StartNewGame = false;

    private string opponentId;
    private string opponentName;
    private string opponentFacebookId;
    /// <summary>
    /// Must carry a ChallengeMessage component and a child named "Name" with HAMArabicText.
    /// </summary>
    public GameObject ChallengeMessage;
    string url = "https://gameserver.example/ham/";
    XxTeaHelper enc = new XxTeaHelper();
    List<string> questionsList = new List<string>();

    void Start()
    {
    
    }

    /// <summary>
    /// go is the list item holding MultiplayerGame; it is kept on the prompt so accept or reject
    /// can reach the same game later.
    /// </summary>
    public void StartChallenge(GameObject go)
    {
        ChallengeMessage.SetActive(true);
        ChallengeMessage.transform.FindChild("Name").gameObject.GetComponent<HAMArabicText>().text = go.GetComponent<MultiplayerGame>().GameP1Name;
        ChallengeMessage.transform.FindChild("Name").gameObject.GetComponent<HAMArabicText>().ConvertText();
        ChallengeMessage.GetComponent<ChallengeMessage>().ChallengeGame = go;
    }

    /// <summary>
    /// go must sit two levels below the prompt, whose ChallengeMessage.ChallengeGame leads back to
    /// the item stored by StartChallenge.
    /// </summary>
    void StartChallengeAccept(GameObject go)
    {
        MultiplayerGame mpGame = go.transform.parent.transform.parent.gameObject.GetComponent<ChallengeMessage>().ChallengeGame.GetComponent<MultiplayerGame>();

        // The accepting side is player 2, and the opponent shown is GameP1 from the game record.
        mGameplay.CurrentPlayer = 2;
        mGameplay.GameDateCreated = mpGame.dateCreated;
        // A questions string such as "a|b|c" becomes a new three-item list that replaces the
        // field's earlier contents.
        questionsList = mpGame.questions.Split(new char[] { '|' }).ToList<string>();
        mGameplay.questions = questionsList;
        mGameplay.gameObject.SetActive(true);
        // Unlike ChallengeFriend, the first question is requested before CurrentGameId and the
        // opponent fields are assigned.
        mGameplay.GetQuestion(mGameplay.currentQuestion);
        mGameplay.CurrentGameId = mpGame.GameId;
        mGameplay.isBOT = false;
        mGameplay.Player2FacebookId = mpGame.GameP1;
        mGameplay.GetPlayer2Thumbnail();
        mMenu.MultiplayerInGame();
        BackButton.SetActive(false);

        // The server update starts only once the game view is open, and its result is only logged.
        StartCoroutine("UpdateChallenge", mpGame.GameId.ToString());
    }

    void StartChallengeReject(GameObject go)
    {
        LoaderController.TurnOnLoader();
        MultiplayerGame mpGame = go.transform.parent.transform.parent.gameObject.GetComponent<ChallengeMessage>().ChallengeGame.GetComponent<MultiplayerGame>();
        // The loader stays on until CancelChallengeRequest completes.
        StartCoroutine("CancelChallenge", mpGame.GameId.ToString());
    }

    /// <summary>
    /// The payload is only the game ID, encrypted and URL-adjusted ('+' to '-', '/' to '_'); the
    /// request runs in its own coroutine while this one ends on the next frame.
    /// </summary>
    public IEnumerator CancelChallenge(string s)
    {
        string stringToEncrypt = s;
        Debug.Log("String to Encrypt : " + stringToEncrypt);
        string encryptedUserText = enc.XxteaEncryptToBase64(stringToEncrypt, enc.XXTEAKey);
        Debug.Log("Encrypted Text : " + encryptedUserText);
        encryptedUserText = encryptedUserText.Replace("+", "-");
        encryptedUserText = encryptedUserText.Replace("/", "_");

        StartCoroutine("CancelChallengeRequest", encryptedUserText);
        yield return null;
    }

    /// <summary>
    /// Encodes the game ID the same way as CancelChallenge but targets the update endpoint.
    /// </summary>
    public IEnumerator UpdateChallenge(string s)
    {
        string stringToEncrypt = s;
        Debug.Log("String to Encrypt : " + stringToEncrypt);
        string encryptedUserText = enc.XxteaEncryptToBase64(stringToEncrypt, enc.XXTEAKey);
        Debug.Log("Encrypted Text : " + encryptedUserText);
        encryptedUserText = encryptedUserText.Replace("+", "-");
        encryptedUserText = encryptedUserText.Replace("/", "_");

        StartCoroutine("UpdateChallengeRequest", encryptedUserText);
        yield return null;
    }

    IEnumerator CancelChallengeRequest(string s)
    {
        Debug.Log("canceling Challenge");
        string post_url = url + "cancelchallengefriend.php?e=" + s;
        Debug.Log("POST URL : " + post_url);
        WWW data_post = new WWW(post_url);
        yield return data_post;

        // The loader is hidden on both outcomes, but only success reloads the games list through
        // mMenu.RefreshGames.
        if (data_post.error == null)
        {
            LoaderController.TurnOffLoader(this.gameObject);
            mMenu.RefreshGames();
            Debug.Log("Challenge Canceled");
        }
        else
        {
            LoaderController.TurnOffLoader(this.gameObject);
            Debug.Log("Error Canceling Challenge");
        }
    }

    IEnumerator UpdateChallengeRequest(string s)
    {
        Debug.Log("Updating Challenge");
        string post_url = url + "updatechallengefriend.php?e=" + s;
        Debug.Log("POST URL : " + post_url);
        WWW data_post = new WWW(post_url);
        yield return data_post;

        if (data_post.error == null)
        {
            Debug.Log("Challenge Updated");
        }
        else
        {
            Debug.Log("Error Updating Challenge");
        }
    }

    public void SendPush(string s)
    {
        StartCoroutine("SendPushRoutine", s);
    }

    /// <summary>
    /// Builds the same payload as ChallengeFriend (the caller's text plus '~' and the DB user ID)
    /// but sends it to sendpush.php rather than simplepush.php.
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

    IEnumerator SendPushRequest(string s)
    {
        Debug.Log("Sending Push Notification");
        string post_url = url + "sendpush.php?e=" + s;
        Debug.Log("POST URL : " + post_url);
        WWW data_post = new WWW(post_url);
        yield return data_post;

        if (data_post.error == null)
        {
            string responseData = data_post.text;
            responseData = responseData.Trim(new char[] { '\n' });
            Debug.Log("Push Sent");
        }
        else
        {
            Debug.Log("Error Pushing Notification");
        }

    }

}
