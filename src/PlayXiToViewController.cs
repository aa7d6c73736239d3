/*
 * Drives the in-match screen of a card game with betting rounds. It turns server responses into
 * player, card, pot and button state, and turns button presses into UDP requests.
 * pasterDataResponse routes each response by its "mid" value, parses it on a worker task and
 * queues every UI change back to the Unity main thread through UnityMainThreadDispatcher. MinBet,
 * MaxBet and the match manager's turn id are shared state: the response handlers write them, and
 * the action methods read them to build call, raise and all-in requests. Once loading finishes,
 * UpdateMatchStatus rebuilds the table for a player who joins mid-match, then replays the
 * responses that were queued in listRespone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BeardedManStudios.Threading;
using UnityEngine.UI;
using System;


/// <summary>
/// The buttons, match manager, player list, center card anchor and response queue come from the
/// base controller; this class adds the game-specific handling of responses and bets.
/// </summary>
public class PlayXiToViewController : BaseGamePlayController<IngamePlayerController>
{
    /// <summary>
    /// Holds a CanvasManager whose dialog offers the dealt cards, so the player can pick the one to
    /// open.
    /// </summary>
    [SerializeField]
    GameObject SelectCard;
    /// <summary>
    /// Shows the pot total, written as a formatted label during a match and reset to "0" after it.
    /// </summary>
    [SerializeField]
    Text TotalBet;
    /// <summary>
    /// The amount needed to stay in this turn. Server turn and new-round messages overwrite it. It
    /// drives the call button label and is sent by ViewCardAction and UpboAction, and as the lower
    /// bound of the raise popup.
    /// </summary>
    [SerializeField]
    long MinBet = 0;
    /// <summary>
    /// The highest bet allowed this turn. The all-in actions send it as the amount, and it is the
    /// upper bound of the raise popup.
    /// </summary>
    [SerializeField]
    long MaxBet = 0;
    /// <summary>
    /// The raise popup with a BetCallController that holds the chosen amount; every turn, open-card
    /// and match-end response hides it.
    /// </summary>
    [SerializeField]
    GameObject ToPopUp;

    /// <summary>
    /// Calls the base Start first so the inherited setup can begin before the status coroutine
    /// starts polling isFinishLoad.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        StartCoroutine(UpdateMatchStatus());
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Coroutine that rebuilds the table for a player who enters while data is loading, then
    /// replays any responses that arrived in the meantime.
    /// </summary>
    IEnumerator UpdateMatchStatus()
    {
        // Each yield of a plain value makes Unity resume the coroutine on the next frame, so this
        // polls once per frame until the base class marks loading as finished.
        while (!isFinishLoad)
        {
            yield return false;
        }

        // When no match is running, all four action buttons are hidden and the card redraw below
        // is skipped, but queued responses are still replayed at the end.
        if (!_MatchManager.IsPlaying)
        {
            BtnAllIn.SetActive(false);
            BtnUpBo.SetActive(false);
            BtnTo.SetActive(false);
            BtnXemBai.SetActive(false);
        }
        else
        {
            UserModel _myPlayer = _MatchManager.GetPlayerByUid(BaseGameController.myPlayer.Uid);

            // An observer sees the match but has no buttons and gets an in-game notice to wait for
            // the round to finish.
            if (_myPlayer.IsObserve)
            {
                BtnAllIn.SetActive(false);
                BtnUpBo.SetActive(false);
                BtnTo.SetActive(false);
                BtnXemBai.SetActive(false);
                ShowNotificatonOnGame("Bàn đang chơi vui lòng đợi hết ván.");
            }
            else
            {
                BtnAllIn.SetActive(true);
                BtnUpBo.SetActive(true);
                BtnTo.SetActive(true);
                BtnXemBai.SetActive(true);

                // Buttons are shown for a seated player but enabled only while curTurnId equals
                // their uid; otherwise the player whose turn it is gets the thinking indicator.
                if(_MatchManager.curTurnId == _myPlayer.Uid)
                {
                    _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);

                  Button _btAllIn = BtnAllIn.GetComponent<Button>();
                 Button _btUpBo = BtnUpBo.GetComponent<Button>();
                    Button _btTo = BtnTo.GetComponent<Button>();
                    Button _btXemBai = BtnXemBai.GetComponent<Button>();

                    _btAllIn.interactable = true;
                    _btUpBo.interactable = true;
                    _btTo.interactable = true;
                    _btXemBai.interactable = true;


                }
                else
                {
                    Button _btAllIn = BtnAllIn.GetComponent<Button>();
                    Button _btUpBo = BtnUpBo.GetComponent<Button>();
                    Button _btTo = BtnTo.GetComponent<Button>();
                    Button _btXemBai = BtnXemBai.GetComponent<Button>();

                    _btAllIn.interactable = false;
                    _btUpBo.interactable = false;
                    _btTo.interactable = false;
                    _btXemBai.interactable = false;

                    // This lookup can return null, for example when the turn id matches no listed
                    // player, so the indicator is set only when a player is found.
                    UserModel currentPlayer = _MatchManager.GetPlayerByUid(_MatchManager.curTurnId);

                    if (currentPlayer != null)
                    {
                        currentPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
                    }

                }
            }


            // Ends up as the character length of the last non-empty card string drawn, not a card
            // count, and is passed to the card-place sound call after the loop.
            int cardsLength = 0;
            for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
            {
                UserModel _userData = _MatchManager.ListPlayer[i];


                if (!_userData.IsObserve)
                {
                    _userData.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetMoney(_userData);

                    // A zero from the match manager leaves the current bet bounds as they are, so
                    // either the serialized value or the last value set by a handler stays in
                    // effect.
                    if(_MatchManager.minOnBet > 0)
                    {
                        MinBet = _MatchManager.minOnBet;
                    }

                    if (_MatchManager.maxOnbet > 0)
                    {
                        MaxBet = _MatchManager.maxOnbet;
                    }

                    if (_userData.Cards.Length > 0)
                    {

                        // A card string of exactly "-1#" is widened to "-1#-1" so the later split
                        // and drawing see two entries.
                        if(_userData.Cards.Equals("-1#"))
                        {
                            _userData.Cards = "-1#-1";
                        }

                        cardsLength = _userData.Cards.Length;

                        // A folded player's cards are drawn face down, one per non-empty '#'
                        // piece. For example "-1#-1" splits into two pieces and shows two blind
                        // cards. The bet status is then set to -1, the same value that triggers
                        // the fold sound in XitoTurnAction.
                        if (_userData.IsFold)
                        {
                            string[] separators = { "#" };

                            string[] _onhand = _userData.Cards.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);

                            _userData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawXitoBlindCard(CenterCard,_onhand.Length);

                            _userData.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetStatus(-1);
                        }
                        else
                        {
                            // For the local player, the hand stored on XitoComponent is drawn
                            // first and XitoRejoindDrawCard then applies the player's own card
                            // string; other players get their card string drawn directly.
                            if (_userData.Uid == myPlayer.Uid)
                            {
                                if(MinBet > 0)
                                {
                                    BtnXemBai.GetComponentInChildren<Text>().text = "THEO "+ MPHelper.FormatMoney(MinBet);
                                }
                                else
                                {
                                    BtnXemBai.GetComponentInChildren<Text>().text = "XEM BÀI";
                                }

                                _userData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawXitoCard(CenterCard,_MatchManager.XitoComponent.cards);

                                _userData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().XitoRejoindDrawCard(_userData.Cards);
                            }
                            else
                            {
                                _userData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawXitoCard(CenterCard,_userData.Cards);
                                
                            }
                        }

                        // Clearing the string after drawing keeps a second pass over the player
                        // list from drawing the same cards again.
                        _userData.Cards = string.Empty;

                    }

                }


            }

            MPSoundManager.getInstance().PlaySound("cardPlace1", cardsLength, 0.2f);
        }

        // Responses received before loading finished are handled now, in arrival order, and the
        // queue is cleared so none is handled twice.
        if (listRespone.Count > 0)
        {
            foreach (IDictionary _response in listRespone)
            {
                pasterDataResponse(_response);
            }

            listRespone.Clear();
        }
    }



    /// <summary>
    /// Sends a call with MinBet and a false flag; when MinBet is 0 the button label shows the plain
    /// view text instead of the call amount.
    /// </summary>
    public void ViewCardAction()
    {
        showProgressLoadingIngame("Xem bài...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MinBet,_MatchManager.Match_id,false));

    }

    /// <summary>
    /// Opens the raise popup with MinBet and MaxBet as its range and the match manager's own MinBet
    /// as its third value; nothing is sent until the popup confirms.
    /// </summary>
    public void ToAction()
    {
        ToPopUp.SetActive(true);
        BetCallController _betCallPopUp = ToPopUp.GetComponent<BetCallController>();
        _betCallPopUp.setBetValue(MinBet,MaxBet,_MatchManager.MinBet);

    }

    /// <summary>
    /// Sends the same request as ViewCardAction with the flag set to true, and shows no loading
    /// indicator.
    /// </summary>
    public void UpboAction()
    {
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MinBet,_MatchManager.Match_id,true));
    }

    /// <summary>
    /// Reads Curbet from the popup, the amount chosen there, and sends it as the bet; hiding the
    /// popup does not clear that value before it is read.
    /// </summary>
    public void CallPopupAction()
    {
        showProgressLoadingIngame("Tố");

        BetCallController _betCallPopUp = ToPopUp.GetComponent<BetCallController>();

        ToPopUp.SetActive(false);
        
        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(_betCallPopUp.Curbet, _MatchManager.Match_id, false));

    }

    /// <summary>
    /// Confirms all-in from inside the popup by sending MaxBet as the amount.
    /// </summary>
    public void CallAllInPopupAction()
    {
        showProgressLoadingIngame("Tố Hết");

        ToPopUp.SetActive(false);

        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false));

    }

    /// <summary>
    /// Same request as CallAllInPopupAction but usable from the main button, so the popup is hidden
    /// only if it happens to be open.
    /// </summary>
    public void AllInAction()
    {
        showProgressLoadingIngame("Tố Hết");

        if (ToPopUp.activeSelf)
        {
            ToPopUp.SetActive(false);
        }

        UDPConnection.getInstance().sendRequest(RequestDataModel.XiToCallAction(MaxBet, _MatchManager.Match_id, false));
    }

    /// <summary>
    /// The clicked card button's GameObject name is sent as the card to open, so this must run from
    /// a UI click while that button is still the selected object.
    /// </summary>
    public void SelectCardAction()
    {
        string _cardSelected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;

        showProgressLoadingIngame("Chọn bài...");

        UDPConnection.getInstance().sendRequest(RequestDataModel.OpenXiToCard(_cardSelected,_MatchManager.Match_id));

        DialogManager _CardSelect = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();

        _CardSelect.CloseAction();
    }


    /// <summary>
    /// Deals the opening hand: every seat is reset and marked thinking, then the local player's
    /// hand is drawn from the given card string and every other seat gets two face-down cards.
    /// </summary>
    void drawCardGetPokerXito(string Cards)
    {

        for(int i = 0; i < _MatchManager.ListPlayer.Count;i ++)
        {
            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().ResetUI();
            _MatchManager.ListPlayer [i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
        }
        Debug.Log("Chia bài: " + Cards);

        MPSoundManager.getInstance().PlaySound("cardPlace1", 2, 0.5f);

        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
        {
            UserModel _userData = _MatchManager.ListPlayer [i];
            if (_userData.Uid == BaseGameController.myPlayer.Uid)
            {
				Debug.Log ("chia bài cho mình: " + Cards);
				_userData.PlayerUI.GetComponent<IngamePlayerController> ().OnHandCardView.GetComponent<OnhandCardController> ().DrawXitoCard (CenterCard,Cards);
			}
			else
			{
				Debug.Log ("chia bài cho người chơi khác");
				_userData.PlayerUI.GetComponent<IngamePlayerController> ().OnHandCardView.GetComponent<OnhandCardController> ().DrawXitoBlindCard (CenterCard, 2);
			}
        }


    }

    /// <summary>
    /// Enables the action buttons only when uid is the local player; passing any other id, such as
    /// the 0 used after opening a card, disables all four. The raise button additionally needs
    /// isTO, which callers set to MaxBet &gt; MinBet. For example MinBet 100 and MaxBet 100 leaves
    /// raising disabled.
    /// </summary>
    void checkMyTurn(int uid,bool isTO)
    {

        Debug.Log("check myturn: " + uid + "=====" + BaseGameController.myPlayer.Uid );

        if (uid == BaseGameController.myPlayer.Uid)
        {
            
            BtnXemBai.GetComponent<Button>().interactable = true;
            BtnTo.GetComponent<Button>().interactable = isTO;
            BtnAllIn.GetComponent<Button>().interactable = true;
            BtnUpBo.GetComponent<Button>().interactable = true;

            // A positive MinBet turns the view button into a call button labelled with the amount;
            // otherwise it keeps the plain view label.
            if(MinBet > 0)
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "THEO " + MPHelper.FormatMoney(MinBet);
            }
            else
            {
                BtnXemBai.GetComponentInChildren<Text>().text = "XEM BÀI";
            }

        }
        else
        {
            BtnXemBai.GetComponent<Button>().interactable = false;
            BtnTo.GetComponent<Button>().interactable = false;
            BtnUpBo.GetComponent<Button>().interactable = false;
            BtnAllIn.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Starts a new betting round. Runs on the worker task from pasterDataResponse: it parses
    /// bounds and the next turn id here and queues all UI work to the main thread.
    /// </summary>
    void XiToNewRound(IDictionary response)
    {
        // Key "33" holds one dictionary per player with their cash, card type, focus cards and new
        // card.
        IList _ListPlayer = (IList)response["33"];

        MinBet = long.Parse(response["28"].ToString());
        MaxBet = long.Parse(response["29"].ToString());

        int nextId = int.Parse(response["nextID"].ToString());


        bool cardVisible = bool.Parse(response["34"].ToString());


        // The turn id is updated before the UI work runs, so UpdateMatchStatus and later lookups
        // already see the new turn.
        _MatchManager.curTurnId = nextId;

        UnityMainThreadDispatcher.Instance().Enqueue(() =>

        {
            checkMyTurn(nextId,(MaxBet > MinBet));
            MPSoundManager.getInstance().PlaySound("myturn");
            // Runs after checkMyTurn, so the view button shows the plain label at the start of
            // each round even when MinBet is positive.
            BtnXemBai.GetComponentInChildren<Text>().text = "XEM BÀI";

            // Every seat's thinking indicator and bet-type display is cleared before only the next
            // player is marked.
            for (int i = 0; i < ListPlayerUI.Length; i++)
            {
                ListPlayerUI[i].GetComponent<IngamePlayerController>().PlayerThingking(false);
                ListPlayerUI[i].GetComponent<IngamePlayerController>().resetBetType();
            }

            UserModel nextPlayer = _MatchManager.GetPlayerByUid((nextId));

            if(nextPlayer != null)
            {
                nextPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
            }

            MPSoundManager.getInstance().PlaySound("cardPlace1");

            for (int i = 0; i < _ListPlayer.Count; i++)
            {
                XiToTurnUser _turnModel = new XiToTurnUser();
                _turnModel.PasterData((IDictionary)_ListPlayer[i]);

                UserModel _playerData = _MatchManager.GetPlayerByUid(_turnModel.Uid);

                // Folded players get no new card and keep their old money and card type.
                if (_playerData != null && _playerData.IsFold)
                {
					continue;
				}

				if(_playerData != null)
				{
				    Debug.Log("loi khong hien thi dc bai cua user=========="+ _playerData.IsFold);

					_playerData.Money = _turnModel.Cash;
					_playerData.CardType = _turnModel.CardType;
					_playerData.ForcusCard = _turnModel.ForcusCards;


                    // With visible cards everyone's new card is added face up, and only the local
                    // player also gets focus cards highlighted. With hidden cards the local
                    // player's card is added and opened for them alone, while other seats get one
                    // more blind card.
                    if (cardVisible)
					{
						_playerData.PlayerUI.GetComponent<IngamePlayerController> ().OnHandCardView.GetComponent<OnhandCardController> ().XiToAddNewCard (CenterCard, _turnModel.cards);

                        if(_turnModel.ForcusCards.Length > 0 && _playerData.Uid == BaseGameController.myPlayer.Uid)
                        {
                            _playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ShowForcusCard(_turnModel.ForcusCards);
                        }
                        
					}
					else if (_playerData.Uid == BaseGameController.myPlayer.Uid)
					{
						_playerData.PlayerUI.GetComponent<IngamePlayerController> ().OnHandCardView.GetComponent<OnhandCardController> ().XiToAddNewCard (CenterCard, _turnModel.cards);
						_playerData.PlayerUI.GetComponent<IngamePlayerController> ().OnHandCardView.GetComponent<OnhandCardController> ().OpenCard (_turnModel.cards);
					}
					else
					{
						_playerData.PlayerUI.GetComponent<IngamePlayerController> ().OnHandCardView.GetComponent<OnhandCardController> ().DrawXitoBlindCard (CenterCard,1);

					}
				}
            }


        });
    }

    /// <summary>
    /// Applies one player's bet action. It parses on the worker task, resolves the acting and next
    /// players and updates the shared turn id and bet bounds, then queues the display changes.
    /// </summary>
    void XitoTurnAction(IDictionary response)
    {

        XiToTurnModel _turnModel = new XiToTurnModel();

        _turnModel.PasterData(response);

        UserModel _curPlayer = _MatchManager.GetPlayerByUid(_turnModel.CurID);
        UserModel _nextPlayer = _MatchManager.GetPlayerByUid(_turnModel.NextID);
        _MatchManager.curTurnId = _turnModel.NextID;

        MinBet = _turnModel.MinBet;
        MaxBet = _turnModel.MaxBet;

        UnityMainThreadDispatcher.Instance().Enqueue(() =>

        {
            if (ToPopUp.activeSelf)
            {
                ToPopUp.SetActive(false);
            }

            TotalBet.text = "Tổng: " + MPHelper.FormatMoney(_turnModel.TotalBet);

            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);

            _curPlayer.MoneyBet = _turnModel.CurBet;
            _curPlayer.Money = _turnModel.Cash;
            _curPlayer.IsFold = _turnModel.IsFold;

            // A fold turns off the player's on-hand cards before the player data and bet status
            // are redrawn.
            if (_turnModel.IsFold)
            {
                _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OffOnCard();
            }


            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().UpdateData(_curPlayer);
            _curPlayer.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetStatus(_turnModel.BetType);

            checkMyTurn(_turnModel.NextID,(MaxBet > MinBet));

            if (_nextPlayer != null) {
                _nextPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
            }
            // Bet type selects the sound: -1 fold, 0 and 1 the call sound, 2 a click, 3 all-in;
            // other values play nothing.
            switch (_turnModel.BetType)
            {
                case -1:
                    MPSoundManager.getInstance().PlaySound("fold");
                    break;
                case 1:
                    MPSoundManager.getInstance().PlaySound("onActCall");
                    break;
                case 2:
                    MPSoundManager.getInstance().PlaySound("Click");
                    break;
                case 0:
                    MPSoundManager.getInstance().PlaySound("onActCall");
                    break;
                case 3:
                    MPSoundManager.getInstance().PlaySound("onActAllIn");
                    break;
            }
        });
    }

    /// <summary>
    /// Waits one second, letting the end-of-match card reveal play first, then highlights the
    /// player's focus cards if there are any.
    /// </summary>
    private IEnumerator ShowForcusCardMatchEnd(XiToTurnUser _endUserData,UserModel _playerData)
    {
        yield return new WaitForSeconds(1f);

        if (_endUserData.ForcusCards.Length > 0)
        {
            _playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ShowForcusCard(_endUserData.ForcusCards);
        }
    }

    /// <summary>
    /// Routes a server response after the base class has handled it. Responses without a "code", or
    /// with code 0, stop here. "mid" 1112 starts a match and deals, 1104 carries an opened card, a
    /// bet action or a new round, and 1114 ends the match.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
		base.pasterDataResponse (response);
        if(response["code"]== null)
        {
            return;
        }
        string _mid = response["mid"].ToString();

        int code = System.Convert.ToInt32(response["code"].ToString());

        if (code == 0)
        {
            return;
        }

        switch (int.Parse(_mid))
        {
            case 1112:
                {
                    // Parsing and player reordering run off the main thread; only the queued
                    // lambda touches Unity objects.
                    Task.Run(() =>

                    {

                        
                        _MatchManager.MatchNumb = int.Parse(response["matchNum"].ToString());
                        long potMoney = long.Parse(response["22"].ToString());
                        // Key "11" holds the local player's dealt cards. They are used both to
                        // draw the hand and to fill the card-selection dialog.
                        string cards = response["11"].ToString();

                        IList orderList = (IList)response["order"];

                        // Players are reordered to match the server's "order" list before any seat
                        // UI is redrawn.
                        _MatchManager.ResortPlayerWithOrder(orderList);


                        
                        _MatchManager.IsPlaying = true;

                        

                        UnityMainThreadDispatcher.Instance().Enqueue(() =>

                        {
                            TotalBet.text = "Tổng: " + MPHelper.FormatMoney(potMoney);

                            BtnXemBai.GetComponentInChildren<Text>().text = "XEM BÀI";

                            UpdateUI(_MatchManager);
						    drawCardGetPokerXito (cards);
                            updateMatchDetail();

                            // The selection dialog opens after dealing, listing the dealt cards
                            // for the player to choose which one to open.
                            SelectCard.SetActive(true);
                            DialogManager _cardSelect = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();

                            XitoSelectCardController _select = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<XitoSelectCardController>();

                            _select.SetSelectCard(cards);

                            _cardSelect.showDialog(true);


                        });



                    });
                }
                break;
            case 1104:
                {
                    
                    Task.Run(() =>

                    {
                        // Key "20" separates a card-open message from a betting message; the open
                        // message carries the card in "21", the player's money in "2", their uid
                        // in "3", their bet in "23" and the pot in "22".
                        bool isCardOpen = bool.Parse (response["20"].ToString());
						if (isCardOpen) 
						{
							string openCard = response["21"].ToString();
							long curTotalMoney = long.Parse(response["2"].ToString());
							int playerTurnId = int.Parse(response["3"].ToString());
							long curBet = long.Parse(response["23"].ToString());
							UserModel playerTurn = _MatchManager.GetPlayerByUid(playerTurnId);
							playerTurn.Money = curTotalMoney;
							playerTurn.MoneyBet = curBet;
							long potMoney = long.Parse(response["22"].ToString());

							UnityMainThreadDispatcher.Instance().Enqueue(() => {

								playerTurn.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);

                                playerTurn.PlayerUI.GetComponent<IngamePlayerController>().UpdateBetMoney(playerTurn);
								playerTurn.PlayerUI.GetComponent<IngamePlayerController>().UpdatePlayerMoney(playerTurn);
								TotalBet.text = "Tổng: " + MPHelper.FormatMoney(potMoney);

								// The local player sees their chosen card opened, the selection
								// dialog closes and all action buttons are disabled by passing 0.
								// Other players' opened card is shown through OpenBlind with a
								// count of 1.
								if (playerTurn.Uid == myPlayer.Uid)
								{
                                    playerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OpenCard(openCard);

                                    DialogManager _CardSelect = SelectCard.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();

                                    _CardSelect.CloseAction();

                                    checkMyTurn(0,false);
                                }
								else
								{
									playerTurn.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OpenBlind(1, openCard);
								}


                                if (ToPopUp.activeSelf)
                                {
                                    ToPopUp.SetActive(false);
                                }

                            });
						}
						else
						{

							// Key "14" marks a new betting round; otherwise the message is a
							// single player's bet action.
							bool _isnewRound = bool.Parse (response ["14"].ToString ());
							if (_isnewRound)
							{
								XiToNewRound (response);

                                // This is queued after the UI work that XiToNewRound queued, and
                                // it hides the selection dialog if it is still open.
                                UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                    if (SelectCard.activeSelf)
                                    {
                                        SelectCard.SetActive(false);
                                    }
                                });
                            }
							else
							{
								XitoTurnAction (response);
							}
						}
                        
                        
                    });
                }
                break;
            // Ends the match. On the main thread it first clears thinking indicators and hides the
            // raise popup, then parses the result list on a worker task and queues one UI update
            // per player.
            case 1114:
                {
                    
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>

                    {

                        for (int i = 0; i < _MatchManager.ListPlayer.Count; i++)
                        {
                            _MatchManager.ListPlayer[i].PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
                        }
                       

                        if (ToPopUp.activeSelf)
                        {
                            ToPopUp.SetActive(false);
                        }

                        // These two locals are captured by the queued lambdas. They are fully
                        // counted in the first loop before the second loop queues anything, so
                        // every lambda reads the final totals.
                        bool _myPlayerFold = false;
                        int numberFold = 0;

                        Task.Run(() =>

                        {

                            _MatchManager.IsPlaying = false;

                            IList _listPlayerEnd = (IList)response["33"];

                            List<XiToTurnUser> _endUsers = new List<XiToTurnUser>();

                            for (int i = 0; i < _listPlayerEnd.Count; i++)
                            {
                                XiToTurnUser _endUserData = new XiToTurnUser();
                                _endUserData.PasterDataMatchEnd((IDictionary)_listPlayerEnd[i]);

                                _endUsers.Add(_endUserData);

                                if (_endUserData.IsFold && _endUserData.Uid == myPlayer.Uid)
                                {
                                    _myPlayerFold = true;
                                }

                                if (_endUserData.IsFold)
                                {
                                    numberFold++;
                                }
                            }

                            for (int i = 0; i < _listPlayerEnd.Count; i++)
                            {

                                     // Declared inside the loop body, so each queued lambda keeps
                                     // its own entry.
                                     XiToTurnUser _endUserData = _endUsers[i];

                                UnityMainThreadDispatcher.Instance().Enqueue(() =>

                                {
                                    UserModel _playerData = _MatchManager.GetPlayerByUid(_endUserData.Uid);

                                    _playerData.Money = _endUserData.Cash;
                                    _playerData.IsOutGame = _endUserData.OutGame;
                                    _playerData.PlayerUI.GetComponent<IngamePlayerController>().UpdateData(_playerData);

                                    _playerData.PlayerUI.GetComponent<IngamePlayerController>().EndgameStatus(_endUserData);
                                    _playerData.Ready = false;

                                    // The focus-card highlight is delayed one second so the card
                                    // reveal below can run first.
                                    StartCoroutine(ShowForcusCardMatchEnd(_endUserData,_playerData));


                                    _playerData.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_endUserData.WinMoney);

                                    if (_endUserData.Uid == myPlayer.Uid)
                                    {
                                        myPlayer.Money = _endUserData.Cash;

                                        // Only the local player hears a result: a win sound for
                                        // positive WinMoney, a loss sound for negative, nothing
                                        // for zero.
                                        if(_endUserData.WinMoney > 0)
                                        {
                                            MPSoundManager.getInstance().PlaySound("thangroi");
                                        }
                                        else if(_endUserData.WinMoney < 0)
                                        {
                                            MPSoundManager.getInstance().PlaySound("thua");
                                        }
                                    }

                                    // Hands are revealed only when at least two players stayed in
                                    // and the local player did not fold; a folded player's hand
                                    // stays hidden. For example, with 4 players and 2 folds, 2 < 3
                                    // reveals the two live hands; with 3 folds, 3 < 3 reveals
                                    // nothing.
                                    if (numberFold < (_listPlayerEnd.Count) - 1)
                                    {
                                        if (!_myPlayerFold)
                                        {
                                            if (!_endUserData.IsFold)
                                            {
                                                _playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().OpenCardXitoEndGame(CenterCard, _endUserData.cards);
                                                _playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().UpdateXiToTypeCard(_endUserData.CardType);
                                            }
                                        }
                                    }

                                    // The fold flag is cleared after the reveal check so the next
                                    // match starts with every seat unfolded.
                                    _playerData.IsFold = false;
                                });

                               

                            }

                            // Queued after every per-player update, so the full UI refresh and the
                            // reset coroutines see the final results.
                            UnityMainThreadDispatcher.Instance().Enqueue(() =>

                            {

                                     UpdateUI(_MatchManager);
						            StartCoroutine (ResetMatchUI ());
						            StartCoroutine(UpdatePlayerEnd());
						            StartCoroutine (ResetTotalBet ());
                            });



                        });

                    });

                }
                break;
        }

    }


    /// <summary>
    /// Clears the pot label two seconds after the match ends, unless a new match has set IsPlaying
    /// again in the meantime.
    /// </summary>
    IEnumerator ResetTotalBet()
    {

        yield return new WaitForSeconds(2f);

        if (!_MatchManager.IsPlaying)
        {
            TotalBet.text = "0";
        }
    }

}
