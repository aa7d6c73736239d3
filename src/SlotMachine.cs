using UnityEngine;

public class SlotMachine : MonoBehaviour
{
    [SerializeField]
    private float speed = 20;

    [SerializeField]
    private int time = 5;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
