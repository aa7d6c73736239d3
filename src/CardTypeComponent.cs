/*
 * Maps a numeric hand type to a sprite path under Resources and shows it on one Image. The
 * constants name the values 52 to 61 that SetCardType handles, and 100 and 101 are accepted as
 * well. SetCardType picks the path, loads the sprite and assigns it in one call.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardTypeComponent : MonoBehaviour {
    public const int CARD_BAI_CAO = 52;
    public const int CARDS_DOI = 53;
    public const int CARDS_HAI_DOI = 54;
    public const int CARDS_BO_BA = 55;
    public const int CARDS_SANH = 56;
    public const int CARDS_DONG_CHAT = 57;
    public const int CARDS_CULU = 58;
    public const int CARDS_TUQUY = 59;
    public const int CARDS_SANH_DONG_CHAT = 60;
    public const int CARDS_SANH_VUA = 61;


    [SerializeField] Image ImgCardType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetCardType(int type)
    {
        string imgCardType = string.Empty;
        switch (type)
        {
            case CARD_BAI_CAO:
                // Type 52 chooses its sprite from the global app config: gameID 2 gets one path
                // and every other gameID gets the other.
                if(BaseGameController.appConfig.gameID == 2)
                    imgCardType = "Win52/text_mau_thau";
                else
                   imgCardType = "Win52/text_bai_cao";
                break;
            case CARDS_DOI:
                imgCardType = "Win52/text_doi";
                break;
            case CARDS_HAI_DOI:
                imgCardType = "Win52/text_thu";
                break;
            case CARDS_BO_BA:
                imgCardType = "Win52/text_sam_co";
                break;
            case CARDS_SANH:
                imgCardType = "Win52/text_sanh";
                break;
            case CARDS_DONG_CHAT:
                imgCardType = "Win52/text_thung";
                break;
            case CARDS_CULU:
                imgCardType = "Win52/text_cu_lu";
                break;
            case CARDS_TUQUY:
                imgCardType = "Win52/text_tu_quy";
                break;
            case CARDS_SANH_DONG_CHAT:
                imgCardType = "Win52/text_sanh_cung_chat";
                break;
            case CARDS_SANH_VUA:
                imgCardType = "Win52/text_sanh_rong";
                break;
            case 100:
                imgCardType = "Win52/thang_trang";
                break;
            case 101:
                imgCardType = "Win52/cong";
                break;

        }

        // The result is assigned unconditionally, so every call replaces the previous sprite,
        // including when no case matched. The as cast gives null if the loaded asset is not a
        // Sprite.
        Sprite sprite = Resources.Load(imgCardType, typeof(Sprite)) as Sprite;
        ImgCardType.sprite = sprite;
    }
}
