using UnityEngine;

public class wall : MonoBehaviour
{
    public float y;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
