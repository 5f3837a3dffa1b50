using System.Collections.Generic;

/// <summary>
/// The adverts that fill one named slot, handed out in turn.
/// </summary>
public class AVHouseAdSlot
{
    public string Name;
    public AVHouseAd DefaultAdvert;

    private List<AVHouseAd> adverts = new List<AVHouseAd>();
    private int next;

    public void AddAdvert(AVHouseAd ad)
    {
        adverts.Add(ad);
    }

    /// <summary>
    /// Reverses the order the adverts are handed out in, starting again from the first.
    /// </summary>
    public void Reverse()
    {
        adverts.Reverse();
        next = 0;
    }

    /// <summary>
    /// Returns the slot's adverts one after another, back to the first after the last. A slot
    /// with no adverts gives its default advert, which may be null.
    /// </summary>
    public AVHouseAd GetNextAdvert()
    {
        if (adverts.Count == 0)
        {
            return DefaultAdvert;
        }

        AVHouseAd ad = adverts[next];
        next = (next + 1) % adverts.Count;
        return ad;
    }
}
