/*
 * Polls a fixed URL with one reusable BestHTTP request and, when it fails, blocks play with a
 * popup. A coroutine resends the request every CheckEvery seconds while isConnected holds. The
 * callback counts failures and, on the second, clears isConnected, which ends the loop, then shows
 * the popup and pauses every PauseComponent. RestartChecking restarts the loop with restarted set,
 * so the next finished response removes the popup, resumes paused objects and loads the main
 * scene.
 */
using BestHTTP;
using FullSerializer;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InternetChecker : MonoBehaviour
{
    [Tooltip("Check Every XXX Seconds")]
    public float CheckEvery = 3;
    public bool isConnected { get; private set; }
    public bool isPopupShown { get; private set; }
    private GameObject NotConnectedPanel;

    private HTTPRequest httpRequest;
    /// <summary>
    /// True only after a non-first RestartChecking, until a finished response triggers
    /// OnConnectedAgain.
    /// </summary>
    private bool restarted;
    private GameObject NotConnected;
    /// <summary>
    /// Set in Start rather than Awake, so Instance stays null until this component's Start has run.
    /// </summary>
    private static InternetChecker _instance = null;

    public static InternetChecker Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        // The connect timeout could be useful in situations - just like a intranet solution - when you can be pretty sure that the server should be able to
        // serve the request packets in the given timeframe. In these cases it can save us some bandwidth and cpu resources
        HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(40.0);

        // Sets the standard timeout in case we don't define a request-specific timeout. Its value is passed down to every newly created HTTPRequest object.
        HTTPManager.RequestTimeout = TimeSpan.FromSeconds(120.0);

        // Sets the maximum allowed active connection per servers.
        HTTPManager.MaxConnectionPerServer = 10;
    }

    private void Start()
    {
        _instance = this;
        isConnected = true;
        isPopupShown = false;

        // Built once and resent by the loop; isKeepAlive is false, and caching is disabled below
        // so each check is not answered from cache.
        httpRequest = new HTTPRequest(new Uri(StaticValue.InternetCheckerUrl), /*isKeepAlive:*/ false, HttpResponseCallback);
        httpRequest.DisableCache = true;
        httpRequest.DisableRetry = false;

        RestartChecking(firstCheck: true);
    }

    /// <summary>
    /// Counts failed responses since the last RestartChecking; a successful response does not reset
    /// it.
    /// </summary>
    private int retriedCount;
    void HttpResponseCallback(HTTPRequest req, HTTPResponse res)
    {
        if (req.State == HTTPRequestStates.Finished)
        {
            if (restarted)
            {
                OnConnectedAgain();
                restarted = false;
            }
        }
        else
        {
            // Example: the first failure makes it 1 and polling continues; the second makes it 2,
            // which stops the loop and shows the popup.
            if (++retriedCount >= 2)
            {
                isConnected = false;
                NoAccessCallback();
            }
        }
    }

    private IEnumerator CheckInternet(System.Action noAccess)
    {
        while (isConnected)
        {
            // Skips sending while the previous request is still pending, so checks do not overlap.
            if (httpRequest.State != HTTPRequestStates.Processing && httpRequest.State != HTTPRequestStates.Queued)
                httpRequest.Send();

            yield return new WaitForSeconds(CheckEvery);
        }
    }

    void NoAccessCallback()
    {
        if (!isPopupShown)
        {
            // During the loading scene's first load, failures are ignored and isPopupShown stays
            // false.
            if (SceneManager.GetActiveScene().name == "scn_loading" && PomeloScript.Instance.ValueUtilityFirstLoad)
            {
                return;
            }
            isPopupShown = true;
            if (NotConnected == null)
            {
                NotConnected = Resources.Load<GameObject>("Prefabs/etc/InternetChecker");
            }

            GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");

            NotConnectedPanel = Instantiate(NotConnected, canvas.transform);
            NotConnectedPanel.transform.SetAsLastSibling();
            RectTransform rect = NotConnectedPanel.GetComponent<RectTransform>();

            // Zero offsets stretch the panel to fill its canvas parent, and SetAsLastSibling above
            // draws it over the other UI.
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = new Vector2(0, 0);
            rect.localScale = new Vector3(1, 1, 1);
            NotConnectedPanel.SetActive(true);
            // Exceptions from pausing are swallowed, so the popup stays shown.
            try
            {
                PauseGame();
            }
            catch (Exception)
            {
            }
        }
    }

    private void PauseGame()
    {
        PauseComponent[] pauseComponents = FindObjectsOfType<PauseComponent>();
        foreach (PauseComponent pauseComponent in pauseComponents)
        {
            pauseComponent.PauseObject();
        }
    }

    void OnConnectedAgain()
    {
        Destroy(NotConnectedPanel);
        isPopupShown = false;
        PauseComponent[] pauseComponents = FindObjectsOfType<PauseComponent>();
        foreach (PauseComponent pauseComponent in pauseComponents)
        {
            pauseComponent.ResumeObject();
        }

        PomeloScript.Instance.SetArenaName("scn_main");
        PomeloScript.Instance.LoadScene();

    }

    public void RestartChecking()
    {
        RestartChecking(false);
    }

    public void RestartChecking(bool firstCheck = false)
    {
        isConnected = true;
        restarted = !firstCheck;
        retriedCount = 0;
        StartCoroutine(CheckInternet(NoAccessCallback));
    }
}
