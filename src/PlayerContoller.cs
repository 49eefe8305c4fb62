/*
 * Fills a player profile panel from a PlayerModel and shows Kick, Promote and Demote buttons based
 * on the viewing user's clan post compared with the shown player's post. A model arrives through
 * OnModelChanged or through the OnePlayerClicked message, and both paths end in SetPlayer, which
 * writes the fields, picks the arena sprite and XP row, and fetches the cards when they are
 * missing. Each button click first hides the panel through SetSibling and then calls ClanService.
 * On success it changes the model's post locally, redraws with SetPlayer and broadcasts
 * ClamReload. The message listener is added in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class PlayerContoller : Controller<PlayerModel>
{
    public Text Id;
    public Slider XP;
    public Text XpText;
    public RtlText Name;
    public RtlText Clan;
    public Text ClanPost;
    public Text Trophy;
    public Text Wins;
    public Text HightestTrophy;
    public Text CurrentFavoritCard;
    public Text CardsFound;
    public Text TotalDonation;
    public Image Arena;
    public Text ArenaLevel;
    public Text Towerdamage;
    public Text Level;
    public ClanImageController ClanImage;


    public Button Kick;
    public Button Promote;
    public Button Demote;

    protected override void OnModelChanged()
    {
        SetPlayer();
        base.OnModelChanged();
    }
    private void SetPlayer()
    {
        // Any exception here is logged with the object name and stack trace and then swallowed, so
        // fields after the failing line keep their previous values.
        try
        {
            // With no model the panel is not activated and nothing is written.
            if (model == null)
                return;
            // SetSibling deactivates the panel before each clan action, so the SetPlayer call in a
            // successful callback makes it visible again here.
            gameObject.SetActive(true);
            if (Level != null)
            {
                Level.text = model.Level.ToString();
            }
            // The button rules compare the shown model with the logged-in player from
            // ValueUtility.
            ShowButton();
            Id.text = model.PlayerId.ToString();
            // The fallback texts appear only for null; an empty string, as set after a kick, is
            // shown as empty.
            Name.text = model.Name ?? "بدون نام";
            Clan.text = model.ClanName ?? "بدون قبیله";
            // The post enum's name goes through the same PersianCardName lookup that card names
            // use.
            ClanPost.text = ValueUtility.Instance.PersianCardName(model.Post.ToString());
            Trophy.text = model.Trophy.ToString();
            HightestTrophy.text = model.HighestTrophy.ToString();
            Wins.text = model.Wins.ToString();
            if (model.CardsFound != null)
            {
                // Max is evaluated inside the predicate, and FirstOrDefault returns the first card
                // whose Usage equals it, so ties go to the earlier card (usages 3, 7, 7 pick the
                // first 7). An empty list never runs the predicate, so mostUsed is null, the
                // favourite stays unchanged and the count shows "0/38".
                var mostUsed = model.CardsFound.FirstOrDefault(t => t.Usage == model.CardsFound.Max(t1 => t1.Usage));
                if (mostUsed != null)
                {

                    CurrentFavoritCard.text = ValueUtility.Instance.PersianCardName(mostUsed.CardName.ToString());
                }
                CardsFound.text = model.CardsFound.Count + "/38";
            }
            else
            {
                // If the cards are not loaded yet they are fetched, stored on this model and drawn
                // when the callback arrives, if the screen still shows it. A null list leaves the
                // favourite card and count fields unchanged.
                var player = model;
                PlayerService.GetCards(model.PlayerId, list =>
                    {
                        if (list == null)
                            return;
                        player.CardsFound = list;
                        // This is a reference comparison, so a new model object for the same
                        // player also skips drawing.
                        if (player != model)
                            return;

                        var mostUsed =
                            model.CardsFound.FirstOrDefault(t => t.Usage == model.CardsFound.Max(t1 => t1.Usage));
                        if (mostUsed != null)
                        {

                            CurrentFavoritCard.text = ValueUtility.Instance.PersianCardName(mostUsed.CardName.ToString());
                        }
                        CardsFound.text = model.CardsFound.Count + "/38";
                    }
                    );
            }
            TotalDonation.text = model.TotalDonation.ToString();


            // All arena sprites are loaded on every call, and one is picked by its built name,
            // e.g. ArenaLevel 3 looks for "spr_arena3_preview". With no match the previous sprite
            // stays.
            Sprite[] sprites = Resources.LoadAll<Sprite>(StaticValue.SprAddressArenaImage);
            if (sprites != null)
            {
                var arenaSprite =
                    sprites.FirstOrDefault(t => t.name == "spr_arena" + model.ArenaLevel + "_preview");
                if (arenaSprite != null)
                {
                    this.Arena.sprite = arenaSprite;
                }
            }
            // The experience row is matched by level: with Total 500 and CurrentExperience 120 the
            // slider runs 0..500 at 120 and the text reads "120 / 500". With no row, the XP and
            // tower fields keep their old values.
            var levelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == model.Level);
            if (levelConfig != null)
            {
                this.XP.maxValue = levelConfig.Total;
                this.XP.value = model.CurrentExperience;
                this.XpText.text = model.CurrentExperience + " / " + levelConfig.Total;
                if (levelConfig.KingeTower != null)
                {
                    this.Towerdamage.text = levelConfig.KingeTower.Hitpoint.ToString();
                    this.ArenaLevel.text = levelConfig.KingeTower.Damage.ToString();
                }

            }

            ClanImage.Image = model.ClanImage;
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Message Is : " + ex.Message + " In " + gameObject.name + " Stack Is : " + ex.StackTrace);
        }
    }

    /// <summary>
    /// ClanId is nullable. The message carries a new ClanModel holding only the id.
    /// </summary>
    public void ClanImageClick()
    {
        if (model.ClanId != null)
            Message.Send(StaticValue.ClanProfileClicked,
                new ClanProfileMessage { Clan = new ClanModel { ClanId = (int)model.ClanId } });
    }
    private void Start()
    {
        // PlayerItemController.OnItemClick sends this message, so clicking any ranking row loads
        // that player into this panel.
        Message.AddListener<PlayerChangeMessage>(StaticValue.OnePlayerClicked, OnePlayerClicked);
    }

    void OnePlayerClicked(PlayerChangeMessage p)
    {
        model = new PlayerModel();
        model = p.Player;
        SetPlayer();
        // Making the panel the last sibling draws it above its sibling UI elements.
        transform.SetAsLastSibling();
    }

    private void OnDestroy()
    {
        Message.RemoveListener<PlayerChangeMessage>(StaticValue.OnePlayerClicked, OnePlayerClicked);
    }
    protected override void OnInitialize()
    {
    }

    /// <summary>
    /// Each button is optional. It is shown only when PreCheck passes and the post rule allows the
    /// action.
    /// </summary>
    void ShowButton()
    {
        var player = ValueUtility.Instance.GetPlayer;
        var userPost = player.Post;
        if (Kick != null)
            Kick.gameObject.SetActive(PreCheck() && CanKick(userPost, model.Post));
        if (Promote != null)
            Promote.gameObject.SetActive(PreCheck() && CanPromote(userPost, model.Post));
        if (Demote != null)
            Demote.gameObject.SetActive(PreCheck() && CanDemote(userPost, model.Post));
    }
    /// <summary>
    /// The target must not be the viewing user, must share the user's ClanId and must hold a
    /// different post. Because equal posts fail, a co-leader never gets buttons for another
    /// co-leader.
    /// </summary>
    bool PreCheck()
    {
        var player = ValueUtility.Instance.GetPlayer;
        var userPost = player.Post;
        var userId = player.PlayerId;
        var userClanId = player.ClanId;
        return model.PlayerId != userId && model.ClanId == userClanId && model.Post != userPost;
    }
    /// <summary>
    /// Leader may kick any clan post except Leader. CoLeader may kick Member or Elder, Elder may
    /// kick only Member, and every other post may kick no one.
    /// </summary>
    static bool CanKick(PostInClan userPost, PostInClan targetPost)
    {
        switch (userPost)
        {
            case PostInClan.Leader:
                return targetPost != PostInClan.Leader && targetPost != PostInClan.NoClan;
            case PostInClan.CoLeader:
                return (targetPost == PostInClan.Member || targetPost == PostInClan.Elder);
            case PostInClan.Member:
                return false;
            case PostInClan.NoClan:
                return false;
            case PostInClan.Elder:
                return (targetPost == PostInClan.Member);
            default:
                return false;
        }

    }
    /// <summary>
    /// Only Leader and CoLeader may promote. A leader may promote a co-leader, which GetPromote
    /// turns into Leader.
    /// </summary>
    bool CanPromote(PostInClan userPost, PostInClan targetPost)
    {
        switch (userPost)
        {
            case PostInClan.Leader:
                return targetPost != PostInClan.Leader && targetPost != PostInClan.NoClan;
            case PostInClan.CoLeader:
                return (targetPost == PostInClan.Member || targetPost == PostInClan.Elder);
            case PostInClan.Member:
                return false;
            case PostInClan.NoClan:
                return false;
            case PostInClan.Elder:
                return false;
            default:
                return false;
        }

    }
    /// <summary>
    /// Leader may demote CoLeader or Elder, and CoLeader may demote only Elder. Members are never
    /// demotable, matching GetDemote's throw for Member.
    /// </summary>
    bool CanDemote(PostInClan userPost, PostInClan targetPost)
    {
        switch (userPost)
        {
            case PostInClan.Leader:
                return (targetPost == PostInClan.CoLeader || targetPost == PostInClan.Elder);
            case PostInClan.CoLeader:
                return targetPost == PostInClan.Elder;
            case PostInClan.Member:
                return false;
            case PostInClan.NoClan:
                return false;
            case PostInClan.Elder:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Sends the panel to the back and hides it, so it closes as soon as an action is clicked. A
    /// failed request leaves it hidden.
    /// </summary>
    void SetSibling()
    {
        transform.SetAsFirstSibling();

        gameObject.SetActive(false);

    }
    public void KickClick()
    {
        SetSibling();
        var user = ValueUtility.Instance.GetPlayer;
        if (user.ClanId != null)
        {

            // Argument order here is target, clan, user, while promote and demote take target,
            // user, clan. A result of 0 or more counts as success.
            ClanService.KickMember(model.PlayerId, user.ClanId.Value, user.PlayerId, (res) =>
                {
                    if (res >= 0)
                    {
                        // The local model is set to the no-clan state so that the redraw and
                        // ShowButton reflect the kick without reloading the player.
                        model.Post = PostInClan.NoClan;
                        model.ClanName = string.Empty;
                        model.ClanId = null;
                        model.ClanImage = null;
                        SetPlayer();
                        // ClamReload tells other listeners that clan data changed.
                        Message.Send(StaticValue.ClamReload);
                    }
                });

        }


    }

    public void PromoteClick()
    {
        SetSibling();
        var user = ValueUtility.Instance.GetPlayer;
        if (user.ClanId != null)
            ClanService.PromotePlayer(model.PlayerId, user.PlayerId, user.ClanId.Value, (res) =>
                {
                    if (res >= 0)
                    {
                        // Moves the post one step up the ladder, e.g. Member becomes Elder.
                        model.Post = GetPromote(model.Post);
                        SetPlayer();
                        Message.Send(StaticValue.ClamReload);
                    }

                });
    }

    public void DemoteClick()
    {
        SetSibling();
        var user = ValueUtility.Instance.GetPlayer;
        if (user.ClanId != null)
            ClanService.DemotePlayer(model.PlayerId, user.PlayerId, user.ClanId.Value, (res) =>
                {
                    if (res >= 0)
                    {
                        model.Post = GetDemote(model.Post);
                        SetPlayer();
                        Message.Send(StaticValue.ClamReload);
                    }
                });
    }

    /// <summary>
    /// Ladder Member, Elder, CoLeader, Leader. Throws for Leader, NoClan or any other value.
    /// </summary>
    PostInClan GetPromote(PostInClan now)
    {
        switch (now)
        {
            case PostInClan.Leader:
                throw new Exception("You Can't Promote a Leader");
            case PostInClan.CoLeader:
                return PostInClan.Leader;
            case PostInClan.Member:
                return PostInClan.Elder;
            case PostInClan.NoClan:
                throw new Exception("You Can't Promote a No Clan");
            case PostInClan.Elder:
                return PostInClan.CoLeader;
            default:
                throw new Exception("Plz Set a Valide Param");

        }
    }
    /// <summary>
    /// Reverse ladder: CoLeader becomes Elder and Elder becomes Member. Throws for Leader, Member,
    /// NoClan or any other value.
    /// </summary>
    PostInClan GetDemote(PostInClan now)
    {
        switch (now)
        {
            case PostInClan.Leader:
                throw new Exception("You Can't Demote a Leader");
            case PostInClan.CoLeader:
                return PostInClan.Elder;
            case PostInClan.Member:
                throw new Exception("You Can't Demote a Member");
            case PostInClan.NoClan:
                throw new Exception("You Can't Demote a No Clan");
            case PostInClan.Elder:
                return PostInClan.Member;
            default:
                throw new Exception("Plz Set a Valide Param");

        }
    }
}
