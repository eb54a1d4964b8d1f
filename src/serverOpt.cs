/*
 * Startup and lifetime control for a dedicated server build. It reads a port from the -port
 * command-line argument and starts a Mirror server on the local address with that port. It then
 * strips mesh components and quits once no connections remain for playersTimeout seconds. With
 * isServer false, Start only parses the port and Update does nothing.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class serverOpt : MonoBehaviour
{
    public bool isServer = true;
    public string versionInfo;
    public float playersTimeout = 60;
    public string serverIp;
    private float t;

    void Start()
    {

        string[] args = Environment.GetCommandLineArgs();
        string portArg = "";
        for (int i = 0; i < args.Length; i++)
        {
            // The last -port that has a following value wins, and a trailing -port is ignored.
            if (args[i] == "-port" && i + 1 < args.Length)
                portArg = args[i + 1];
        }
        ushort portNumber = 7777;
        // An empty, non-numeric or out-of-range value makes Parse throw, and the catch keeps the
        // default 7777.
        try
        {
            portNumber = ushort.Parse(portArg);
        }
        catch
        {

        }

        if (isServer) // if it is a server build, set headless settings and run a headless Network Manager
        {
            Debug.Log("Version:" + versionInfo);
            Application.targetFrameRate = 30;
            FindObjectOfType<NetworkManager>().networkAddress = "localhost";
            FindObjectOfType<IgnoranceThreaded>().CommunicationPort = portNumber;
            FindObjectOfType<IgnoranceThreaded>().ServerBindAddress = "127.0.0.1";
            FindObjectOfType<NetworkManager>().StartServer();
            // Repeats every 10 seconds, so objects spawned later also lose their meshes.
            StartCoroutine(removeMeshes());
        }
    }
    void Update()
    {
        if (isServer)
        {
            // t grows only while there are no connections and resets on any connection; with a
            // timeout of 60 the server quits after 60 continuous empty seconds.
            if (NetworkServer.connections.Count <= 0)
            {
                t += Time.deltaTime;
                if (t > playersTimeout)
                {
                    Debug.Log("Exiting due to no players ");
                    Application.Quit();
                }
            }
            else
            {
                t = 0;
            }
        }
    }

    IEnumerator removeMeshes()
    {
        while (true)
        {
            // Only renderers and filters are destroyed; their GameObjects and any other components
            // stay.
            MeshRenderer[] _meshRenderers = FindObjectsOfType<MeshRenderer>();
            MeshFilter[] _meshFilters = FindObjectsOfType<MeshFilter>();
            foreach (MeshRenderer m in _meshRenderers)
            {
                Destroy(m);
            }
            foreach (MeshFilter m in _meshFilters)
            {
                Destroy(m);
            }
            yield return new WaitForSeconds(10);
        }
    }
}
