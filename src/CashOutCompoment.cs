/*
 * Fills one cash-out offer cell from a CashOutModel: the name, the price as game money, the Id
 * stored on the component, and an image fetched from the model's Url.
 */
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.UI;

public class CashOutCompoment : MonoBehaviour
{
    [SerializeField]
    public int Id = 0;

    [SerializeField] GameObject ImgBG;
    [SerializeField] Text Name;
    [SerializeField] Text Price;

    // Use this for initialization
    void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{

	}

    public void setDataCashOut(CashOutModel userData)
    {
        var imageView = ImgBG.GetComponent<ListViewImagesComponent>();
        Debug.Log("url image: "+ userData.Url);

        // The image is fetched only on a local-area network connection. Otherwise the image keeps
        // whatever it showed before.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
       
        var imageItem = new ListViewImagesItem();

        imageItem.Url = userData.Url;
            imageItem.Height = imageView.Image.rectTransform.sizeDelta.y;

            imageView.SetData(imageItem);

        }

        Name.text =userData.Name;
        Price.text = MPHelper.FormatGameMoney(userData.Price);
        Id = userData.Id;
    }
}
