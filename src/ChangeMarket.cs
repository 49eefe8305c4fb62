/*
 * Writes the shared publishing market from a Toggle: on means Myket, off means GooglePlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeMarket : MonoBehaviour {

    Toggle toggle;

	void Start () {
        // Must run before ChangeMarketType reads toggle.
        toggle = GetComponent<Toggle>();
	}
	
	void Update () {
	
	}

    public void ChangeMarketType()
    {
        InitMarketBehavior.Instance.PublishingMarket = toggle.isOn ? StoresName.Myket : StoresName.GooglePlay;

    }
}
