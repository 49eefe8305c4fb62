/*
 * Static entry point for card info popups. Awake copies the inspector's prefab references, colors,
 * texts, sprites, the fade FSM and its own transform into static fields, so static members work
 * without an instance. Setting Model runs SetDetail. SetDetail builds a CardModel at the player's
 * level when IsOwner is true and at the default level otherwise, then instantiates the popup
 * prefab that matches the card name under this transform. Awake has to run before Model or
 * CardObject is set, and IsOwner has to be set before Model, because SetDetail reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class CardInfoPopupController : MonoBehaviour
{
    /// <summary>
    /// Names the FSM GameObject variable that the CardObject setter writes to.
    /// </summary>
    public string CurrentCardName = "CurrentCard";
    public PlayMakerFSM FadeFsm;
    private static CardInfoPopupController _cardInfoPopupController;
    public static CardInfoPopupController InfoPopupController
    {
        get
        {
            return _cardInfoPopupController;
        }

    }

    #region Prefab Declaration
    public PrinceInfoPopUpController PrinceInfoPopUpControllerPref;
    public TroopCardGroupOneInfoPopUpController TroopCardGroupOneInfoPopUpControllerPref;
    public MinerInfoPopUpController MinerInfoPopUpControllerPref;
    public GuardsInfoPopUpController GuardsInfoPopUpControllerPref;
    public BalloonInfoPopUpcontroller BalloonInfoPopUpcontrollerPref;
    public GiantSkeletonInfoPopUpcontroller GiantSkeletonInfoPopUpcontrollerPref;
    public WitchInfoPopUpController WitchInfoPopUpControllerPref;
    public DefensiveBuildingCardInfoPopUpController DefensiveBuildingCardInfoPopUpControllerPref;
    public LavaHoundInfoPopUpController LavaHoundInfoPopUpControllerPref;
    public SpellCardInfoPopUpController SpellCardInfoPopUpControllerPref;
    public FreezeInfoPopUpcontroller FreezeInfoPopUpcontrollerPref;
    public DarkPrinceInfoPopUpController DarkPrinceInfoPopUpControllerPref;
    public LightningInfoPopUpcontroller LightningInfoPopUpcontrollerPref;
    public PoisonInfoPopUpController PoisonInfoPopUpControllerPref;
    public RageInfoPopUpController RageInfoPopUpControllerPref;
    #endregion

    #region Colors
    /// <summary>
    /// These static copies are filled from the instance colors in Awake, so other code can read
    /// them without a reference to this component.
    /// </summary>
    public static Color _CommonColor;
    public static Color _RareColor;
    public static Color _EpicColor;
    public static Color _LegendaryColor;
    public Color CommonColor;
    public Color RareColor;
    public Color EpicColor;
    public Color LegendaryColor;
    #endregion

    /// <summary>
    /// These static copies are filled in Awake from the instance fields below.
    /// </summary>
    public static string _AreaDamageText;
    public static string _DamageText;
    public static Sprite _AreaDamageSprite;
    public static Sprite _DamageSprite;
    public string AreaDamageText = "قدرت تخریب محدوده ای";
    public string DamageText = "قدرت تخریب";
    public Sprite AreaDamageSprite;
    public Sprite DamageSprite;
    private static PlayMakerFSM _fadeFsm;
    private static CardModel _model;
    private static GameObject _cardObject;
    private static string _currentCardName;
    private static Transform _parent;

    private void Awake()
    {
        //Initialize Prefs
        #region CardInits
        TroopCardGroupOneInfoPopUpController = TroopCardGroupOneInfoPopUpControllerPref;
        PrinceInfoPopUpController = PrinceInfoPopUpControllerPref;
        MinerInfoPopUpController = MinerInfoPopUpControllerPref;
        GuardsInfoPopUpController = GuardsInfoPopUpControllerPref;
        BalloonInfoPopUpcontroller = BalloonInfoPopUpcontrollerPref;
        GiantSkeletonInfoPopUpcontroller = GiantSkeletonInfoPopUpcontrollerPref;
        WitchInfoPopUpController = WitchInfoPopUpControllerPref;
        DefensiveBuildingCardInfoPopUpController = DefensiveBuildingCardInfoPopUpControllerPref;
        LavaHoundInfoPopUpController = LavaHoundInfoPopUpControllerPref;
        SpellCardInfoPopUpController = SpellCardInfoPopUpControllerPref;
        FreezeInfoPopUpcontroller = FreezeInfoPopUpcontrollerPref;
        DarkPrinceInfoPopUpController = DarkPrinceInfoPopUpControllerPref;
        LightningInfoPopUpcontroller = LightningInfoPopUpcontrollerPref;
        PoisonInfoPopUpController = PoisonInfoPopUpControllerPref;
        RageInfoPopUpController = RageInfoPopUpControllerPref;
        #endregion


        // Every popup created by SetDetail is parented to this transform.
        _parent = transform;
        _fadeFsm = FadeFsm;
        _currentCardName = CurrentCardName;
        _CommonColor = CommonColor;
        _RareColor = RareColor;
        _EpicColor = EpicColor;
        _LegendaryColor = LegendaryColor;
        _DamageSprite = DamageSprite;
        _DamageText = DamageText;
        _AreaDamageSprite = AreaDamageSprite;
        _AreaDamageText = AreaDamageText;
    }
    /// <summary>
    /// Each assignment, even of the same card, runs SetDetail and creates a new popup. SetDetail
    /// itself does not remove earlier popups.
    /// </summary>
    public static CardModel Model
    {
        get { return _model; }
        set
        {
            _model = value;
            SetDetail();
        }
    }
    /// <summary>
    /// Read by SetDetail, so it has to be set before Model.
    /// </summary>
    public static bool IsOwner { get; set; }

    private static void SetDetail()
    {
        try
        {
            // This static is shared by all popup controllers of CardModel and is set before any
            // popup is created.
            MyCodeContorolController<CardModel>.InArena = !IsOwner;
            // Only the card name of the assigned model is used. The stats are rebuilt from it
            // below.
            var cardName = Model.CardName;
            var m = new CardModel();
            if (IsOwner)
            {
                // First throws if the player does not own the card. The catch below logs the
                // error, and no popup is created.
                var owner = ValueUtility.Instance.GetPlayer.CardsFound.First(t => t.CardName == cardName);
                m = ValueUtility.Instance.GetCard(cardName, owner.Level, owner);
            }
            else
            {
                m = ValueUtility.Instance.GetCard(cardName);
            }
            // Each card name picks a popup prefab, and several troops share one generic layout.
            // wall, and any name not listed here, creates no popup.
            switch (m.CardName)
            {
                case global::CardName.barbarians:
                case global::CardName.giant:
                case global::CardName.mini_pekka:
                case global::CardName.valkyrie:
                case global::CardName.wizard:
                case global::CardName.archers:
                case global::CardName.knight:
                case global::CardName.musketeer:
                case global::CardName.baby_dragon:
                case global::CardName.bomber:
                case global::CardName.skeleton:
                case global::CardName.goblin:
                case global::CardName.spear_goblins:
                case global::CardName.minions:
                case global::CardName.ice_wizard:
                case global::CardName.pekka:
                case global::CardName.hog_rider:
                case global::CardName.sparky:
                    {
                        // Instantiates the chosen prefab with the rebuilt model m under _parent.
                        // Every case below follows the same pattern.
                        Controller.Instantiate<TroopCardGroupOneInfoPopUpController>(TroopCardGroupOneInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.prince:
                    {
                        Controller.Instantiate<PrinceInfoPopUpController>(PrinceInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.miner:
                    {
                        Controller.Instantiate<MinerInfoPopUpController>(MinerInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.guards:
                    {
                        Controller.Instantiate<GuardsInfoPopUpController>(GuardsInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.balloon:
                    {
                        Controller.Instantiate<BalloonInfoPopUpcontroller>(BalloonInfoPopUpcontroller.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.giant_skeleton:
                    {
                        Controller.Instantiate<GiantSkeletonInfoPopUpcontroller>(GiantSkeletonInfoPopUpcontroller.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.witch:
                    {
                        Controller.Instantiate<WitchInfoPopUpController>(WitchInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.cannon:
                case global::CardName.mortar:
                case global::CardName.xbow:
                case global::CardName.inferno_tower:
                case global::CardName.tesla:
                // lava_pup shares the defensive building popup.
                case global::CardName.lava_pup:
                    {
                        Controller.Instantiate<DefensiveBuildingCardInfoPopUpController>(DefensiveBuildingCardInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.lava_hound:
                    {
                        Controller.Instantiate<LavaHoundInfoPopUpController>(LavaHoundInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.fire_ball:
                case global::CardName.rocket:
                case global::CardName.arrows:
                    {
                        Controller.Instantiate<SpellCardInfoPopUpController>(SpellCardInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.freeze:
                    {
                        Controller.Instantiate<FreezeInfoPopUpcontroller>(FreezeInfoPopUpcontroller.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.dark_prince:
                    {
                        Controller.Instantiate<DarkPrinceInfoPopUpController>(DarkPrinceInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.lightning:
                    {
                        Controller.Instantiate<LightningInfoPopUpcontroller>(LightningInfoPopUpcontroller.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.poison:
                    {
                        Controller.Instantiate<PoisonInfoPopUpController>(PoisonInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.rage:
                    {
                        Controller.Instantiate<RageInfoPopUpController>(RageInfoPopUpController.gameObject, m, _parent);
                        break;
                    }
                case global::CardName.wall:
                    break;
            }
        }
        catch (Exception except)
        {
            Debug.LogError("Error Message Is : " + except.Message + " In CardInfoPopupController Stack Is : " +
                           except.StackTrace);
        }
    }


    public static GameObject CardObject
    {
        get { return _cardObject; }
        set
        {
            // A null value is rejected before the FSM is touched. If Awake has not run, _fadeFsm
            // is null and the next line throws, leaving _cardObject unchanged.
            if (value == null) throw new System.ArgumentNullException("value");
            _fadeFsm.FsmVariables.GetFsmGameObject(_currentCardName).Value = value;
            _cardObject = value;
        }
    }


    /// <summary>
    /// These static fields start as instances created with new. Awake replaces them with the
    /// inspector's prefab references, and SetDetail instantiates from those.
    /// </summary>
    private static TroopCardGroupOneInfoPopUpController TroopCardGroupOneInfoPopUpController =
        new TroopCardGroupOneInfoPopUpController();
    #region Cards Controllers

    #region Players
    private static PrinceInfoPopUpController PrinceInfoPopUpController = new PrinceInfoPopUpController();
    #endregion

    #region Warriors
    private static MinerInfoPopUpController MinerInfoPopUpController = new MinerInfoPopUpController();
    private static GuardsInfoPopUpController GuardsInfoPopUpController = new GuardsInfoPopUpController();
    private static BalloonInfoPopUpcontroller BalloonInfoPopUpcontroller = new BalloonInfoPopUpcontroller();
    private static GiantSkeletonInfoPopUpcontroller GiantSkeletonInfoPopUpcontroller = new GiantSkeletonInfoPopUpcontroller();
    private static WitchInfoPopUpController WitchInfoPopUpController = new WitchInfoPopUpController();
    #endregion

    #region Defences
    private static DefensiveBuildingCardInfoPopUpController DefensiveBuildingCardInfoPopUpController =
        new DefensiveBuildingCardInfoPopUpController();
    #endregion

    #region Animals
    private static LavaHoundInfoPopUpController LavaHoundInfoPopUpController = new LavaHoundInfoPopUpController();
    #endregion

    #region Spells
    private static SpellCardInfoPopUpController SpellCardInfoPopUpController = new SpellCardInfoPopUpController();
    private static FreezeInfoPopUpcontroller FreezeInfoPopUpcontroller = new FreezeInfoPopUpcontroller();
    private static DarkPrinceInfoPopUpController DarkPrinceInfoPopUpController = new DarkPrinceInfoPopUpController();
    private static LightningInfoPopUpcontroller LightningInfoPopUpcontroller = new LightningInfoPopUpcontroller();
    private static PoisonInfoPopUpController PoisonInfoPopUpController = new PoisonInfoPopUpController();
    private static RageInfoPopUpController RageInfoPopUpController = new RageInfoPopUpController();
    #endregion

    #endregion
}
