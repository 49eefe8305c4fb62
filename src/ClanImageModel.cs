/*
 * Data holder describing a clan emblem through an id and color, border and image strings; it has
 * no behavior.
 */
using CodeControl;
using UnityEngine;

public class ClanImageModel : Model
{

    public ClanImageModel()
    {

    }
    public int ImageId { get; set; }

    public string Color { get; set; }

    public string Border { get; set; }

    public string Image { get; set; }



}
