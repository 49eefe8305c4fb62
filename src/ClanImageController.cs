/*
 * Draws a clan flag from three stacked UI images (background color, pattern and border), whose
 * sprites are looked up by name in a sprite table. That table is loaded from Resources by the
 * first instance to Start and shared by all instances. A model arrives either through the Image
 * setter, which stores it and redraws at once, or through broadcast FlagMessage events. Their
 * handlers choose which instances take the new image by the name of this object's parent. Both
 * drawing branches read the shared table, so SetImage relies on some instance's Start having
 * filled it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class ClanImageController : Controller<ClanImageModel>
{
    #region Flag Improve
    /// <summary>
    /// Image component whose sprite shows the flag's background color; SetImage fills it from the
    /// model's Color name, falling back to a default color sprite.
    /// </summary>
    public GameObject Backgroundcolor;
    /// <summary>
    /// Image component for the flag pattern, filled from the model's Image name; with no model it
    /// is made fully transparent.
    /// </summary>
    public GameObject FlagImage;
    /// <summary>
    /// Image component for the flag border, filled from the model's Border name; with no model it
    /// shows the no-clan sprite.
    /// </summary>
    public GameObject BorderImage;
    /// <summary>
    /// Backing field written only by the Image setter; handlers that assign model directly leave it
    /// alone, so Image can report an older value than the one drawn.
    /// </summary>
    private ClanImageModel _image;

    public ClanImageLocation Location { get; set; }

    public ClanImageModel Image
    {

        get
        {
            return _image;
        }
        // Writes the base model before redrawing so that SetImage, which reads model, sees the new
        // value; assigning null produces the no-clan look.
        set
        {
            model = value;
            _image = value;
            SetImage();
        }
    }

    /// <summary>
    /// Redraw hook; the message handlers below call it themselves right after replacing model.
    /// </summary>
    protected override void OnModelChanged()
    {
        SetImage();
    }

    /// <summary>
    /// Keyed by sprite name and static, so it is built once and never cleared by this class; every
    /// later instance reuses the same entries.
    /// </summary>
    private static Dictionary<string, Sprite> AllImage;

    void Start()
    {
        if (AllImage == null)
        {
            AllImage = new Dictionary<string, Sprite>();
            // Loads every sprite in that one sheet; Dictionary.Add throws on a repeated name,
            // which would end Start before the listeners below are registered and leave the table
            // partly filled but non-null.
            var all = Resources.LoadAll<Sprite>("Sprites/FlagPatterns/spr_clan_avatars").ToList();
            foreach (var item in all)
            {
                AllImage.Add(item.name, item);
            }
        }

        // An instance not yet given an image starts with a non-null empty model, so SetImage takes
        // the non-null branch until a message or the Image setter replaces it.
        model = model ?? new ClanImageModel();

        // Each listener added here is removed in OnDestroy with the same key and handler, so the
        // two lists must be kept in step.
        Message.AddListener<FlagMessage>(StaticValue.ClnImgGlblMsg, GlobalMessage);
        Message.AddListener<FlagMessage>(StaticValue.SetClanImage, SetClanImage);
        Message.AddListener<FlagMessage>(StaticValue.ClanProfileImageSet, ClanProfileImageSet);
        Message.AddListener<FlagMessage>(StaticValue.PlayerProfileClanImageSet, PlayerProfileClanImageSet);
    }

    void OnDestroy()
    {
        Message.RemoveListener<FlagMessage>(StaticValue.ClnImgGlblMsg, GlobalMessage);
        Message.RemoveListener<FlagMessage>(StaticValue.SetClanImage, SetClanImage);
        Message.RemoveListener<FlagMessage>(StaticValue.ClanProfileImageSet, ClanProfileImageSet);
        Message.RemoveListener<FlagMessage>(StaticValue.PlayerProfileClanImageSet, PlayerProfileClanImageSet);

    }
    private void GlobalMessage(FlagMessage flag)
    {
        switch (flag.SenderLocatin)
        {
            case ClanImageLocation.HUD:
                switch (Location)
                {
                    case ClanImageLocation.HUD:
                        break;
                    case ClanImageLocation.ClanInfo:
                        break;
                    case ClanImageLocation.ClanSetting:
                        break;
                    case ClanImageLocation.ClanSearch:
                        break;
                    case ClanImageLocation.LeaderClanTab:
                        break;
                    case ClanImageLocation.LeaderPlayerTab:
                        break;
                    case ClanImageLocation.FlagPanel:
                        break;
                }
                break;
            case ClanImageLocation.ClanInfo:
                switch (Location)
                {
                    case ClanImageLocation.HUD:

                        break;
                    case ClanImageLocation.ClanInfo:
                        break;
                    case ClanImageLocation.ClanSetting:
                        break;
                    case ClanImageLocation.ClanSearch:
                        break;
                    case ClanImageLocation.LeaderClanTab:
                        break;
                    case ClanImageLocation.LeaderPlayerTab:
                        break;
                    case ClanImageLocation.FlagPanel:
                        break;
                }
                break;
            case ClanImageLocation.ClanSetting:
                switch (Location)
                {
                    case ClanImageLocation.HUD:

                        break;
                    case ClanImageLocation.ClanInfo:
                        break;
                    case ClanImageLocation.ClanSetting:
                        break;
                    case ClanImageLocation.ClanSearch:
                        break;
                    case ClanImageLocation.LeaderClanTab:
                        break;
                    case ClanImageLocation.LeaderPlayerTab:
                        break;
                    case ClanImageLocation.FlagPanel:
                        break;
                }
                break;
            case ClanImageLocation.ClanSearch:
                switch (Location)
                {
                    case ClanImageLocation.HUD:

                        break;
                    case ClanImageLocation.ClanInfo:
                        break;
                    case ClanImageLocation.ClanSetting:
                        break;
                    case ClanImageLocation.ClanSearch:
                        break;
                    case ClanImageLocation.LeaderClanTab:
                        break;
                    case ClanImageLocation.LeaderPlayerTab:
                        break;
                    case ClanImageLocation.FlagPanel:
                        break;
                }
                break;
            case ClanImageLocation.LeaderClanTab:
                switch (Location)
                {
                    case ClanImageLocation.HUD:

                        break;
                    case ClanImageLocation.ClanInfo:
                        break;
                    case ClanImageLocation.ClanSetting:
                        break;
                    case ClanImageLocation.ClanSearch:
                        break;
                    case ClanImageLocation.LeaderClanTab:
                        break;
                    case ClanImageLocation.LeaderPlayerTab:
                        break;
                    case ClanImageLocation.FlagPanel:
                        break;
                }
                break;
            case ClanImageLocation.LeaderPlayerTab:
                switch (Location)
                {
                    case ClanImageLocation.HUD:

                        break;
                    case ClanImageLocation.ClanInfo:
                        break;
                    case ClanImageLocation.ClanSetting:
                        break;
                    case ClanImageLocation.ClanSearch:
                        break;
                    case ClanImageLocation.LeaderClanTab:
                        break;
                    case ClanImageLocation.LeaderPlayerTab:
                        break;
                    case ClanImageLocation.FlagPanel:
                        break;
                }
                break;
            case ClanImageLocation.FlagPanel:
                switch (Location)
                {
                    case ClanImageLocation.HUD:

                        break;
                    case ClanImageLocation.ClanInfo:
                        break;
                    case ClanImageLocation.ClanSetting:
                        break;
                    case ClanImageLocation.ClanSearch:
                        break;
                    case ClanImageLocation.LeaderClanTab:
                        break;
                    case ClanImageLocation.LeaderPlayerTab:
                        break;
                    case ClanImageLocation.FlagPanel:
                        break;
                }
                break;
        }
    }


    /// <summary>
    /// Applies a broadcast clan image only to instances under one of the listed parent names. A
    /// search-list row also requires the broadcast image's Id to match its current model's Id, so
    /// one broadcast updates just the row showing that clan. A parentless instance ignores the
    /// message, and any exception, such as a null model on a search row, is logged instead of
    /// thrown.
    /// </summary>
    private void SetClanImage(FlagMessage flag)
    {
        try
        {
            if (transform.parent == null)
            {
                return;
            }
            string parent = transform.parent.name;
            if (parent == "ClanImageClanInfo" || parent == "ClanIcon" || parent == "ClanLogoImage" || parent == "ProfilePlayericon")
            {
                model = flag.ClanImage;
                OnModelChanged();
            }
            // A parent name can satisfy at most one of these two conditions, so the model is
            // replaced at most once per message.
            if (parent == "SearchClanItemClanImage" && flag.ClanImage.Id == model.Id)
            {
                model = flag.ClanImage;
                OnModelChanged();
            }
        }
        catch (Exception Ex)
        {

            Debug.LogError("Error Message Is : " + Ex.Message + " In " + gameObject.name + " Stack Is : " + Ex.StackTrace);
        }
    }

    /// <summary>
    /// Narrower than SetClanImage: only an instance under ClanLogoImage takes the image. With no
    /// parent check, a parentless instance raises a NullReferenceException that the catch logs.
    /// </summary>
    private void ClanProfileImageSet(FlagMessage flag)
    {
        try
        {
            string parent = transform.parent.name;

            if (parent == "ClanLogoImage")
            {
                model = flag.ClanImage;
                OnModelChanged();
            }

        }
        catch (Exception Ex)
        {

            Debug.LogError("Error Message Is : " + Ex.Message + " In " + gameObject.name + " Stack Is : " + Ex.StackTrace);
        }
    }


    void ClanImageChangeInCreateClan(FlagMessage flag)
    {
        try
        {
            string parent = transform.parent.name;

            if (parent == "FlagBorder")
            {
                Image = flag.ClanImage;
                OnModelChanged();
            }

        }
        catch (Exception Ex)
        {

            Debug.LogError("Error Message Is : " + Ex.Message + " In " + gameObject.name + " Stack Is : " + Ex.StackTrace);
        }
    }

    private void ClanSetImageInSetting(FlagMessage flag)
    {
        try
        {
            string parent = transform.parent.name;

            if (parent == "FlagBorder")
            {
                Image = new ClanImageModel();
                Image = flag.ClanImage;
                OnModelChanged();
            }
        }
        catch (Exception Ex)
        {

            Debug.LogError("Error Message Is : " + Ex.Message + " In " + gameObject.name + " Stack Is : " + Ex.StackTrace);
        }
    }

    /// <summary>
    /// Goes through the Image setter, which redraws by itself, so no separate OnModelChanged call
    /// is needed; a parentless instance ends in the logged catch.
    /// </summary>
    void PlayerProfileClanImageSet(FlagMessage flag)
    {
        try
        {
            var parent = transform.parent.name;
            if (parent == "PlayerProfileClanImage")
            {
                Image = flag.ClanImage;
            }
        }
        catch (Exception Ex)
        {

            Debug.LogError("Error Message Is : " + Ex.Message + " In " + gameObject.name + " Stack Is : " + Ex.StackTrace);
        }
    }

    /// <summary>
    /// Redraws only if a model is already present at initialization; otherwise drawing waits for
    /// the setter or a message.
    /// </summary>
    protected override void OnInitialize()
    {
        if (model != null)
            OnModelChanged();
    }










    /// <summary>
    /// With no model, the pattern and background are hidden by zero alpha and the border shows the
    /// no-clan sprite. With a model, each layer gets the sprite named by its model field through
    /// GetSprite. A null or empty name keeps that layer's previous sprite while still making it
    /// opaque. Forcing a canvas update at the end makes layout reflect the new sprites immediately.
    /// </summary>
    public void SetImage()
    {
        if (model == null)
        {
            Sprite sprite = new Sprite();
            var pattern = FlagImage.GetComponent<Image>();
            if (pattern != null)
            {
                pattern.sprite = sprite;
                pattern.color = new Color(255, 255, 255, 0);
            }
            // Indexer lookup, so this throws KeyNotFoundException if the loaded sheet lacks a
            // sprite of this name.
            sprite = AllImage["spr_no_clan"];
            var border = BorderImage.GetComponent<Image>();
            if (border != null)
            {
                border.sprite = sprite;
                border.color = new Color(255, 255, 255, 255);
            }
            var background = Backgroundcolor.GetComponent<Image>();
            if (background != null)
            {
                // Clearing the sprite as well as zeroing alpha means no earlier color sprite
                // remains on the background.
                background.sprite = null;
                background.color = new Color(255, 255, 255, 0);
            }
        }
        else
        {
            var pattern = FlagImage.GetComponent<Image>();
            if (pattern != null)
            {
                // Each layer checks its own name, so a model can update the border and color while
                // leaving an older pattern sprite in place.
                if (!string.IsNullOrEmpty(model.Image))
                {
                    pattern.sprite = GetSprite(model.Image, 'O');
                }
                pattern.color = new Color(255, 255, 255, 255);
            }
            var border = BorderImage.GetComponent<Image>();
            if (border != null)
            {
                if (!string.IsNullOrEmpty(model.Border))
                {
                    border.sprite = GetSprite(model.Border, 'B');
                }
                border.color = new Color(255, 255, 255, 255);
            }
            var background = Backgroundcolor.GetComponent<Image>();
            if (background != null)
            {
                if (!string.IsNullOrEmpty(model.Color))
                {
                    background.sprite = GetSprite(model.Color, 'C');
                }
                background.color = new Color(255, 255, 255, 255);
            }
        }
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Returns the named sprite, or a per-layer default when the name is not in the table: 'B'
    /// border, 'C' color, 'O' pattern. For example, an unknown Color name with type 'C' resolves to
    /// spr_color7. Any other type char keeps the original name, so the final indexer throws when
    /// neither name exists.
    /// </summary>
    private Sprite GetSprite(string name, char type)
    {
        Sprite sprite;
        if (AllImage.TryGetValue(name, out sprite))
        {
            return sprite;
        }
        switch (type)
        {
            case 'B':
                name = "spr_no_clan";
                break;
            case 'C':
                name = "spr_color7";
                break;
            case 'O':
                name = "spr_pattern5";
                break;
        }
        return AllImage[name];
    }
    #endregion
}
