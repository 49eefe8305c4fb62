/*
 * Drives a settings panel with four on/off options (music, sound effects, notifications, link to
 * mobile), each shown as a button sprite plus a pair of enable/disable labels. Update polls every
 * frame until the player data has loaded, then takes the player's Setting as Model once and paints
 * every row through SetDetail. Each click handler flips one flag on Model and repaints only that
 * row. Nothing is sent until SaveChange passes Model to PlayerService, and the player's Setting is
 * assigned only when the reply is non-negative.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingController : ObjectController<SettingModel>
{
    public Button Music, SFX, Notif, Account, LinkToMobile;
    public Text MusicEnableText, MusicDisableText,
        SFXEnableText, SFXDisableText,
        NotifEnableText, NotifDisableText,
        AccountEnableText, AccountDisableText,
        LinkToMobileEnableText, LinkToMobileDisableText;

    /// <summary>
    /// Shared by all four buttons: Enable when the flag is true, Disable when false.
    /// </summary>
    public Sprite Enable, Disable;

    public Text SupportLink;
    public Text GameChannel;

    /// <summary>
    /// Set once and never cleared, so Model is loaded from the player only on the first frame after
    /// loading finishes.
    /// </summary>
    private bool IsSet = false;

    public override SettingModel Model
    {
        get;
        set;
    }

    /// <summary>
    /// Needs Model and every button and enable/disable label assigned; calling it before Update has
    /// loaded Model fails on the first line.
    /// </summary>
    public override void SetDetail()
    {
        Music.GetComponent<Image>().sprite = Model.Music ? Enable : Disable;
        // Both links are written only when both labels are assigned; if just one is set, neither
        // is filled.
        if (SupportLink != null && GameChannel != null)
        {
            SupportLink.text = StaticValue.SupportLink;
            GameChannel.text = StaticValue.GameChannel;
        }
        // Exactly one label of each pair stays active, chosen by the flag.
        if (Model.Music)
        {
            MusicEnableText.gameObject.SetActive(true);
            MusicDisableText.gameObject.SetActive(false);
        }
        else
        {
            MusicDisableText.gameObject.SetActive(true);
            MusicEnableText.gameObject.SetActive(false);
        }
        SFX.GetComponent<Image>().sprite = Model.SFX ? Enable : Disable;
        if (Model.SFX)
        {
            SFXEnableText.gameObject.SetActive(true);
            SFXDisableText.gameObject.SetActive(false);
        }
        else
        {
            SFXDisableText.gameObject.SetActive(true);
            SFXEnableText.gameObject.SetActive(false);
        }
        Notif.GetComponent<Image>().sprite = Model.Notifications ? Enable : Disable;
        if (Model.Notifications)
        {
            NotifEnableText.gameObject.SetActive(true);
            NotifDisableText.gameObject.SetActive(false);
        }
        else
        {
            NotifDisableText.gameObject.SetActive(true);
            NotifEnableText.gameObject.SetActive(false);
        }
        LinkToMobile.GetComponent<Image>().sprite = Model.LinkToMobile ? Enable : Disable;
        if (Model.LinkToMobile)
        {
            LinkToMobileEnableText.gameObject.SetActive(true);
            LinkToMobileDisableText.gameObject.SetActive(false);
        }
        else
        {
            LinkToMobileDisableText.gameObject.SetActive(true);
            LinkToMobileEnableText.gameObject.SetActive(false);
        }
        // Forces the canvases to rebuild now, so the swapped labels and sprites lay out in this
        // frame.
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Changes Model only; the player keeps the old value until SaveChange succeeds.
    /// </summary>
    public void MusicClick()
    {
        Model.Music = !Model.Music;
        Music.GetComponent<Image>().sprite = Model.Music ? Enable : Disable;
        if (Model.Music)
        {
            MusicEnableText.gameObject.SetActive(true);
            MusicDisableText.gameObject.SetActive(false);
        }
        else
        {
            MusicDisableText.gameObject.SetActive(true);
            MusicEnableText.gameObject.SetActive(false);
        }
        Canvas.ForceUpdateCanvases();
    }

    public void SFXClick()
    {
        Model.SFX = !Model.SFX;
        SFX.GetComponent<Image>().sprite = Model.SFX ? Enable : Disable;
        if (Model.SFX)
        {
            SFXEnableText.gameObject.SetActive(true);
            SFXDisableText.gameObject.SetActive(false);
        }
        else
        {
            SFXDisableText.gameObject.SetActive(true);
            SFXEnableText.gameObject.SetActive(false);
        }
        Canvas.ForceUpdateCanvases();
    }

    public void NotifClick()
    {
        Model.Notifications = !Model.Notifications;
        Notif.GetComponent<Image>().sprite = Model.Notifications ? Enable : Disable;
        if (Model.Notifications)
        {
            NotifEnableText.gameObject.SetActive(true);
            NotifDisableText.gameObject.SetActive(false);
        }
        else
        {
            NotifDisableText.gameObject.SetActive(true);
            NotifEnableText.gameObject.SetActive(false);
        }
        Canvas.ForceUpdateCanvases();
    }

    public void AccountClick()
    {
    }

    public void LinkToMobileClick()
    {
        Model.LinkToMobile = !Model.LinkToMobile;
        LinkToMobile.GetComponent<Image>().sprite = Model.LinkToMobile ? Enable : Disable;
        if (Model.LinkToMobile)
        {
            LinkToMobileEnableText.gameObject.SetActive(true);
            LinkToMobileDisableText.gameObject.SetActive(false);
        }
        else
        {
            LinkToMobileDisableText.gameObject.SetActive(true);
            LinkToMobileEnableText.gameObject.SetActive(false);
        }
        Canvas.ForceUpdateCanvases();
    }

    public void SaveChange()
    {
        // A negative result leaves the player's Setting as it was, while Model and the panel keep
        // the toggled values.
        PlayerService.ChangeSettings(this.Model, (i) =>
        {
            if (i >= 0)
            {
                ValueUtility.Instance.GetPlayer.Setting = this.Model;
            }
        });
    }

    private void Update()
    {
        // Loaded gates the first read of the player's settings; before that Model stays null.
        if (ValueUtility.Instance.Loaded && !IsSet)
        {
            IsSet = true;
            this.Model = ValueUtility.Instance.GetPlayer.Setting;
            SetDetail();
        }
    }
}
