using UnityEngine;

public class Register : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    void Login()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
