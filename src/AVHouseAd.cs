using UnityEngine;

/// <summary>
/// One house advert as read from the house ads XML, with its image once loaded or downloaded.
/// </summary>
public class AVHouseAd
{
    public string slotId;
    public int updateTime;
    public string adURL;
    public string imageURL;
    public bool HD;
    public float x;
    public float y;
    public bool active;
    public Texture2D image;

    /// <summary>
    /// The slot's fallback advert, given when the slot has no others.
    /// </summary>
    public bool defaultAd;
}
