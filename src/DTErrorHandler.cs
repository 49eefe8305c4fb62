/*
 * Keeps one persistent instance that listens for request errors from CHTTPRequest. When an error
 * arrives while InternetChecker still reports a connection, it waits, checks again, and then shows
 * a full-screen DTChecker panel on the Canvas-tagged object and pauses every PauseComponent.
 * ResetGame undoes this: it removes the panel, resumes those components, clears the flag and loads
 * scn_main.
 */
using System;
using System.Collections;
using UnityEngine;

public class DTErrorHandler : MonoBehaviour
{
    public bool isPopupShown;
    GameObject NotConnectedPanel;
    GameObject NotConnected;

    static DTErrorHandler instance = null;
    public static DTErrorHandler Instance
    {
        get
        {
            return instance;
        }
    }

    void Start()
    {
        // A duplicate destroys its own GameObject, so only the first instance subscribes to
        // OnError.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this);
            instance = this;
            CHTTPRequest.OnError += OnDtError;
        }
    }

    void OnDtError(string error)
    {

        if (InternetChecker.Instance.isConnected)
        {
            StartCoroutine(ShowPopup());
        }
    }


    IEnumerator ShowPopup()
    {
        // Waiting one check interval plus half a second lets InternetChecker refresh isConnected,
        // so an error caused by a dropped connection does not raise this panel.
        yield return new WaitForSeconds(InternetChecker.Instance.CheckEvery + .5f);
        // isPopupShown stops repeated errors from stacking panels; only ResetGame clears it.
        if (InternetChecker.Instance.isConnected && isPopupShown == false)
        {
            isPopupShown = true;
            if (NotConnected == null)
            {
                NotConnected = Resources.Load<GameObject>("Prefabs/etc/DTChecker");
            }
            GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
            NotConnectedPanel = Instantiate(NotConnected, canvas.transform);
            NotConnectedPanel.transform.SetAsLastSibling();
            RectTransform rt = NotConnectedPanel.GetComponent<RectTransform>();

            // Zero offsets make the panel fill its anchor area, and the scale is forced to 1.
            rt.offsetMin = new Vector2(0, 0);
            rt.offsetMax = new Vector2(0, 0);
            rt.localScale = new Vector3(1, 1, 1);

            NotConnectedPanel.SetActive(true);
            // Errors raised while pausing are swallowed, and the panel stays shown.
            try
            {
                PauseGame();
            }
            catch (Exception)
            {

            }
        }
    }

    void PauseGame()
    {
        PauseComponent[] objs = FindObjectsOfType<PauseComponent>();
        foreach (var item in objs)
        {
            item.PauseObject();
        }
    }

    public void ResetGame()
    {
        Destroy(NotConnectedPanel);
        PauseComponent[] objs = FindObjectsOfType<PauseComponent>();
        foreach (var item in objs)
        {
            item.ResumeObject();
        }
        isPopupShown = false;
        PomeloScript.Instance.SetArenaName("scn_main");
        PomeloScript.Instance.LoadScene();
    }
}
