/*
 * ReloadCapChaAction empties the TxtCapCha field, then sends a RequestDataModel.GetCapCha request
 * through the single UDPConnection instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CapChaController : MonoBehaviour {

    [SerializeField]
    public Text LblCapCha;

    [SerializeField]
    public InputField TxtCapCha;

	// Use this for initialization
	void Start () {
	    
	}

    public void ReloadCapChaAction()
    {
        TxtCapCha.text = string.Empty;
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetCapCha());
    }

}
