/*
 * Runs a card-picking screen. On start it picks a random suit and deals the card images so that
 * exactly three of them show that suit, then asks the player to pick those three. SelectCard,
 * called for the clicked card, keeps at most three picks in order and loads LoginScene once all
 * three match currentType. ClearCardSelect undoes every pick, and createCardRandom can be rerun
 * from the context menu to redeal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class SelectCardController : MonoBehaviour
{
    public Text Notification;
    public Image[] cards;
    public CardType currentType;
    /// <summary>
    /// Picks in the order they were made; index 0 is the oldest and is dropped first.
    /// </summary>
    public List<CardSelectController> cardsSelected = new List<CardSelectController>();

    // Start is called before the first frame update
    void Start()
    {
        createCardRandom();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SelectCard(){
        // Relies on the clicked UI object being the selected one and carrying a
        // CardSelectController.
        GameObject currentSelectGameObject = EventSystem.current.currentSelectedGameObject;
        CardSelectController cardSelectController = currentSelectGameObject.GetComponent<CardSelectController>();

        cardSelectController.ToggleSelected();

        if(cardSelectController.isSelected){
            //add
            cardsSelected.Add(cardSelectController);
            // A fourth pick deselects and drops the oldest, so with picks A, B, C, adding D leaves
            // B, C, D.
            if(cardsSelected.Count > 3){
                //remove
                cardsSelected[0].ToggleSelected();
                cardsSelected.RemoveAt(0);
            }
        }else{
            cardsSelected.Remove(cardSelectController);
        }

        // Compares the type each CardSelectController reports, not its id.
        if(cardsSelected.Count == 3){
            bool isSameType = true;
            for(int i = 0; i < 3; i++){
                if(cardsSelected[i].type != currentType){
                    isSameType = false;
                    break;
                }
            }
            if(isSameType == true){
                SceneManager.LoadScene("LoginScene");
            }
        }
    }

    public void ClearCardSelect(){
        foreach(CardSelectController cardSelectController in cardsSelected){
            cardSelectController.ToggleSelected();
        }
        cardsSelected.Clear();
    }

    [ContextMenu("createCardRandom")]
    public void createCardRandom(){
        string typeCardName = "Bích";
        // The int overload of Random.Range excludes the upper bound, so it returns 0 to 3 and
        // every case is reachable.
        switch (Random.Range(0, 4)) {
            case 0:
                currentType = CardType.Bich;
                typeCardName = "Bích";
                break;
            case 1:
                currentType = CardType.Tep;
                typeCardName = "Tép";
                break;
            case 2:
                currentType = CardType.Ro;
                typeCardName = "Rô";
                break;
            case 3:
                currentType = CardType.Co;
                typeCardName = "Cơ";
                break;
        }
        
        createCard(currentType);
        
        Notification.text = "Bấm vào 3 lá bài " + typeCardName + " để xác nhận bạn đủ tuổi";
    }

    private void createCard(CardType cardType){
        //Init all cards
        List<int> allCardId = new List<int>();
        // Ids run from 1 to 52, and each suit takes a block of 13.
        for(int i = 1; i <= 52; i++){
            allCardId.Add(i);
        }

        //get cardType
        List<int> cardTypeId = getCardTypeId(cardType, allCardId);
        
        //init list card
        List<int> listCardArray = new List<int>();

        //Random id
        //get 3 id in cardType
        for(int i = 0; i < 3; i++){
            // getRandomId removes each id it draws, so the three suit cards are distinct.
            listCardArray.Add(getRandomId(cardTypeId));
        }

        //get the remaining ids from allCardId
        int length = cards.Length;
        // allCardId no longer holds the chosen suit, so the filler cards come only from other
        // suits; with more than 42 images the filler draws run out of ids.
        for(int i = 3; i < length; i++){
            listCardArray.Add(getRandomId(allCardId));
        }

        //assign picture card
        for(int i = 0; i < length; i++){
            // Drawing from listCardArray shuffles the dealt ids, so the three suit cards land in
            // random slots.
            int id = getRandomId(listCardArray);
            cards[i].sprite = getCardSprite(id);
            cards[i].GetComponent<CardSelectController>().setId(id);
        }

    }

    /// <summary>
    /// Besides returning the suit's ids, this removes them from allCardId; for example, Ro gives
    /// l=26 and h=39, which yields ids 27 to 39.
    /// </summary>
    private List<int> getCardTypeId(CardType cardType, List<int> allCardId){
        List<int> result = new List<int>();
        int l = 0;
        int h = 0;
        switch (cardType) {
            case CardType.Tep:
                l = 0;
                h = 13;
                break;
            case CardType.Bich:
                l = 13;
                h = 26;
                break;
            case CardType.Ro:
                l = 26;
                h = 39;
                break;
            case CardType.Co:
                l = 39;
                h = 52;
                break;
        }
        for(int i = l; i < h; i++){
            result.Add(i+1);
            allCardId.Remove(i+1);
        }
        return result;
    }

    private int getRandomId(List<int> cards){
        // Changes the caller's list, and an empty list makes the index lookup throw.
        int result = cards[Random.Range(0, cards.Count)];
        cards.Remove(result);
        return result;
    }

    private Sprite getCardSprite(int id){
        // Loads the sprite from a Resources folder by id; for example, id 27 loads Card/c27.
        return Resources.Load<Sprite>("Card/c" + id.ToString());
    }
}
