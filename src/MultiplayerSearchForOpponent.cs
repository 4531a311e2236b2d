/*
 * Drives the opponent panel of the multiplayer search screen. Fill shows the local player, and
 * ShowBot shows a bot picked by BOTId. ShowOpponent shows a human opponent: it asks the Facebook
 * Graph API for the picture address, downloads the image with WWW, slides the panel in and starts
 * the match. ResetOpponent clears the panel between searches.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerSearchForOpponent : MonoBehaviour
{

    public int GameRequest=0;

    public UILabel player1Name;
    public UILabel player2Name;

    public UITexture player1Texture;
    public UITexture player2Texture;

    public Texture EmptyThumb;

    public GameObject Player2;
    public string Player2Name;
    public string Player2FB;
    /// <summary>
    /// Index into both mPlayer.BOTThumbs and mPlayer.BOTNames, so it must be valid for both.
    /// </summary>
    public int BOTId = 0;
    public GameObject TextLabel;

    public Multiplayer mPlayer;
    public MultiplayerGameplay mGamePlay;

    public void Fill()
    {
        player1Texture.mainTexture = GameStateManager.UserTexture;
        player1Name.gameObject.GetComponent<HAMArabicText>().text = GameStateManager.Username.ToString();
        player1Name.gameObject.GetComponent<HAMArabicText>().ConvertText();
    }
    /// <summary>
    /// LoadPicture returns at once, so the one-second wait below runs alongside the picture
    /// request. The match start still waits for the download to finish.
    /// </summary>
    public IEnumerator ShowOpponent()
    {
        mGamePlay.player2TextureInGame.mainTexture = EmptyThumb;
        Debug.Log("Update Facebook id in gameplay to : " +Player2FB);
        // The gameplay screen gets the opponent's Facebook id before any network call, so it is
        // set even if the picture lookup fails.
        mGamePlay.Player2FacebookId = Player2FB;
        TextLabel.SetActive(false);
        player2Name.GetComponent<HAMArabicText>().text = Player2Name.ToString();
        player2Name.GetComponent<HAMArabicText>().ConvertText();
        // Requests a 128x128 picture for Player2FB. If the Graph call reports an error, the panel
        // never tweens in and StartMultiplayerGameAfterThumbnail is not called from here.
        LoadPicture(Util.GetPictureURL(Player2FB, 128, 128, null),
                    delegate(Texture pictureTexture)
                    {
                        // A null texture leaves whatever thumbnail was already there, normally
                        // EmptyThumb.
                        if (pictureTexture != null)
                        {
                            player2Texture.GetComponent<UITexture>().mainTexture = pictureTexture;
                           
                        }
                    });

        yield return new WaitForSeconds(1f);
        

    }
    public void ResetOpponent()
    {
       
        // Puts the panel back at a fixed local position and clears its thumbnail and name.
        Player2.transform.localPosition = new Vector3(0, -1012, 0);
        player2Texture.mainTexture = EmptyThumb;
        player2Name.GetComponent<HAMArabicText>().text = string.Empty;
        player2Name.GetComponent<HAMArabicText>().ConvertText();
       

    }
    public void ShowBot()
    {
        TextLabel.SetActive(false);
        // ResetToBeginning before enabling makes the slide-in replay from its start position on
        // every call.
        Player2.GetComponent<TweenPosition>().ResetToBeginning();
        Player2.GetComponent<TweenPosition>().enabled = true;
        // Unlike the human path, this does not call StartMultiplayerGameAfterThumbnail.
        mGamePlay.botIdInGame = BOTId;
        player2Texture.GetComponent<UITexture>().mainTexture = mPlayer.BOTThumbs[BOTId];
        player2Name.GetComponent<HAMArabicText>().text = mPlayer.BOTNames[BOTId];
        player2Name.GetComponent<HAMArabicText>().ConvertText();
    }
    void Start()
    {

    }
    /// <summary>
    /// Second stage of the picture load: the real image URL is fetched, then the opponent slides in
    /// and the match starts two seconds later (for a waiting player; a joiner's is started by
    /// Multiplayer.Game).
    /// </summary>
    IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.texture);
        Player2.GetComponent<TweenPosition>().ResetToBeginning();
        Player2.GetComponent<TweenPosition>().enabled = true;
      
        
        yield return new WaitForSeconds(2f);
        mPlayer.StartMultiplayerGameAfterThumbnail();
    }

    void LoadPicture(string url, LoadPictureCallback callback)
    {
        // The Graph response text holds the real image address, which
        // Util.DeserializePictureURLString pulls out before the download.
        FB.API(url, Facebook.HttpMethod.GET, delegate(FBResult result)
        {
            if (result.Error != null)
            {
                Util.LogError(result.Error);
                return;
            }
            string url2 = Util.DeserializePictureURLString( result.Text);
           
          


            StartCoroutine(LoadPictureEnumerator(url2, callback));
        }, null);
    }
    private delegate void LoadPictureCallback(Texture texture);
}
