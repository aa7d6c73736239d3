/*
 * Drives one seat's player panel in a card game: name, money, owner crown, ready flag, bet amount,
 * avatar, turn timer, bet-status badge, end-of-game badges, floating win or loss text and chat
 * bubbles. UpdateData fills the panel from a UserModel and stores that model through
 * LoadAvatarUser; the stored model later feeds the avatar check and the profile request in
 * SelectPlayer. Badges live in ImgBetType and ImgEndGame, and ResetUI destroys them and resets
 * TLMNRank and mBetType so the next round can show new ones. Avatar textures are fetched with WWW
 * and kept in a static cache shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class IngamePlayerController : MonoBehaviour
{
    [SerializeField] public RawImage Avatar;
    [SerializeField] public Text UserName;
    [SerializeField] public Text Money;
    [SerializeField] public GameObject ImgCrown;
    [SerializeField] private GameObject ImageReady;
    [SerializeField] public GameObject OnHandCardView;
    [SerializeField] public GameObject CycleProress;
    [SerializeField] public GameObject BetView;
    [SerializeField] public GameObject UserUI;
    [SerializeField] public GameObject ImgBetType;
    /// <summary>
    /// Holds the last value passed to UpdateBetStatus, and is -2 after ResetUI. resetBetType leaves
    /// the badge in place when this is -1 or 3.
    /// </summary>
    [SerializeField] public int mBetType;
    [SerializeField] public GameObject ImgEndGame;
    [SerializeField] public GameObject TxtWinMoney;

    /// <summary>
    /// Set by LoadAvatarUser. setAvatar compares against it to drop downloads for an avatar that is
    /// no longer shown, and SelectPlayer reads its Uid.
    /// </summary>
    [HideInInspector] public UserModel _userData;
    /// <summary>
    /// Holds the last rank handled by TLMNEndRank or PhomEndRank and is used to ignore repeats;
    /// ResetUI sets it to -1.
    /// </summary>
    private int TLMNRank;

    /// <summary>
    /// Shows BetView with the amount when the bet is positive. Unlike UpdateData, it never hides
    /// the view for a zero bet.
    /// </summary>
    public virtual void UpdateBetMoney(UserModel userData)
    {
        if (userData.MoneyBet > 0)
        {
            BetView.SetActive(true);
            BetView.GetComponent<BetViewComponent>().UpdateBetMoney(userData.MoneyBet);
        }
    }

    /// <summary>
    /// UpdateData and ResetUI both lock on this object, so when called from different threads they
    /// run one at a time.
    /// </summary>
    private readonly object _locker = new object();

    public virtual void UpdateData(UserModel userData)
    {
        lock (_locker)
        {
            UserName.text = userData.UserName;
            Money.text = MPHelper.FormatGameMoney(userData.Money);

            ImgCrown.SetActive(userData.Owner);
            if (ImageReady != null)
            {
                ImageReady.SetActive(userData.Ready);
            }

            // A positive bet shows BetView with the amount; otherwise BetView is hidden if it is
            // assigned.
            if (userData.MoneyBet > 0)
            {
                BetView.SetActive(true);
                BetView.GetComponent<BetViewComponent>().UpdateBetMoney(userData.MoneyBet);
            }
            else if (BetView != null)
            {
                BetView.SetActive(false);
            }


            // LoadAvatarUser also stores userData as _userData.
            LoadAvatarUser(userData);
        }
    }

    public void UserReady(bool ready)
    {
        ImageReady.SetActive(ready);
    }

    public void LoadAvatarUser(UserModel userData)
    {
        _userData = userData;
        if (Avatar != null)
        {
            // On a cache hit the stored texture is used at once; otherwise a download starts.
            if (CacheAvatar.ContainsKey(MPHelper.GetAvatarUrl(userData.Avatar)))
            {
                Avatar.texture = CacheAvatar[MPHelper.GetAvatarUrl(userData.Avatar)];
            }
            else
            {
                StartCoroutine(LoadAvNonCache(userData, Avatar));
            }
        }
    }

    /// <summary>
    /// Static, so every instance shares it; it is keyed by the full avatar URL. setAvatar clears it
    /// before adding, so it holds at most one texture, the last one downloaded.
    /// </summary>
    private static Dictionary<string, Texture2D> CacheAvatar = new Dictionary<string, Texture2D>();

    IEnumerator setAvatar(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed download is dropped. So is a result whose URL no longer matches the current
        // _userData avatar, which happens when LoadAvatarUser is called with another player while
        // the request is still pending.
        if (www.error != null || MPHelper.GetAvatarUrl(_userData.Avatar) != url) yield break;
        Avatar.texture = www.texture;
        CacheAvatar.Clear();
        CacheAvatar.Add(url, www.texture);
        Avatar.GetComponent<SoftMaskScript>().enabled = true;
    }

    /// <summary>
    /// Turns the soft mask on, then shows the image 0.5 s later.
    /// </summary>
    IEnumerator LoadAvCache(RawImage _image)
    {
        _image.GetComponent<SoftMaskScript>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        _image.enabled = true;
    }

    IEnumerator LoadAvNonCache(UserModel userData, RawImage _image)
    {
        // The soft mask stays off during the download and is turned back on after setAvatar ends,
        // whether or not the download succeeded.
        _image.GetComponent<SoftMaskScript>().enabled = false;
        yield return StartCoroutine(setAvatar(MPHelper.GetAvatarUrl(userData.Avatar)));
        _image.GetComponent<SoftMaskScript>().enabled = true;
    }

    public virtual void UpdatePlayerMoney(UserModel userData)
    {
        Money.text = MPHelper.FormatGameMoney(userData.Money);
    }

    public virtual void ResetUI()
    {
        lock (_locker)
        {
            if (OnHandCardView != null)
            {
                // Destroys every on-hand card object, then clears the controller's card list and
                // sort type so that its list matches the now empty view.
                foreach (Transform child in OnHandCardView.transform)
                {
                    Destroy(child.gameObject);
                }

                OnHandCardView.GetComponent<OnhandCardController>().ListCard.Clear();
                OnHandCardView.GetComponent<OnhandCardController>().SortCardType = 0;
            }

            if (ImgBetType != null)
            {
                Destroy(ImgBetType);
            }

            if (ImgEndGame != null)
            {
                Destroy(ImgEndGame);
            }

            if (BetView != null)
                BetView.SetActive(false);

            // -1 lets the next TLMNEndRank or PhomEndRank call show a badge, even for the same
            // rank as last round.
            TLMNRank = -1;
        }


        // This is set outside the lock. -2 is not one of the values resetBetType keeps a badge
        // for.
        mBetType = -2;
    }

    public void PlayerThingking(bool thingking)
    {
        if (thingking)
        {
            CycleProress.GetComponent<CircularProgressImage>().startCounter();
        }
        else
        {
            CycleProress.GetComponent<CircularProgressImage>().StopCounter();
        }
    }

    public virtual void UpdateBetStatusText(int betType)
    {
    }

    public virtual void UpdateBetStatus(int betType)
    {
        // The badge is created once, at the avatar position, and reused for later statuses.
        if (ImgBetType == null)
        {
            ImgBetType = Instantiate(GameUIInstance.GetImgBetType(), Avatar.gameObject.transform.position, Quaternion.identity);
            ImgBetType.transform.SetParent(this.gameObject.transform);
        }


        mBetType = betType;
        ImgBetType.GetComponent<TextBetTypeComponent>().UpdateStatusBet(betType);
        // SetParent keeps the world scale, so the local scale is set back to 1 to take on the
        // parent's scale.
        ImgBetType.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void resetBetType()
    {
        // Unlike RemoveBetStatus, this keeps the badge when the last status was -1 or 3.
        if (mBetType == -1 || mBetType == 3)
        {
            return;
        }

        if (ImgBetType != null)
        {
            Destroy(ImgBetType);
        }
    }

    public void RemoveBetStatus()
    {
        if (ImgBetType != null)
        {
            Destroy(ImgBetType);
        }
    }

    public void EndgameStatus(XiToTurnUser _endUserData)
    {
        // Removes the bet badge first. A positive WinMoney then shows the win badge, and zero or
        // less shows the lose badge; any earlier end badge is destroyed first so that only one
        // remains.
        RemoveBetStatus();
        if (_endUserData.WinMoney > 0)
        {
            if (ImgEndGame != null)
            {
                Destroy(ImgEndGame);
            }

            ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameWin(), Avatar.gameObject.transform.position, Quaternion.identity);
            ImgEndGame.transform.SetParent(this.gameObject.transform);
            ImgEndGame.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            if (ImgEndGame != null)
            {
                Destroy(ImgEndGame);
            }

            ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameLose(), Avatar.gameObject.transform.position, Quaternion.identity);
            ImgEndGame.transform.SetParent(this.gameObject.transform);
            ImgEndGame.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Same as the XiToTurnUser overload, but takes the amount directly.
    /// </summary>
    public void EndgameStatus(long WinMoney)
    {
        RemoveBetStatus();
        if (WinMoney > 0)
        {
            if (ImgEndGame != null)
            {
                Destroy(ImgEndGame);
            }

            ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameWin(), Avatar.gameObject.transform.position, Quaternion.identity);
            ImgEndGame.transform.SetParent(this.gameObject.transform);
            ImgEndGame.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            if (ImgEndGame != null)
            {
                Destroy(ImgEndGame);
            }

            ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameLose(), Avatar.gameObject.transform.position, Quaternion.identity);
            ImgEndGame.transform.SetParent(this.gameObject.transform);
            ImgEndGame.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    [ContextMenu("ShowwinM")]
    public void ShowMoney(long moneyWin)
    {
        // Zero shows nothing.
        if (moneyWin == 0)
            return;

        // With a TxtWinMoney template, a clone is placed beside it under the same parent and
        // removed after 4 s. Without one, the money_text prefab is loaded, placed on this object,
        // given the amount through NumberController.Init and removed after 3 s.
        if (TxtWinMoney != null)
        {
            GameObject _goTextMoney = Instantiate(TxtWinMoney, TxtWinMoney.transform.position, Quaternion.identity);
            _goTextMoney.SetActive(true);
            _goTextMoney.transform.SetParent(TxtWinMoney.transform.parent);
            _goTextMoney.transform.localScale = new Vector3(1f, 1f, 1f);
            Destroy(_goTextMoney, 4f);
            // Losses keep FormatGameMoney's text and are recoloured white to gray if the clone has
            // a Gradient. Gains get a "+" prefix, so 5000 becomes "+" followed by
            // FormatGameMoney(5000).
            if (moneyWin < 0)
            {
                _goTextMoney.GetComponent<Text>().text = MPHelper.FormatGameMoney(moneyWin);
                if (_goTextMoney.GetComponent<Gradient>() != null)
                {
                    var gr = _goTextMoney.GetComponent<Gradient>();
                    gr.topColor = Color.white;
                    gr.bottomColor = Color.gray;
                }
            }
            else
            {
                _goTextMoney.GetComponent<Text>().text = "+" + MPHelper.FormatGameMoney(moneyWin);
            }
        }
        else
        {
            GameObject _objPrefab = Resources.Load("prefab/money_text") as GameObject;
            GameObject _goTextMoney = Instantiate(_objPrefab, this.gameObject.transform.position, Quaternion.identity);
            _goTextMoney.name = "money_text";
            _goTextMoney.transform.SetParent(this.gameObject.transform);
            _goTextMoney.GetComponent<NumberController>().Init(moneyWin);
            Destroy(_goTextMoney, 3f);
        }
    }

    public void ShowPlayerData(bool show)
    {
        UserUI.SetActive(show);
    }

    public void PlayerChat(string msg)
    {
        // Messages that MPHelper.checkEmojiChat accepts appear as an emoticon image; all others
        // appear in a speech bubble.
        bool isEmojiChat = MPHelper.checkEmojiChat(msg);

        GameObject chatPrefab;
        if (isEmojiChat)
        {
            chatPrefab = Resources.Load<GameObject>("Prefab/ChatEmojiItem");

            var mEmojiItem = Instantiate(chatPrefab, this.Avatar.gameObject.transform.position,
                Quaternion.identity);
            mEmojiItem.transform.SetParent(this.gameObject.transform);
            mEmojiItem.transform.localScale = new Vector3(0f, 0f, 0f);
            // The brackets are stripped, so "[emoticon3]" from ChatEmojiAction loads the sprite at
            // "Image/Emotion/emoticon3".
            string resourcePath = @"Image/Emotion/" + msg.Replace("[", string.Empty).Replace("]", string.Empty);
            var img = Resources.Load<Sprite>(resourcePath);
            mEmojiItem.GetComponent<Image>().sprite = img;

            // Reparenting to the root keeps the world position but lifts the item out of this
            // panel; the item is destroyed after 3 s.
            mEmojiItem.transform.SetParent(this.gameObject.transform.root);
            Destroy(mEmojiItem, 3f);
        }
        else
        {
            // Panels left of the screen centre get the left-hand bubble and all others the
            // right-hand one. With Screen.width at 1080, the cut is x < 540.
            if (this.gameObject.transform.position.x < Screen.width / 2)
            {
                chatPrefab = Resources.Load<GameObject>("Prefab/Chat Left");
                var mItem = GameObject.Instantiate(chatPrefab);
                mItem.transform.SetParent(this.gameObject.transform);
                // The bubble is placed 20 units below the panel's origin while still a child, then
                // moved to the root at the same world position.
                mItem.transform.localPosition = new Vector3(0f, -20f, 0f);
                mItem.GetComponent<ChatBubbleController>().ShowChatMsg(msg);
                mItem.transform.SetParent(this.gameObject.transform.root);
            }
            else
            {
                chatPrefab = Resources.Load<GameObject>("Prefab/Chat Right");
                var mItem = GameObject.Instantiate(chatPrefab);
                mItem.transform.SetParent(this.gameObject.transform);
                mItem.transform.localPosition = new Vector3(0f, -20f, 0f);
                mItem.GetComponent<ChatBubbleController>().ShowChatMsg(msg);
                mItem.transform.SetParent(this.gameObject.transform.root);
            }
        }
    }

    public void TLMNEndRank(int rank)
    {
        // Repeating the same rank does nothing.
        if (TLMNRank == rank)
        {
            return;
        }

        // The rank is recorded before the badge check. If a badge already exists, this rank is
        // stored but not shown, and a later identical call still returns early.
        TLMNRank = rank;
        if (ImgEndGame != null)
        {
            return;
        }

        // Ranks 1 to 4, 101 and 100 pick their own GameUIInstance prefabs; any other rank falls
        // back to the same prefab as rank 4.
        switch (rank)
        {
            case 1:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameNhat(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 2:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameNhi(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 3:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameBa(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 4:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameBet(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;

            case 101:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameCong(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;

            case 100:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameToiTrang(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;

            default:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameBet(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
        }

        // Parent and scale are set as in UpdateBetStatus.
        ImgEndGame.transform.SetParent(this.gameObject.transform);
        ImgEndGame.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void PhomEndRank(int rank)
    {
        // -100 is ignored outright and, unlike other ranks, is not recorded in TLMNRank.
        if (rank == -100)
        {
            return;
        }

        // Shares TLMNRank with TLMNEndRank, so a rank already set by either method is skipped.
        if (TLMNRank == rank)
        {
            return;
        }

        TLMNRank = rank;
        if (ImgEndGame != null)
        {
            return;
        }

        GameObject objPrefab;
        switch (rank)
        {
            case 1:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameNhat(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 2:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameNhi(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 3:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameBa(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 4:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameBet(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            // 199 shows the lose badge, and 200 to 204 load prefabs from Resources under UI/Phom.
            // Any other unlisted rank uses the rank-4 prefab.
            case 199:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameLose(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;

            case 200:
                objPrefab = Resources.Load("UI/Phom/U") as GameObject;
                ImgEndGame = Instantiate(objPrefab, Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 202:
                objPrefab = Resources.Load("UI/Phom/UDen") as GameObject;
                ImgEndGame = Instantiate(objPrefab, Avatar.gameObject.transform.position, Quaternion.identity);
                break;

            case 201:
                objPrefab = Resources.Load("UI/Phom/UKhan") as GameObject;
                ImgEndGame = Instantiate(objPrefab, Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 203:
                objPrefab = Resources.Load("UI/Phom/Mom") as GameObject;
                ImgEndGame = Instantiate(objPrefab, Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            case 204:
                objPrefab = Resources.Load("UI/Phom/DenLang") as GameObject;
                ImgEndGame = Instantiate(objPrefab, Avatar.gameObject.transform.position, Quaternion.identity);
                break;
            default:
                ImgEndGame = Instantiate(GameUIInstance.GetImgEndGameBet(),
                    Avatar.gameObject.transform.position, Quaternion.identity);
                break;
        }

        ImgEndGame.transform.SetParent(this.gameObject.transform);
        ImgEndGame.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void SelectPlayer()
    {
        Debug.Log("SelectPlayer");
        // No request is sent until LoadAvatarUser has stored player data.
        if (_userData != null)
        {
            UDPConnection.getInstance().sendRequest(RequestDataModel.GetProfile(_userData.Uid));
        }
    }
}
