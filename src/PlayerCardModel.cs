/*
 * Records one donation: the PlayerModel that sent it, the CardModel given and the number sent.
 */
using CodeControl;
using UnityEngine;

public class PlayerCardModel : Model
{



    public PlayerCardModel()
    {
    }

    public int PlayerCardId { get; set; }


    public PlayerModel SendCard { get; set; }


    public int NumberSend { get; set; }


    public CardModel CardDonat { get; set; }




}
