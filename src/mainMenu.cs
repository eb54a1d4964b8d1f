/*
 * Runs the main menu against a web backend: Start wires the register and match buttons, then logs
 * in with the username stored in PlayerPrefs or shows the register panel, and starts a polling
 * loop. The matchmaking panel's active state is the shared flag: requestMatch toggles it from
 * server replies, Update runs the elapsed-time display while it is on, and updateMenu polls for a
 * port only then and loads the game scene once one arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class mainMenu : MonoBehaviour
{

    private string urlBase = "http://game-server.example/Project520Web/";

    [Header("Register Page")]
    public GameObject registerPanel;
    public InputField registerInput;
    public Button registerBtn;

    [Header("Home")]
    public Text greetingsText;
    public Button startMatchBtn;

    [Header("Match Making")]
    public GameObject matchMakingProgress;
    public Text matchMakingTimeTxt;
    /// <summary>
    /// Seconds spent waiting in the queue; reset to zero whenever the server accepts a request or a
    /// cancel.
    /// </summary>
    public float matchMakingTimer;


    public client clientDataCarrier;

    void Start()
    {
        registerBtn.onClick.AddListener(() => {
            StartCoroutine(register());
        });

        startMatchBtn.onClick.AddListener(() => {
            StartCoroutine(requestMatch());
        });

        if (PlayerPrefs.HasKey("username"))
        {
            StartCoroutine(login());
        }
        else
        {
            registerPanel.SetActive(true);
        }

        StartCoroutine(updateMenu());
    }

    IEnumerator updateMenu()
    {
        // Loops for the menu's lifetime, checking once per second, and sends a request only while
        // the matchmaking panel is shown.
        while (true)
        {
            if (matchMakingProgress.activeSelf)
            {
                WWWForm form = new WWWForm();
                form.AddField("username", PlayerPrefs.GetString("username"));
                WWW req = new WWW(urlBase + "updateMenu.php", form);
                yield return req;
                Debug.Log(req.text);
                // A reply that fails to parse leaves the port at 0, so polling simply continues.
                int connectedPort = 0;
                try
                {
                    mainMenuData data = JsonUtility.FromJson<mainMenuData>(req.text);
                    connectedPort = data.connected_port;
                }
                catch
                {
                    Debug.Log("Error updating menu ");
                }
                // Any positive port ends matchmaking: it is stored on clientDataCarrier and the
                // scene at build index 1 is loaded.
                if (connectedPort > 0)
                {
                    clientDataCarrier.portNumber = connectedPort;
                    Application.LoadLevel(1);
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator requestMatch()
    {
        WWW req;
        // The same button cancels or requests depending on whether matchmaking is showing;
        // matchType 0 is sent to cancel and 1 to request.
        if (matchMakingProgress.activeSelf)
        {           
            // Cancel match           
            WWWForm form = new WWWForm();
            form.AddField("username", PlayerPrefs.GetString("username"));
            form.AddField("matchType", 0);
            req = new WWW(urlBase + "requestMatch.php", form);
            yield return req;
            int result = 0;
            // Only a reply of 7 changes the UI; other replies or non-numeric text leave the state
            // as it was.
            if(int.TryParse(req.text, out result))
            {
                // Match Canceled We are not in queue anymore
                if(result == 7)
                {
                    matchMakingProgress.SetActive(false);
                    startMatchBtn.GetComponentInChildren<Text>().text = "START";
                    matchMakingTimer = 0;
                }
            }
            
        }
        else
        {
            // Request match
            WWWForm form = new WWWForm();
            form.AddField("username", PlayerPrefs.GetString("username"));
            form.AddField("matchType", 1);
            req = new WWW(urlBase + "requestMatch.php", form);
            yield return req;
            int result = 0;
            if (int.TryParse(req.text, out result))
            {
                // Match request accepted              
                if (result == 7)
                {
                    matchMakingProgress.SetActive(true);
                    startMatchBtn.GetComponentInChildren<Text>().text = "CANCEL";
                    matchMakingTimer = 0;
                }
            }
        }
    }

    IEnumerator register()
    {
        // Usernames must be 6 to 99 characters; shorter or longer input does nothing.
        if (registerInput.text.Length > 5 && registerInput.text.Length < 100)
        {
            // Input and button stay locked while the request is in flight and are released
            // whatever the reply.
            registerInput.interactable = false;
            registerBtn.interactable = false;

            WWWForm form = new WWWForm();
            form.AddField("username", registerInput.text);
            WWW req = new WWW(urlBase + "register.php", form);
            yield return req;
            int resultID = 0;
            // A non-numeric reply is logged and leaves resultID at 0, which fails the check below.
            try
            {
                resultID = int.Parse(req.text);
            }
            catch(System.Exception e)
            {
                Debug.Log("Error: " + e.Message);
            }

            // Replies 7 and 9 both count as success: the name is saved so later runs log in, and
            // {playerName} in the greeting is filled.
            if (resultID == 7 || resultID == 9)
            {
                registerPanel.SetActive(false);
                PlayerPrefs.SetString("username", registerInput.text);
                PlayerPrefs.Save();
                greetingsText.text = greetingsText.text.Replace("{playerName}", registerInput.text);
            }

            registerInput.interactable = true;
            registerBtn.interactable = true;
        }
    }

    IEnumerator login()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", PlayerPrefs.GetString("username"));
        WWW loginReq = new WWW(urlBase + "login.php", form);
        yield return loginReq;

        int resultID = 0;
        try
        {
            resultID = int.Parse(loginReq.text);
        }
        catch
        {
            Debug.Log("Error logging ");
        }

        // Any reply other than 7, including an unparsable one, shows the register panel again.
        if (resultID == 7)
        {
            registerPanel.SetActive(false);
            greetingsText.text = greetingsText.text.Replace("{playerName}", PlayerPrefs.GetString("username"));
        }
        else
        {
            registerPanel.SetActive(true);
        }
    }

    void Update()
    {
        updateRegisterPanel();

        if (matchMakingProgress.activeSelf)
        {
            matchMakingTimer += Time.deltaTime;		
            // Shows minutes and zero-padded seconds: 125.4 seconds becomes 2:05.
            matchMakingTimeTxt.text = Mathf.FloorToInt(matchMakingTimer / 60).ToString() + ":" + (Mathf.FloorToInt(matchMakingTimer) % 60).ToString("00");
        }
    }

    void updateRegisterPanel()
    {
        // Re-applied every frame, so the button also stays disabled while register has locked the
        // input.
        registerBtn.interactable = registerInput.interactable && registerInput.text.Length > 5 && registerInput.text.Length < 100;
    }
}

[System.Serializable]
public class mainMenuData
{
    /// <summary>
    /// Filled by JsonUtility from the updateMenu reply, so the field name must match the JSON key
    /// connected_port.
    /// </summary>
    [SerializeField]
    public int connected_port;
}
