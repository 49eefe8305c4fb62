/*
 * Keeps the top HUD in step with the player. Start reads the player from ValueUtility, subscribes
 * SetHUD to PlayerChanged and draws once if a player exists. SetHUD writes names, trophies and
 * clan image, updates experience and level through SetExp, and sets gems and gold one second later
 * in a coroutine.
 */
using System.Collections;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class HUDController : Controller<PlayerModel>
{

    public RtlText ClanName;
    public RtlText PlayerName;
    public Text Exp;
    public Text Gold;
    public Text Trophy;
    public Text Gem;
    public Text Level;
    public ClanImageController clanImage;
    public Slider ExpSlider;

    void Start()
    {
        model = ValueUtility.Instance.GetPlayer;

        Message.AddListener<PlayerChangeMessage>(StaticValue.PlayerChanged, SetHUD);
        if (model != null)
        {
            SetHUD(new PlayerChangeMessage() { Player = model });
        }
    }
    void OnDestroy()
    {
        Message.RemoveListener<PlayerChangeMessage>(StaticValue.PlayerChanged, SetHUD);

    }
    public void ClanProfileOnClick()
    {
        // Ignored until the player has a positive id; a player with no clan sends clan id 0.
        if (model.PlayerId > 0)
        {
            Message.Send(StaticValue.ClanProfileClicked, new ClanProfileMessage { Clan = new ClanModel() { ClanId = model.ClanId ?? 0, ClanImage = model.ClanImage } });
        }
    }

    /// <summary>
    /// Writes the values of the message's player after the wait, even if a newer message came
    /// meanwhile; each started coroutine writes in turn.
    /// </summary>
    IEnumerator SetGemAndGold(PlayerChangeMessage message)
    {
        yield return new WaitForSeconds(1f);
        Gem.text = message.Player.Gems.ToString();
        Gold.text = message.Player.Coins.ToString();

    }
    void SetHUD(PlayerChangeMessage message)
    {
        if (message == null)
        {
            return;
        }
        if (message.Player == null)
        {
            return;
        }
        model = message.Player;
        ClanName.text = message.Player.ClanName ?? string.Empty;
        // A missing name shows a fixed default text.
        PlayerName.text = message.Player.Name ?? "پروفایل";

        Trophy.text = (message.Player.Trophy).ToString();
        clanImage.Image = message.Player.ClanImage;

        // SetExp reads the player from ValueUtility, not from this message.
        SetExp();


        StartCoroutine(SetGemAndGold(message));
    }


    /// <summary>
    /// This mutates the shared player. If experience reaches the level total, it subtracts that
    /// total and adds one level, only once per call. A level with no config shows a total of 0 and
    /// gains no level.
    /// </summary>
    void SetExp()
    {

        // Example: level 3 with total 100 and 130 experience becomes level 4 with 30, shown
        // against level 4's total; 250 experience still gains one level, leaving 150.
        var levelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.Level);
        var maxEx = levelConfig == null ? 0 : levelConfig.Total;
        if (levelConfig != null && ValueUtility.Instance.GetPlayer.CurrentExperience >= maxEx)
        {
            ValueUtility.Instance.GetPlayer.CurrentExperience -= maxEx;
            ValueUtility.Instance.GetPlayer.Level += 1;
            levelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.Level);
            maxEx = levelConfig == null ? 0 : levelConfig.Total;
        }

        Exp.text = ValueUtility.Instance.GetPlayer.CurrentExperience + "/" + maxEx;

        if (ExpSlider != null)
        {
            ExpSlider.maxValue = maxEx;
            ExpSlider.value = ValueUtility.Instance.GetPlayer.CurrentExperience;
        }

        if (Level != null)
        {
            Level.text = ValueUtility.Instance.GetPlayer.Level.ToString();
        }
    }

    protected override void OnInitialize()
    {
    }

}
