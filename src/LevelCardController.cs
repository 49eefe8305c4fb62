/*
 * Drives one level card's on-screen slot from its model, showing whether the player's current
 * elixir can pay the card's cost. At initialization the controller attaches to the scene slot
 * named after the card number, reads the level's elixir value once, loads its sprites
 * asynchronously, and subscribes to ChangeElixirMessage. After that, each elixir change updates
 * the gray fill, the colored image, the active flag and the animator mode.
 */
using CodeControl;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelCardController : Controller<LevelCardModel>
{
    public Image cardImage;
    public Image cardImageGray;
    public Image cardImageBackGround;
    public Image elixirCost;

    public Animator animator;
    public RectTransform recTransform;

    protected override void OnInitialize()
    {
        // Zero offsets after reparenting stretch the card to fill the rect of its "Card" slot.
        transform.SetParent(GameObject.Find("Card"+model.CardNumber).GetComponent<Transform>());
        recTransform.offsetMin = new Vector2(0, 0);
        recTransform.offsetMax = new Vector2(0, 0);
        // Mode -1 matches neither branch in setAnimatorMode, so only the animator receives it; the
        // branch below overwrites it with 0 or 1.
        setAnimatorMode(-1);
        LevelController levelController = GameObject.Find("LevelController").GetComponent<LevelController>();
        if (model.Card.Model.ElixirCost <= levelController.elixirValue)
        {
            model.active = true; setAnimatorMode(1);
        }
        else
        {
            model.active = false; setAnimatorMode(0);
        }
        LoadResAsync<Sprite>("Sprites/Cards/Disabled/spr_"+model.Card.Model.CardName+"_gray",
            delegate (Sprite spr)
            {
                cardImageGray.sprite = spr;
                cardImageBackGround.sprite = spr;
            });
        LoadResAsync<Sprite>("Sprites/Cards/InGame/spr_" + model.Card.Model.CardName, delegate (Sprite spr)
            {
                cardImage.sprite = spr;
            });
        LoadResAsync<Sprite>("Sprites/Numbers/ElixirCount"+model.Card.Model.ElixirCost, delegate (Sprite spr)
        {
            elixirCost.sprite = spr;
        });
        // An elixir value equal to the cost gives a ratio of 1, which shows the colored image and
        // fills the gray overlay completely.
        float MaskValue = levelController.elixirValue / model.Card.Model.ElixirCost;
        
        if (MaskValue >= 1)
        {
            cardImage.enabled = true;
        }
        else
        {
            cardImage.enabled = false;
        }
        cardImageGray.fillAmount = MaskValue;

        Message.AddListener<ChangeElixirMessage>(OnChangeElixir);
    }

    void LoadResAsync<TRes>(string path, System.Action<TRes> callback) where TRes : Object
    {
        // Each load runs as its own coroutine, so the three sprite callbacks may finish in any
        // order.
        StartCoroutine(DoLoadResAsync(path, callback));
    }


    System.Collections.IEnumerator DoLoadResAsync<TRes>(string path, System.Action<TRes> callback) where TRes : Object
    {
        var res = Resources.LoadAsync<TRes>(path);
        yield return res;
        // If no resource exists at the path, the request's asset is null and the callback receives
        // null.
        callback((TRes)res.asset);
    }

    protected override void OnDestroy()
    {
        // Unsubscribing here stops later elixir messages from reaching a destroyed card.
        Message.RemoveListener<ChangeElixirMessage>(OnChangeElixir);
        base.OnDestroy();
    }

    void OnChangeElixir(ChangeElixirMessage message)
    {
        if (model.Card.Model != null)
        {
            float MaskValue = message.Value / model.Card.Model.ElixirCost;
            if (MaskValue >= 1)
            {
                cardImage.enabled = true;
            }
            else
            {
                cardImage.enabled = false;
            }
            cardImageGray.fillAmount = MaskValue;

            if (model.Card.Model.ElixirCost <= message.Value)
            {
                model.active = true; setAnimatorMode(1);
            }
            else
            {
                model.active = false; setAnimatorMode(0);
            }            
        }
    }

    public void setAnimatorMode(int mode)
    {
        if(mode == 0)
        {
            model.active = false;
        }
        else if(mode == 1)
        {
            model.active = true;
        }
        // Modes other than 0 and 1 leave model.active unchanged.
        animator.SetInteger("mode", mode);
    }

    public LevelCardModel getModel()
    {
        return model;
    }
}
