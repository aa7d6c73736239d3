/*
 * Fills one event cell from an EventModel with its comment, date and Id.
 */
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.UI;

public class EventCellCompoment : MonoBehaviour
{
    [SerializeField] public GameObject ImgNew;
    [SerializeField] public Text TxtComment;
    [SerializeField] public Text TxtDate;
    
    [SerializeField]
    public int Id = 0;

    // Use this for initialization
    void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{

	}

    public void setDataEvent(EventModel userData)
    {

            // ImgNew is switched on for every event, and nothing here hides it.
            ImgNew.SetActive(true);

        TxtComment.text = userData.Comment;
        TxtDate.text = userData.Date;
        Id = userData.Id;
    }
}
