/*
 * Survives scene loads and waits for a NetworkManager to exist. On the first frame it finds one,
 * it copies serverIP and portNumber into the NetworkManager and its IgnoranceThreaded transport,
 * starts a client, and destroys itself so this runs once.
 */
using Mirror;
using UnityEngine;

public class client : MonoBehaviour
{
    public string serverIP;
    public int portNumber;

    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object alive while the scene holding the NetworkManager loads.
        GameObject.DontDestroyOnLoad(gameObject);
    }
    void Update()
    {
        if (FindObjectOfType<NetworkManager>() != null)
        {
            Debug.Log("Assigning port : " + portNumber);
            FindObjectOfType<NetworkManager>().networkAddress = serverIP;
            // Passing the int through ushort.Parse makes a port outside 0 to 65535 throw.
            FindObjectOfType<IgnoranceThreaded>().CommunicationPort = ushort.Parse(portNumber.ToString());
            FindObjectOfType<IgnoranceThreaded>().ServerBindAddress = serverIP;
            FindObjectOfType<NetworkManager>().StartClient();
            Debug.Log("Assigned port : " + FindObjectOfType<NetworkManager>().GetComponent<IgnoranceThreaded>().CommunicationPort);
            Destroy(gameObject);
        }
    }


}
