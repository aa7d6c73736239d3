/*
 * Runs the client side of a Phom card table. It turns server responses into card animations, money
 * updates and button visibility, and turns button presses into UDP requests. On start, a coroutine
 * waits for loading and then rebuilds the table from the _MatchManager snapshot: hands, played
 * cards, eaten cards and laid-down phom. Server messages enter through pasterDataResponse and are
 * chosen by their "mid" value. They are parsed inside Task.Run, and their Unity object work is
 * queued on UnityMainThreadDispatcher, which mostly starts one of the *Anylytics coroutines. Those
 * coroutines set curPlayerStatus and the isU/isAnBai/isHaBai/isGuiBai flags, and
 * UpdatePhomPlayerStatus turns that state into which buttons are shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using BeardedManStudios.Threading;

/// <summary>
/// Uses inherited members such as _MatchManager, myPlayer, CenterCard, CenterPlayingCard and
/// isFinishLoad throughout. It fetches both IngamePlayerController and PhomPlayerController from
/// the same PlayerUI object, depending on which members a step needs.
/// </summary>
public class PlayPhomController : BaseGamePlayController<IngamePlayerController> {
    /// <summary>
    /// Button objects assigned in the inspector, whose visibility UpdatePhomPlayerStatus switches
    /// per phase. ImgBoBai's child Text shows the remaining deck count, formatted "00", so 7 shows
    /// as "07"; it is cleared when the match ends.
    /// </summary>
    [SerializeField]
    private GameObject
    BtnDanh,
    BtnXepBai,
    BtnAn,
    BtnHaBai,
    BtnGuiBai,
    BtnTimeStart,
    BtnU,
    BtnRutBai,

    ImgBoBai;

    /// <summary>
    /// Local turn phase. Only UpdatePhomPlayerStatus reads it, so assigning it changes nothing on
    /// screen until that method is called.
    /// </summary>
    private PhomStatus curPlayerStatus;

    /// <summary>
    /// Set from the deal, draw and eat responses. It only shows or hides BtnU, in the DanhBai and
    /// Habai phases.
    /// </summary>
    private bool isU = false;
    /// <summary>
    /// True when the discard just played may be eaten by me. It decides whether BtnAn appears in
    /// the BocBai phase.
    /// </summary>
    private bool isAnBai = false;

    /// <summary>
    /// Static, so every instance of this controller shares it. MatchEndAnylytics clears it together
    /// with isGuiBai at the end of each match.
    /// </summary>
    public static bool isHaBai = false;
    public static bool isGuiBai = false;

    /// <summary>
    /// UpdatePhomPlayerStatus clears it on every call, then sets it again only in the DanhBai or
    /// Habai phase while isHaBai is true.
    /// </summary>
    public static bool fistHaBai = false;

    /// <summary>
    /// Set by each outgoing action and read by PhomShowLoading. pasterDataResponse clears it on a
    /// code 0 response or on any response whose mid is not ACTION_GAME_PHOM_HABAI.
    /// </summary>
    bool sendData = false;

    /// <summary>
    /// The played card currently animated as eatable for me. The next play, draw or eat response
    /// switches its animation off and clears this reference, so at most one card is highlighted.
    /// </summary>
    private GameObject _cardCanEat;

    /// <summary>
    /// Starts the table rebuild after the base setup has run.
    /// </summary>
    protected override void Start() {
        base.Start();

        StartCoroutine(UpdateMatchStatus());
    }

    protected override void Update() {
        base.Update();
    }


    /// <summary>
    /// Waits until isFinishLoad is true, then rebuilds the view from _MatchManager. With no match
    /// playing it only sets ChoVanMoi. Otherwise it draws every non-observing player's cards and
    /// resolves my phase from phomComponent.phomStatus. It ends with UpdatePhomPlayerStatus in both
    /// cases.
    /// </summary>
    IEnumerator UpdateMatchStatus() {
        while (!isFinishLoad) {

            // Any plain value yielded from a Unity coroutine waits one frame, so this loop checks
            // the load flag once per frame.
            yield return false;
        }
        if (!_MatchManager.IsPlaying) {
            BtnDanh.SetActive(false);
            BtnXepBai.SetActive(false);
            curPlayerStatus = PhomStatus.ChoVanMoi;
        } else {
            UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
            UserModel currentPlayer = _MatchManager.GetPlayerByUid(_MatchManager.curTurnId);
            if (currentPlayer != null) {
                // Restores the thinking indicator on whoever holds the turn in the snapshot.
                currentPlayer.PlayerUI.GetComponent<PhomPlayerController>().PlayerThingking(true);
            }
            ImgBoBai.GetComponentInChildren<Text>().text = _MatchManager.phomComponent.RemainCard.ToString("00");
            for (int a = 0; a < _MatchManager.ListPlayer.Count; a++) {
                UserModel player = _MatchManager.ListPlayer[a];
                if (!player.IsObserve) {
                    // My own hand is drawn face up from the snapshot string. The eaten cards in it
                    // are marked one second later by showEatCardOnHand.
                    if (player.Uid == myPlayer.Uid) {
                        player.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, _MatchManager.onHandCard);
                        StartCoroutine(showEatCardOnHand(player.EatCard));
                    } else {
                        // Other players get a fixed count of 5 face-down cards, not a count taken
                        // from the snapshot.
                        player.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 5);
                        // Eaten cards are shown only for players who have not laid down.
                        // HaBaiAnylytics also resets the eat view when a player lays down, so a
                        // live game and a rebuilt one look the same.
                        if (player.listHaPhomModel == null || player.listHaPhomModel.Count == 0) {
                            var EatCards = player.PlayerUI.GetComponent<PhomPlayerController>().PhomEatCardView;
                            EatCards.GetComponent<PhomPlayCardController>().ShowPlayCard(player.EatCard, CenterCard, true);
                        }
                    }
                    var PhomPlayCardView = player.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
                    PhomPlayCardView.GetComponent<PhomPlayCardController>().ShowPlayCard(player.PlayCard, CenterCard, false);

                    // Replays each laid-down phom and any cards sent onto it, animated from that
                    // player's hand position.
                    if (player.listHaPhomModel != null && player.listHaPhomModel.Count > 0) {
                        GameObject _listPhomUI = player.PlayerUI.GetComponent<PhomPlayerController>().PhomHaBaiCardView;
                        GameObject _onhandCard = player.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView;
                        foreach (HaPhomModel habaiPhom in player.listHaPhomModel) {
                            _listPhomUI.GetComponent<EndPhomCardController>().AddPhomCardOtherPlayer(habaiPhom.phomGoc, habaiPhom.idPhom, CenterCard, _onhandCard.transform.position);
                            if (habaiPhom.cardGui.Length > 0) {
                                _listPhomUI.GetComponent<EndPhomCardController>().AddGuiPhomCardOtherPlayer(habaiPhom.cardGui, habaiPhom.idPhom, CenterCard, _onhandCard.transform.position);
                            }
                        }
                    }
                }
            }
            // Observers get a waiting notice and no play buttons, because the table is mid-match.
            if (_myPlayer.IsObserve) {
                curPlayerStatus = PhomStatus.NgoiXem;
                BtnDanh.SetActive(false);
                BtnXepBai.SetActive(false);
                ShowNotificatonOnGame("Bàn đang chơi vui lòng đợi hết ván.");
            } else {
                BtnDanh.SetActive(true);
                BtnXepBai.SetActive(true);
                // On my turn, the server status maps to a local phase. CAN_DRAW_CARD gives BocBai,
                // and CAN_DRAW_OR_EAT_CARD gives BocBai with isAnBai. CARD_ON_HAND gives Habai
                // with isHaBai, and CARD_ON_HAND_CAN_SEND gives DanhBai with isGuiBai. CARD_PLAYED
                // gives DanhBai. Any other status leaves curPlayerStatus as it was.
                if (_MatchManager.curTurnId == _myPlayer.Uid) {
                    _myPlayer.PlayerUI.GetComponent<PhomPlayerController>().PlayerThingking(true);
                    BtnDanh.GetComponent<Button>().interactable = true;
                    if (_MatchManager.phomComponent.phomStatus == (int)PlayPhomAction.CAN_DRAW_CARD) {
                        curPlayerStatus = PhomStatus.BocBai;
                    } else if (_MatchManager.phomComponent.phomStatus == (int)PlayPhomAction.CAN_DRAW_OR_EAT_CARD) {
                        curPlayerStatus = PhomStatus.BocBai;
                        isAnBai = true;
                    } else if (_MatchManager.phomComponent.phomStatus == (int)PlayPhomAction.CARD_ON_HAND) {
                        curPlayerStatus = PhomStatus.Habai;
                        isHaBai = true;
                        fistHaBai = true;
                    } else if (_MatchManager.phomComponent.phomStatus == (int)PlayPhomAction.CARD_ON_HAND_CAN_SEND) {
                        curPlayerStatus = PhomStatus.DanhBai;
                        isGuiBai = true;
                    } else if (_MatchManager.phomComponent.phomStatus == (int)PlayPhomAction.CARD_PLAYED) {
                        curPlayerStatus = PhomStatus.DanhBai;
                    }
                } else {
                    BtnDanh.GetComponent<Button>().interactable = false;
                    curPlayerStatus = PhomStatus.ChoLuot;
                }
                if (isGuiBai) {
                    GameObject _onhandCard = _myPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView;
                    StartCoroutine(_onhandCard.GetComponent<OnhandCardController>().ShowCardGui(_MatchManager.phomComponent.sendCard));
                }
            }
            // Clears the snapshot hand string once it has been used for drawing.
            _MatchManager.onHandCard = string.Empty;
        }
        UpdatePhomPlayerStatus();
    }

    /// <summary>
    /// Waits one second, then marks the eaten cards in my hand and refreshes my phom highlights
    /// from onHandPhom when there are any. Two seconds after that it sets phomComponent to null, so
    /// code reading it later sees null.
    /// </summary>
    IEnumerator showEatCardOnHand(string cards) {
        yield return new WaitForSeconds(1);
        
        UserModel player = _MatchManager.GetPlayerByUid(myPlayer.Uid);
        player.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().PhomShowEatcard(cards);

        player.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().PhomShowEatcard(cards);
        if (_MatchManager.phomComponent != null && _MatchManager.phomComponent.onHandPhom.Length > 0) {
            StartCoroutine(UpdatePhomCard(_MatchManager.phomComponent.onHandPhom));
        }
        yield return new WaitForSeconds(2);
        _MatchManager.phomComponent = null;
    }

    /// <summary>
    /// Maps a PhomActions value to its handler. Values that match no branch do nothing.
    /// </summary>
    public void GamePhomAction(int action) {
        if (action == (int)PhomActions.PHOM_DANH) {
            DanhAction();
        } else if (action == (int)PhomActions.PHOM_AN_BAI) {
            AnBaiAction();
        } else if (action == (int)PhomActions.PHOM_XEB_BAI) {
            ResortCardAction();
        } else if (action == (int)PhomActions.PHOM_RUT_BAI) {
            RutBaiAction();
        } else if (action == (int)PhomActions.PHOM_HA_BAI) {
            HaBaiAction();
        } else if (action == (int)PhomActions.PHOM_NU) {
            PhomUAction();
        } else if (action == (int)PhomActions.PHOM_GUI_BAI) {
            GuiBaiAction();
        }
    }

    /// <summary>
    /// Sets which buttons show for curPlayerStatus. BocBai shows RutBai and shows An only when
    /// isAnBai. ChoLuot shows Danh but disabled. DanhBai enables Danh, and HaBai, U and GuiBai
    /// follow their flags. Habai shows HaBai and hides Danh. ChoVanMoi and NgoiXem hide everything,
    /// including XepBai. A button a case doesn't touch keeps its previous state; for example, only
    /// those last two cases touch XepBai.
    /// </summary>
    void UpdatePhomPlayerStatus() {
        fistHaBai = false;
        switch (curPlayerStatus) {
            case PhomStatus.BocBai:
                BtnAn.SetActive(isAnBai);
                BtnAn.GetComponent<Button>().interactable = true;
                BtnRutBai.SetActive(true);
                BtnRutBai.GetComponent<Button>().interactable = true;
                BtnDanh.SetActive(false);
                BtnDanh.GetComponent<Button>().interactable = false;
                BtnU.SetActive(false);
                BtnHaBai.SetActive(false);
                BtnGuiBai.SetActive(false);
                break;
            case PhomStatus.ChoLuot:
                BtnAn.SetActive(false);
                BtnRutBai.SetActive(false);
                BtnDanh.SetActive(true);
                BtnDanh.GetComponent<Button>().interactable = false;
                BtnU.SetActive(false);
                BtnHaBai.SetActive(false);
                BtnGuiBai.SetActive(false);
                break;
            case PhomStatus.ChoVanMoi:
                BtnAn.SetActive(false);
                BtnRutBai.SetActive(false);
                BtnDanh.SetActive(false);
                BtnU.SetActive(false);
                BtnHaBai.SetActive(false);
                BtnXepBai.SetActive(false);
                BtnGuiBai.SetActive(false);
                break;
            case PhomStatus.DanhBai:
                BtnAn.SetActive(false);
                BtnRutBai.SetActive(false);
                BtnDanh.SetActive(true);
                BtnDanh.GetComponent<Button>().interactable = true;
                BtnHaBai.SetActive(isHaBai);
                BtnU.SetActive(isU);
                BtnGuiBai.SetActive(isGuiBai);
                if (isHaBai) {
                    fistHaBai = true;
                }
                break;
            case PhomStatus.Habai:
                BtnAn.SetActive(false);
                BtnRutBai.SetActive(false);
                BtnDanh.SetActive(false);
                BtnHaBai.SetActive(true);
                BtnU.SetActive(isU);
                BtnGuiBai.SetActive(false);
                if (isHaBai) {
                    fistHaBai = true;
                }
                break;
            case PhomStatus.NgoiXem:
                BtnAn.SetActive(false);
                BtnRutBai.SetActive(false);
                BtnDanh.SetActive(false);
                BtnU.SetActive(false);
                BtnHaBai.SetActive(false);
                BtnXepBai.SetActive(false);
                BtnGuiBai.SetActive(false);

                break;
        }
    }

    /// <summary>
    /// Asks my hand view to re-sort its cards. DanhAction also calls it when the selection string
    /// is 3 or more characters long.
    /// </summary>
    public void ResortCardAction() {
        UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
        _myPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ResortListCardPhom();
    }

    #region - PHOM DATA ANYLYTICS
    /// <summary>
    /// Handles a server message after the base class has processed it. Messages without "code" are
    /// ignored. Code 0 clears sendData and skips all game handling. Otherwise the "mid" value picks
    /// a branch, and unknown mids fall through the switch with no effect.
    /// </summary>
    public override void pasterDataResponse(IDictionary response) {
        base.pasterDataResponse(response);
        if (response["code"] == null) {
            return;
        } else {
            string mid = response["mid"].ToString();
            int code = int.Parse(response["code"].ToString());
            if (code == 0) {
                sendData = false;
                return;
            }
            // A lay-down response leaves sendData as it was. Every other handled response clears
            // it, which stops a pending loading indicator from appearing.
            if (int.Parse(mid) != (int)ActionTypes.ACTION_GAME_PHOM_HABAI) {
                sendData = false;
            }
            switch (int.Parse(mid)) {
                // Deal of a new round. Keys "f" = match number, "b" = my cards, "c" = uid that
                // starts, "d" = seat order list, "g" = remaining deck count. A value of 1 in "h"
                // sets isU, and "i" holds my phom string. Values are parsed in Task.Run;
                // everything touching Unity objects is queued for the main thread.
                case (int)ActionTypes.ACTION_GAME_CHIA_BAI: {
                        Debug.Log("GET_POKER_NEW: ");
                        Task.Run(() => {
                            isHaBai = false;
                            // vao trang thai dang choi
                            _MatchManager.MatchNumb = int.Parse(response["f"].ToString()); // Lay số ván
                            string cards = response["b"].ToString();
                            int begin_uid = int.Parse(response["c"].ToString());

                            IList orderList = (IList)response["d"];

                            int cardRemain = short.Parse(response["g"].ToString());
                            isU = (short.Parse(response["h"].ToString()) == 1);
                            string _phomCard = response["i"].ToString();
                            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                #region - MAIN TASK
                                ImgBoBai.GetComponentInChildren<Text>().text = cardRemain.ToString("00");
                                MPSoundManager.getInstance().PlaySound("chiabai");
                                // The seat order is applied before UpdateUI and
                                // drawCardGetPokerPhom, because both walk
                                // _MatchManager.ListPlayer.
                                _MatchManager.ResortPlayerWithOrder(orderList);
                                _MatchManager.IsPlaying = true;
                                _MatchManager.curTurnId = begin_uid;
                                UpdateUI(_MatchManager);
                                drawCardGetPokerPhom(cards);
                                UserModel curPlayer = _MatchManager.GetPlayerByUid(begin_uid);
                                if (curPlayer != null) {
                                    curPlayer.PlayerUI.GetComponent<PhomPlayerController>().PlayerThingking(true);
                                }
                                BtnXepBai.SetActive(true);
                                // The starting player goes straight to DanhBai with no draw;
                                // everyone else waits in ChoLuot.
                                if (begin_uid == myPlayer.Uid) {
                                    curPlayerStatus = PhomStatus.DanhBai;
                                } else {
                                    curPlayerStatus = PhomStatus.ChoLuot;
                                }
                                UpdatePhomPlayerStatus();

                                // Highlights the phom already present in the dealt hand, but only
                                // when the server sent one.
                                if (_phomCard.Length > 0) {
                                    StartCoroutine(UpdatePhomCard(_phomCard));
                                }
                                updateMatchDetail();
                                #endregion
                            });
                        }, 0);
                        break;
                    }
                // Card played. Keys "a" = card, "3" = uid that played, "b" = uid that acts next,
                // and "c" = 1 when the next player may eat it. An "i" key means a card also moves
                // between two players' played piles, which is queued before the main update.
                case (int)ActionTypes.ACTION_GAME_PHOM_DANH: {
                        Task.Run(() => {
                            string cards = response["a"].ToString();
                            int curID = int.Parse(response["3"].ToString());
                            int nextID = int.Parse(response["b"].ToString());
                            int canEat = int.Parse(response["c"].ToString());
                            if (response["i"] != null) {
                                PhomSwapCardModel _swapCardModel = new PhomSwapCardModel();
                                _swapCardModel.PasterDataModel(response);
                                UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                    StartCoroutine(SwapCardAnylytics(_swapCardModel));
                                });
                            }
                            UserModel currPlayerTurn = _MatchManager.GetPlayerByUid(curID);
                            UserModel nextPlayer = _MatchManager.GetPlayerByUid(nextID);
                            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                #region - MAIN TASK
                                currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().PlayerThingking(false);
                                nextPlayer.PlayerUI.GetComponent<PhomPlayerController>().PlayerBocBaiTimer();

                                // Any earlier eatable highlight is removed first, so only the
                                // newest discard can carry it.
                                if (_cardCanEat != null) {
                                    _cardCanEat.GetComponent<PhomCardController>().ShowAnimationCanEat(false);
                                    _cardCanEat = null;
                                }
                                GameObject CardTmp;
                                if (curID == myPlayer.Uid) {
                                    var PhomPlayCardView = currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
                                    CardTmp = currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetCardPlayPhom(cards);
                                    CardTmp.GetComponent<PhomCardController>().reset();
                                    Outline outLine = CardTmp.GetComponent<Outline>();
                                    outLine.enabled = false;
                                    GameObject _CardPlay = PhomPlayCardView.GetComponent<PhomPlayCardController>().AddPlayerCard(CardTmp);
                                    _CardPlay.GetComponent<PhomCardController>().reset();
                                    Outline _outLine = _CardPlay.GetComponent<Outline>();
                                    _outLine.enabled = false;
                                    curPlayerStatus = PhomStatus.ChoLuot;
                                    if (response["d"] != null) {
                                        string _phomStr = response["d"].ToString();
                                        StartCoroutine(UpdatePhomCard(_phomStr));
                                    }
                                } else {
                                    // For another player, a card is built from the string and
                                    // animated from their hand position to their played pile, with
                                    // a placing sound.
                                    var PhomPlayCardView = currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
                                    CardTmp = PhomPlayCardView.GetComponent<PhomPlayCardController>().AddOtherPlayerCard(cards, currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.transform.position, CenterCard);
                                    MPSoundManager.getInstance().PlaySound("cardPlace1");
                                }
                                if (nextID == myPlayer.Uid) {
                                    curPlayerStatus = PhomStatus.BocBai;
                                    if (canEat == 1) {
                                        CardTmp.GetComponent<PhomCardController>().ShowAnimationCanEat(true);
                                        _cardCanEat = CardTmp;
                                    }
                                    isAnBai = (canEat == 1);
                                }
                                UpdatePhomPlayerStatus();
                                #endregion
                            });
                        }, 0);
                        break;
                    }
                // Card drawn from the deck. The parsed model drives BocBaiAnylytics; the deck
                // counter and any eatable highlight are updated right away.
                case (int)ActionTypes.ACTION_GAME_PHOM_BOCBAI: {
                        Task.Run(() => {
                            PhomBocBaiModel _bocbaiModel = new PhomBocBaiModel();
                            _bocbaiModel.PasterDataModel(response);
                            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                StartCoroutine(BocBaiAnylytics(_bocbaiModel));
                                ImgBoBai.GetComponentInChildren<Text>().text = _bocbaiModel.cardRemain.ToString("00");

                                if (_cardCanEat != null) {
                                    _cardCanEat.GetComponent<PhomCardController>().ShowAnimationCanEat(false);
                                    _cardCanEat = null;
                                }
                            });
                        }, 0);
                        break;
                    }
                // Card eaten. The highlight is cleared before AnBaiAnylytics runs. An optional "i"
                // key queues a pile-to-pile card move after it.
                case (int)ActionTypes.ACTION_GAME_PHOM_ANBAI: {
                        Task.Run(() => {
                            PhomAnBaiModel _phomAnBai = new PhomAnBaiModel();
                            _phomAnBai.PasterDataModel(response);
                            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                if (_cardCanEat != null) {
                                    _cardCanEat.GetComponent<PhomCardController>().ShowAnimationCanEat(false);
                                    _cardCanEat = null;
                                }
                                StartCoroutine(AnBaiAnylytics(_phomAnBai));
                            });
                            if (response["i"] != null) {
                                PhomSwapCardModel _swapCardModel = new PhomSwapCardModel();
                                _swapCardModel.PasterDataModel(response);
                                UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                    StartCoroutine(SwapCardAnylytics(_swapCardModel));
                                });
                            }
                        }, 0);
                        break;
                    }
                // Lay-down response. Everything after parsing happens in HaBaiAnylytics.
                case (int)ActionTypes.ACTION_GAME_PHOM_HABAI: {
                        Task.Run(() => {
                            PhomHaBaiModel _phomHaBai = new PhomHaBaiModel();
                            _phomHaBai.PasterDataModel(response);
                            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                StartCoroutine(HaBaiAnylytics(_phomHaBai));
                            });
                        }, 0);
                        break;
                    }
                // End of match. IsPlaying is set to false at once, before the queued UI work.
                // ResetPhomMatchUI checks this flag when its 5 second wait ends.
                case (int)ActionTypes.ACTION_GAME_PHOM_MATCH_END: {
                        Task.Run(() => {
                            _MatchManager.IsPlaying = false;
                            PhomEndMatchModel _endMatchModel = new PhomEndMatchModel();
                            _endMatchModel.PasterDataModel(response);
                            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                StartCoroutine(MatchEndAnylytics(_endMatchModel));
                                StartCoroutine(ResetPhomMatchUI());

                                StartCoroutine(UpdatePlayerEnd());

                                ImgBoBai.GetComponentInChildren<Text>().text = string.Empty;
                            });
                        }, 0);
                        break;
                    }
                // Sent cards. isGuiBai is cleared right after starting the coroutine.
                // GuiBaiAnylytics yields before doing anything, so the flag is already false when
                // it calls UpdatePhomPlayerStatus, and BtnGuiBai is hidden.
                case (int)ActionTypes.ACTION_GAME_PHOM_GUIBAI: {
                        Task.Run(() => {
                            PhomGuiBaiModel _guibaiModel = new PhomGuiBaiModel();
                            _guibaiModel.PasterDataModel(response);
                            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                                StartCoroutine(GuiBaiAnylytics(_guibaiModel));
                                isGuiBai = false;
                            });
                        }, 0);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Waits 5 seconds after the match ends, then resets every player's view and the center card
    /// area. It skips the reset if a new deal has set IsPlaying back to true in the meantime.
    /// </summary>
    public IEnumerator ResetPhomMatchUI() {
        yield return new WaitForSeconds(5);
        if (!_MatchManager.IsPlaying) {
            for (int a = 0; a < _MatchManager.ListPlayer.Count; a++) {
                _MatchManager.ListPlayer[a].PlayerUI.GetComponent<PhomPlayerController>().ResetPhomPlayer();
            }
            if (CenterPlayingCard != null) {
                CenterPlayingCard.GetComponent<CenterCardPlaying>().ResetCardPlay();
            }
        }
    }

    /// <summary>
    /// The first pass resets every seat's UI and thinking state and marks every player as neither
    /// observing nor out. The second pass deals: my hand face up from the Cards string, and 9
    /// face-down cards to each other player.
    /// </summary>
    void drawCardGetPokerPhom(string Cards) {
        for (int a = 0; a < _MatchManager.ListPlayer.Count; a++) {
            _MatchManager.ListPlayer[a].PlayerUI.GetComponent<PhomPlayerController>().ResetUI();
            _MatchManager.ListPlayer[a].PlayerUI.GetComponent<PhomPlayerController>().PlayerThingking(false);
            _MatchManager.ListPlayer[a].IsObserve = false;
            _MatchManager.ListPlayer[a].IsOutGame = false;
        }
        Debug.Log("Chia bài: " + Cards);
        for (int a = 0; a < _MatchManager.ListPlayer.Count; a++) {
            UserModel player = _MatchManager.ListPlayer[a];
            if (player.Uid == myPlayer.Uid) {
                Debug.Log("chia bài cho mình: " + Cards);
                player.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCard(CenterCard, Cards);
                
            } else {
                Debug.Log("chia bài cho người chơi khác");
                player.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 9);
            }
        }
    }

    /// <summary>
    /// Shows the loading indicator 0.15 seconds after a request, and only if sendData is still set.
    /// A response cleared within that time means no indicator appears.
    /// </summary>
    IEnumerator PhomShowLoading(string msg) {
        yield return new WaitForSeconds(0.15F);
        if (sendData) {
            showProgressLoadingIngame(msg);
        }
    }

    /// <summary>
    /// Plays the selected card. An empty selection does nothing. A selection string of 3 or more
    /// characters re-sorts the hand instead of sending a request.
    /// </summary>
    void DanhAction() {
        UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
        string cards = _myPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetListCardSelect();
        if (cards.Length == 0) {
            return;
        }
        if (cards.Length >= 3) {
            ResortCardAction();
            return;
        }
        sendData = true;
        StartCoroutine(PhomShowLoading("Đánh bài"));
        UDPConnection.getInstance().sendRequest(RequestDataModel.PhomDanhBai(_MatchManager.Match_id, cards));
    }

    /// <summary>
    /// Sends a draw request for the current match. No hand check is made first.
    /// </summary>
    void RutBaiAction() {
        sendData = true;
        StartCoroutine(PhomShowLoading("Rút bài"));
        UDPConnection.getInstance().sendRequest(RequestDataModel.PhomBocBai(_MatchManager.Match_id));
    }

    /// <summary>
    /// Lays down the selected cards. If nothing is selected while the hand still counts phom cards,
    /// it shows a notice and a confirm dialog, whose first button sends an empty lay-down through
    /// HaBaiEmty. If nothing is selected and the count is 0, the empty string is sent directly.
    /// </summary>
    void HaBaiAction() {
        UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
        string cards = _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetListCardSelect();
        int cardOnhandCount = _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetNumberCardPhom();
        if (cards.Length == 0 && cardOnhandCount > 0) {
            ShowNotificatonOnGame("Bạn cần chọn phỏm để hạ.");

            // A new popup is created on each such press; the listener is attached to that popup's
            // own first button.
            GameObject popup = Instantiate(GameUIInstance.GetPopup());
            popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Bạn chưa chọn quân bài để hạ phỏm, bạn có muốn tiếp tục hạ bài không ?");
            popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);

            Button _btn = popup.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1.GetComponent<Button>();
            _btn.onClick.AddListener(delegate {
                HaBaiEmty();
            });
            return;
        }
        sendData = true;
        StartCoroutine(PhomShowLoading("Hạ bài"));
        UDPConnection.getInstance().sendRequest(RequestDataModel.PhomHaBai(_MatchManager.Match_id, cards));
    }

    void HaBaiEmty() {
        sendData = true;
        StartCoroutine(PhomShowLoading("Hạ bài"));
        UDPConnection.getInstance().sendRequest(RequestDataModel.PhomHaBai(_MatchManager.Match_id, string.Empty));
    }

    /// <summary>
    /// Sends the eat request with only the match id. The card to eat is not passed from the client.
    /// </summary>
    void AnBaiAction() {
        sendData = true;
        StartCoroutine(PhomShowLoading("Ăn bài"));
        UDPConnection.getInstance().sendRequest(RequestDataModel.PhomAnBai(_MatchManager.Match_id));
    }

    /// <summary>
    /// Returns true when my hand still counts phom cards. When the count is 0 it sends an empty
    /// lay-down request itself and returns false, and BocBaiAnylytics then skips its button
    /// refresh.
    /// </summary>
    bool checkHaPhom() {
        UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
        int cardOnhandCount = _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetNumberCardPhom();
        if (cardOnhandCount == 0) {
            UDPConnection.getInstance().sendRequest(RequestDataModel.PhomHaBai(_MatchManager.Match_id, string.Empty));
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Waits one frame, then applies a draw. For me it stores isU and isHaBai, adds the drawn card
    /// and refreshes phom highlights, and sets DanhBai, or Habai when a lay-down is due. In Habai
    /// with an empty phom string, checkHaPhom may send an empty lay-down at once. Other players get
    /// one more face-down card.
    /// </summary>
    IEnumerator BocBaiAnylytics(PhomBocBaiModel _bocbaiModel) {
        yield return true;
        UserModel currPlayerTurn = _MatchManager.GetPlayerByUid(_bocbaiModel.uid);
        currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().PlayerThingking(true);
        MPSoundManager.getInstance().PlaySound("cardPlace1");
        if (_bocbaiModel.uid == myPlayer.Uid) {
            isU = _bocbaiModel.isU;
            isHaBai = _bocbaiModel.isHabai;
            currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().PhomAddNewCard(CenterCard, _bocbaiModel.card);
            if (_bocbaiModel.phom.Length > 0) {
                StartCoroutine(UpdatePhomCard(_bocbaiModel.phom));
            }
            curPlayerStatus = PhomStatus.DanhBai;
            if (isHaBai) {
                curPlayerStatus = PhomStatus.Habai;
                if (_bocbaiModel.phom.Length == 0) {
                    if (checkHaPhom()) {
                        UpdatePhomPlayerStatus();
                    }
                } else {
                    UpdatePhomPlayerStatus();
                }
            } else {
                UpdatePhomPlayerStatus();
            }
        } else {
            currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawBlindCard(CenterCard, 1);
        }
    }

    IEnumerator AnBaiAnylytics(PhomAnBaiModel _anbaiModel) {
        yield return true;
        UserModel fightPlayer = _MatchManager.GetPlayerByUid(_anbaiModel.uidFight);
        UserModel beFightPlayer = _MatchManager.GetPlayerByUid(_anbaiModel.uidBefight);
        fightPlayer.PlayerUI.GetComponent<PhomPlayerController>().ShowMoney(_anbaiModel.money);
        beFightPlayer.PlayerUI.GetComponent<PhomPlayerController>().ShowMoney(-_anbaiModel.money);
        GameObject beFightCardPlay = beFightPlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
        fightPlayer.Money = fightPlayer.Money + _anbaiModel.money;
        beFightPlayer.Money = beFightPlayer.Money - _anbaiModel.money;
        fightPlayer.PlayerUI.GetComponent<PhomPlayerController>().UpdatePlayerMoney(fightPlayer);
        beFightPlayer.PlayerUI.GetComponent<PhomPlayerController>().UpdatePlayerMoney(beFightPlayer);
        if (_anbaiModel.uidFight == myPlayer.Uid) {
            GameObject _cardEat = beFightCardPlay.GetComponent<PhomPlayCardController>().GetCardEatOrMove(_anbaiModel.card);
            GameObject fightOnHandCard = fightPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView;
            fightOnHandCard.GetComponent<OnhandCardController>().AddNewPhomCard(_cardEat, _anbaiModel.phomBai);
            fightPlayer.PlayerUI.GetComponent<PhomPlayerController>().PlayerThingking(true);
            isU = _anbaiModel.isU;
            isHaBai = _anbaiModel.isHabai;
            curPlayerStatus = PhomStatus.DanhBai;
            if (isHaBai) {
                curPlayerStatus = PhomStatus.Habai;
            }
            StartCoroutine(UpdatePhomCard(_anbaiModel.phomBai));
            UpdatePhomPlayerStatus();
        } else {
            GameObject _cardEat = beFightCardPlay.GetComponent<PhomPlayCardController>().GetCardEatOrMove(_anbaiModel.card);
            GameObject eatCard = fightPlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomEatCardView;
            GameObject _card = eatCard.GetComponent<PhomPlayCardController>().AddPlayerCard(_cardEat);
            _card.GetComponent<PhomCardController>().BoderYellow.SetActive(true);
            MPSoundManager.getInstance().PlaySound("myturn");
        }
    }
    /// <summary>
    /// Sends the PhomU request with only the match id, behind the same delayed loading indicator.
    /// </summary>
    void PhomUAction() {
        sendData = true;
        StartCoroutine(PhomShowLoading("Ù"));
        UDPConnection.getInstance().sendRequest(RequestDataModel.PhomU(_MatchManager.Match_id));
    }

    /// <summary>
    /// Sends the selected cards to be added to laid-down phom. An empty selection only shows a
    /// notice and sends nothing.
    /// </summary>
    void GuiBaiAction() {
        UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
        string cards = _myPlayer.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetListCardSelect();
        if (cards.Length == 0) {
            ShowNotificatonOnGame("Bạn cần chọn Quân bài để gửi.");
            return;
        }
        sendData = true;
        StartCoroutine(PhomShowLoading("Gửi bài"));
        UDPConnection.getInstance().sendRequest(RequestDataModel.PhomGuiBai(_MatchManager.Match_id, cards));
    }

    /// <summary>
    /// Moves one card from the fromUID player's played pile to the toUID player's pile. It does not
    /// yield until the end, so the move happens as soon as the coroutine is started.
    /// </summary>
    IEnumerator SwapCardAnylytics(PhomSwapCardModel _swapModel) {
        Debug.Log("SwapCardAnylytics :" + _swapModel.card);
        UserModel movePlayer = _MatchManager.GetPlayerByUid(_swapModel.fromUID);
        UserModel receivePlayer = _MatchManager.GetPlayerByUid(_swapModel.toUID);
        GameObject _moveOnhand = movePlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
        GameObject _receiveOnhand = receivePlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
        GameObject _cardMove = _moveOnhand.GetComponent<PhomPlayCardController>().GetCardEatOrMove(_swapModel.card);
        if (_cardMove == null) {
            Debug.Log("=====>>>>>  NULLLLLLLL");
        }
        _receiveOnhand.GetComponent<PhomPlayCardController>().AddPlayerCard(_cardMove);
        yield return true;
    }

    IEnumerator HaBaiAnylytics(PhomHaBaiModel _habaiModel) {
        yield return true;
        UserModel curPlayer = _MatchManager.GetPlayerByUid(_habaiModel.curUId);
        curPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
        GameObject _onhandCard = curPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView;
        GameObject _listPhomUI = curPlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomHaBaiCardView;

        if (_habaiModel.cardGui.Length > 0) {
            curPlayer.PlayerUI.GetComponent<PhomPlayerController>().PlayerBocBaiTimer();
        }
        if (_habaiModel.curUId == myPlayer.Uid) {
            if (_habaiModel.cardGui.Length > 0) {
                isGuiBai = true;
                isHaBai = false;
                StartCoroutine(_onhandCard.GetComponent<OnhandCardController>().ShowCardGui(_habaiModel.cardGui));
            } else {
                isGuiBai = false;
                isHaBai = false;
            }
            for (int n = 0; n < _habaiModel.listPhom.Count; n++) {
                string cards = _habaiModel.listPhom[n];
                List<GameObject> _listCardPhom = _onhandCard.GetComponent<OnhandCardController>().GetListCardPhom(cards);
                _listPhomUI.GetComponent<EndPhomCardController>().AddPhomCard(_listCardPhom, n);
            }

            curPlayerStatus = PhomStatus.DanhBai;
            UpdatePhomPlayerStatus();
        } else {
            var EatCards = curPlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomEatCardView;
            EatCards.GetComponent<PhomPlayCardController>().ResetCards();
            for (int n = 0; n < _habaiModel.listPhom.Count; n++) {
                _listPhomUI.GetComponent<EndPhomCardController>().AddPhomCardOtherPlayer(_habaiModel.listPhom[n], n, CenterCard, _onhandCard.transform.position);
            }
        }
    }

    /// <summary>
    /// Applies sent cards. Each entry names a receiving player and a phom id. My own sends move the
    /// real card objects out of my hand. Others' sends build cards from strings, animated from the
    /// sender's hand position.
    /// </summary>
    IEnumerator GuiBaiAnylytics(PhomGuiBaiModel _guiBaiModel) {
        yield return true;
        UserModel sendPlayer = _MatchManager.GetPlayerByUid(_guiBaiModel.uidSend);
        sendPlayer.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(true);
        GameObject _onhandCard = sendPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView;
        if (_guiBaiModel.uidSend == myPlayer.Uid) {
            for (int i = 0; i < _guiBaiModel.listCardsGui.Count; i++) {
                CardGuiBai _cardsGui = _guiBaiModel.listCardsGui[i];
                UserModel revicePlayer = _MatchManager.GetPlayerByUid(_cardsGui.uidRevice);
                List<GameObject> _listCardPhom = _onhandCard.GetComponent<OnhandCardController>().GetListCardPhom(_cardsGui.cards);
                GameObject _listPhomUI = revicePlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomHaBaiCardView;
                _listPhomUI.GetComponent<EndPhomCardController>().AddGuiPhomCard(_listCardPhom, _cardsGui.phomID);
            }
            curPlayerStatus = PhomStatus.DanhBai;
            UpdatePhomPlayerStatus();

        } else {
            for (int i = 0; i < _guiBaiModel.listCardsGui.Count; i++) {
                CardGuiBai _cardsGui = _guiBaiModel.listCardsGui[i];
                UserModel revicePlayer = _MatchManager.GetPlayerByUid(_cardsGui.uidRevice);
                GameObject _listPhomUI = revicePlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomHaBaiCardView;
                _listPhomUI.GetComponent<EndPhomCardController>().AddGuiPhomCardOtherPlayer(_cardsGui.cards, _cardsGui.phomID, CenterCard, _onhandCard.transform.position);
            }
        }
    }

    /// <summary>
    /// Applies the match result. The winner's rank is replaced when winRank is positive. With
    /// winRank 202, other players become -100 unless their rank is 204; with another positive
    /// winRank, they become 199. With -1, the server ranks stay. Example: endStatus UKhan gives the
    /// winner 201, and a loser with rank 3 becomes 199.
    /// </summary>
    IEnumerator MatchEndAnylytics(PhomEndMatchModel _endModel) {
        yield return true;
        UserModel winPlayer = _MatchManager.GetPlayerByUid(_endModel.winUID);
        int winRank = -1;
        switch (_endModel.endStatus) {
            // The raw status 5 has no PhomEndStatus member and is grouped with U3Tay. Normal and
            // any unlisted value leave winRank at -1.
            case ((int)PhomEndStatus.U3Tay):
            case 5:
                winRank = 202;
                break;
            case ((int)PhomEndStatus.UThuong):
            case ((int)PhomEndStatus.UTron):
                winRank = 200;
                break;
            case ((int)PhomEndStatus.UKhan):
                winRank = 201;
                break;
        }
        for (int a = 0; a < _endModel.listPlayer.Count; a++) {
            PhomEndPlayerModel _playerData = _endModel.listPlayer[a];
            UserModel playerData = _MatchManager.GetPlayerByUid(_playerData.uidPlayer);
            if (playerData == null) {
                continue;
            }
            // Money is replaced with the server's value, not adjusted. The winMoney change is only
            // displayed.
            playerData.Money = _playerData.money;
            playerData.PlayerUI.GetComponent<IngamePlayerController>().PlayerThingking(false);
            playerData.IsOutGame = _playerData.outGame;
            if (winRank > 0 && _playerData.uidPlayer == _endModel.winUID) {
                _playerData.rank = winRank;
            } else {
                if (winRank == 202) {
                    if (_playerData.rank != 204) {
                        _playerData.rank = -100;
                    }
                } else {
                    if (winRank > 0) {
                        _playerData.rank = 199;
                    }
                }
            }
            // A winner whose rank is still 203 after the mapping is shown as rank 1, with the note
            // cleared.
            if (_playerData.uidPlayer == _endModel.winUID && _playerData.rank == 203) {
                _playerData.rank = 1;
                _playerData.note = string.Empty;
            }
            if (playerData.Uid == myPlayer.Uid) {
                myPlayer.Money = playerData.Money;
                myPlayer.IsOutGame = playerData.IsOutGame;
                if (_endModel.winUID == myPlayer.Uid) {
                    MPSoundManager.getInstance().PlaySound("thangroi");
                } else {
                    MPSoundManager.getInstance().PlaySound("thua");
                }
                // My revealed hand is drawn only when my hand view is already empty, so cards
                // still on screen are not drawn twice.
                if (_playerData.cards.Length > 0) {
                    if (playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ListCard.Count == 0) {
                        playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCardEndGame2(_playerData.cards, CenterCard);
                    }
                }
            } else {
                // Other players reveal their final cards, or have their hand cleared when none are
                // sent.
                if (_playerData.cards.Length > 0) {
                    playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().DrawCardEndGame2(_playerData.cards, CenterCard);
                } else {
                    playerData.PlayerUI.GetComponent<IngamePlayerController>().OnHandCardView.GetComponent<OnhandCardController>().ClearOnHandCard();
                }
            }

            var EatCards = playerData.PlayerUI.GetComponent<PhomPlayerController>().PhomEatCardView;
            if (EatCards != null) {
                EatCards.GetComponent<PhomPlayCardController>().ResetCards();
            }

            // Every listed player becomes an observer until the next deal, and Ready is set from
            // Owner before the ready state is displayed.
            playerData.IsObserve = true;
            playerData.Ready = playerData.Owner;
            playerData.PlayerUI.GetComponent<IngamePlayerController>().PhomEndRank(_playerData.rank);
            playerData.PlayerUI.GetComponent<IngamePlayerController>().ShowMoney(_playerData.winMoney);
            if (_playerData.note != null && _playerData.note.Length > 0) {
                playerData.PlayerUI.GetComponent<IngamePlayerController>().PlayerChat(_playerData.note);
            }
            playerData.PlayerUI.GetComponent<IngamePlayerController>().UserReady(playerData.Ready);
        }

        // Places the final played card in the pile of curTurnUID's player. My own card moves out
        // of my hand; others' cards are built from the string.
        if (_endModel.lastCard.Length > 0) {
            UserModel currPlayerTurn = _MatchManager.GetPlayerByUid(_endModel.curTurnUID);
            if (currPlayerTurn != null) {
                if (_endModel.curTurnUID == myPlayer.Uid) { // Quân bài mình đánh ra
                    var PhomPlayCardView = currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
                    var cardPlay = currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.GetComponent<OnhandCardController>().GetCardPlayPhom(_endModel.lastCard);
                    Outline outLine = cardPlay.GetComponent<Outline>();
                    outLine.enabled = false;
                    GameObject _CardPlay = PhomPlayCardView.GetComponent<PhomPlayCardController>().AddPlayerCard(cardPlay);
                    _CardPlay.GetComponent<PhomCardController>().reset();
                } else {
                    var PhomPlayCardView = currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().PhomPlayCardView;
                    PhomPlayCardView.GetComponent<PhomPlayCardController>().AddOtherPlayerCard(_endModel.lastCard, currPlayerTurn.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView.transform.position, CenterCard);
                }
            }
        }

        // Shows the winner's phom. For me the card objects come from my hand; for others they are
        // built from strings.
        if (_endModel.listPhom.Count > 0) {
            GameObject _listPhomUI = winPlayer.PlayerUI.GetComponent<PhomPlayerController>().PhomHaBaiCardView;
            GameObject _onhandCard = winPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView;
            if (winPlayer.Uid == myPlayer.Uid) {
                for (int i = 0; i < _endModel.listPhom.Count; i++) {
                    string cards = _endModel.listPhom[i];
                    List<GameObject> _listCardPhom = _onhandCard.GetComponent<OnhandCardController>().GetListCardPhom(cards);
                    _listPhomUI.GetComponent<EndPhomCardController>().AddPhomCard(_listCardPhom, i);
                }
            } else {
                for (int i = 0; i < _endModel.listPhom.Count; i++) {
                    _listPhomUI.GetComponent<EndPhomCardController>().AddPhomCardOtherPlayer(_endModel.listPhom[i], i, CenterCard, _onhandCard.transform.position);
                }
            }
        }

        // After the player data is applied, all turn flags are cleared and the phase returns to
        // ChoVanMoi so that only the idle button state remains.
        UpdateMyPlayerStatus(_MatchManager);

        isAnBai = false;
        isU = false;
        isHaBai = false;
        isGuiBai = false;
        curPlayerStatus = PhomStatus.ChoVanMoi;
        UpdatePhomPlayerStatus();
    }

    /// <summary>
    /// Waits 0.1 seconds, then hands the phom string to my hand view's own coroutine, which updates
    /// the highlights. Called after deals, plays, draws, eats and the initial rebuild.
    /// </summary>
    IEnumerator UpdatePhomCard(string phomcard) {
        yield return new WaitForSeconds(0.1F);
        UserModel _myPlayer = _MatchManager.GetPlayerByUid(myPlayer.Uid);
        GameObject _onhand = _myPlayer.PlayerUI.GetComponent<PhomPlayerController>().OnHandCardView;
        StartCoroutine(_onhand.GetComponent<OnhandCardController>().UpdatePhomCard(phomcard));
    }
    #endregion

    /// <summary>
    /// Local turn phases. UpdatePhomPlayerStatus maps each one to a fixed button layout.
    /// </summary>
    private enum PhomStatus {
        BocBai = 1,
        DanhBai = 2,
        Habai = 3,
        NgoiXem = 4,
        ChoLuot = 5,
        ChoVanMoi = 6
    }

    /// <summary>
    /// Compared as ints against the endStatus value in MatchEndAnylytics, which maps some of them
    /// to a winner rank.
    /// </summary>
    private enum PhomEndStatus {
        Normal = 0,
        UKhan = 1,
        UThuong = 2,
        UTron = 3,
        U3Tay = 4
    }
}
