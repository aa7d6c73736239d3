/*
 * Holds three inspector-assigned input fields for the old, new and repeated password; Start and
 * Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePassController : MonoBehaviour {


    [SerializeField]
    public InputField TxtPassOld;
    [SerializeField]
    public InputField TxtPassNew;
    [SerializeField]
    public InputField TxtRePass;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    
}
