using UnityEngine;

public class TestController : BaseViewController
{
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
