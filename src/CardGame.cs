/*
 * Abstract base for card-game screens built on CardBaseGame. It binds the match's player list to
 * the scene's seat objects, finds the local user's seat and picks the starting UI from whether
 * play is running. Subclasses fill hooks such as FirstDrawCard, MyTurn, GameStart and BeforeStart.
 * Most helpers filter seats by whether the CardPlayer's User object is active and whether it is
 * observing. Incoming chat goes to the popup and to the sender's seat on the main thread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public abstract class CardGame : CardBaseGame {

    [SerializeField] protected GameObject Canvas;
    [SerializeField] protected GameObject PopupChatInGame;
    [SerializeField] protected GameObject CardsFull;
    protected CardFull cardFull;
    [SerializeField] protected List<GameObject> Players;
    protected GameObject MyPlayer;
    protected CardPlayer MyCardPlayer;
    [SerializeField] protected Button BtnStart;
    [SerializeField] protected Button BtnReady;

    protected override void Awake()
    {
        base.Awake();
        // Caches the CardFull component that ResetUI and subclasses use for card animation.
        cardFull = CardsFull.GetComponent<CardFull>();
    }

    protected override void Start() {
        base.Start();
        if (PopupChatInGame != null) {
            // The chat popup is optional; when present, it receives the match id.
            PopupChatInGame.GetComponent<ChatInGameController>()._matchID = _MatchManager.Match_id;
        }
    }

    // Update is called once per frame
    protected override void Update() {
        base.Update();
    }

    protected override void SetupMusic() { }

    /// <summary>
    /// Fills seats in order from the match's player list, and players beyond the seat count are
    /// skipped. The rest of the method expects one seat whose Id equals myPlayer.Uid, since
    /// MyCardPlayer is read right after.
    /// </summary>
    protected override void SetupUIStart() {
        int lengthPlayer = Players.Count;
        int lengthPlayerInMatch = _MatchManager.ListPlayer.Count;
        for (int i = 0; i < lengthPlayerInMatch; i++) {
            if (i >= lengthPlayer) {
                break;
            }
            GameObject playerTemp = Players[i];
            CardPlayer cardPlayerTemp = playerTemp.GetComponent<CardPlayer>();
            cardPlayerTemp.InGame(_MatchManager.ListPlayer[i]);
            if (cardPlayerTemp.Id == myPlayer.Uid) {// kiem tra minh la ai
                MyPlayer = playerTemp;
                MyCardPlayer = cardPlayerTemp;
            }
        }
        ResetUI();
        // During play, cards are drawn first. Observers only watch; participants get the game UI,
        // and MyTurn receives true when the current turn id matches the local seat.
        if (isPlaying) {
            FirstDrawCard();
            if (MyCardPlayer.IsObserve) {//khan gia
                Watching();
            } else {
                GameStart();
                MyTurn(currentTurnId == MyCardPlayer.Id);
            }
        } else {
            BeforeStart();
        }
    }

    /// <summary>
    /// Clears table cards and resets only seats whose User object is active.
    /// </summary>
    protected virtual void ResetUI() {
        cardFull.destroyAllCards();
        List<GameObject> playersInGame = GetPlayersInGame();
        foreach (GameObject playerInGame in playersInGame) {
            playerInGame.GetComponent<CardPlayer>().ResetUI();
        }
    }

    protected virtual void FirstDrawCard() { }

    protected virtual void BeforeStart() {
        // A seat with ImgCrown active sees Start; any other seat sees Ready.
        BtnReady.gameObject.SetActive(!MyCardPlayer.ImgCrown.activeSelf);
        BtnStart.gameObject.SetActive(MyCardPlayer.ImgCrown.activeSelf);
        BtnReady.interactable = true;
    }

    protected virtual void GameStart() {
        BtnReady.gameObject.SetActive(false);
        BtnStart.gameObject.SetActive(false);
    }

    protected virtual void Watching() {
        BtnReady.gameObject.SetActive(false);
        BtnStart.gameObject.SetActive(false);
    }

    protected virtual void MyTurn(bool isMyTurn) { }

    protected virtual void BtnAddListener() { }

    /// <summary>
    /// Seats with an active User, observers included, in Players order.
    /// </summary>
    protected List<GameObject> GetPlayersInGame() {
        List<GameObject> players = new List<GameObject>();
        foreach (GameObject player in Players) {
            if (player.GetComponent<CardPlayer>().User.activeSelf) {
                players.Add(player);
            }
        }
        return players;
    }

    protected List<GameObject> GetPlayersPlaying() {
        List<GameObject> players = new List<GameObject>();
        foreach (GameObject player in Players) {
            CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
            if (cardPlayer.User.activeSelf && !cardPlayer.IsObserve) {
                players.Add(player);
            }
        }
        return players;
    }

    /// <summary>
    /// Returns 0 when the id is absent, which matches the result for the first seat.
    /// </summary>
    protected int GetIndexOfPlayer(List<GameObject> playersPlaying, int playerId) {
        for (int i = 0; i < playersPlaying.Count; i++) {
            if (playersPlaying[i].GetComponent<CardPlayer>().Id == playerId) {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses the same filter as GetPlayersPlaying but returns CardsDraw transforms, the form
    /// CardFull.drawCardsFor takes for round-robin dealing.
    /// </summary>
    protected List<Transform> GetTransformsDrawCards() {
        List<Transform> playerTransforms = new List<Transform>();
        foreach (GameObject player in Players) {
            CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
            if (cardPlayer.User.activeSelf && !cardPlayer.IsObserve) {
                playerTransforms.Add(cardPlayer.CardsDraw.transform);
            }
        }
        return playerTransforms;
    }

    protected List<GameObject> GetPlayersObserve() {
        List<GameObject> players = new List<GameObject>();
        foreach (GameObject player in Players) {
            CardPlayer cardPlayer = player.GetComponent<CardPlayer>();
            if (cardPlayer.User.activeSelf && cardPlayer.IsObserve) {
                players.Add(player);
            }
        }
        return players;
    }

    /// <summary>
    /// Sets the flag on every seat, empty ones included.
    /// </summary>
    protected void SetPlayersObserve(bool isObserve) {
        foreach (GameObject player in Players) {
            player.GetComponent<CardPlayer>().IsObserve = isObserve;
        }
    }

    /// <summary>
    /// First seat whose User is inactive, or null when every seat is occupied.
    /// </summary>
    protected GameObject GetPlayerOutGame() {
        foreach (GameObject player in Players) {
            if (!player.GetComponent<CardPlayer>().User.activeSelf) {
                return player;
            }
        }
        return null;
    }

    protected GameObject GetPlayerById(int id) {
        foreach (GameObject player in Players) {
            if (player.GetComponent<CardPlayer>().Id == id) {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the displayed name text exactly and returns the first match or null.
    /// </summary>
    protected GameObject GetPlayerByName(string name) {
        foreach (GameObject player in Players) {
            if (player.GetComponent<CardPlayer>().UserName.text.Equals(name)) {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Unknown ids are ignored without effect.
    /// </summary>
    protected void SetCountingDownForPlayerId(int id, bool isStart, float duration) {
        GameObject player = this.GetPlayerById(id);
        if (player == null) {
            return;
        }
        player.GetComponent<CardPlayer>().CountingDown(isStart, duration);
    }

    /// <summary>
    /// Reads the sender and message keys on the calling thread. Unity objects are touched only
    /// inside the enqueued action, which the dispatcher runs on the main thread. The sender's seat
    /// shows the message with 5 as the last ShowChat argument.
    /// </summary>
    protected override void CHAT(IDictionary response) {
        RoomChatModel chatModel = new RoomChatModel();
        chatModel.userName = response["sender"].ToString();
        chatModel.msg = response["msg"].ToString();
        UnityMainThreadDispatcher.Instance().Enqueue(() => {
            if (PopupChatInGame != null) {
                PopupChatInGame.GetComponent<ChatInGameController>().UpdateChat(chatModel);
            }
            GameObject player = GetPlayerByName(chatModel.userName);
            if (player != null) {
                player.GetComponent<CardPlayer>().ShowChat(true, chatModel.msg, 5);
            }

        });
    }
}
