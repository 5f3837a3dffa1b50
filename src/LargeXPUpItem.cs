/// <summary>
/// The larger XP-up item: XPUpItem's item with a fixed 5000 XP.
/// </summary>
public class LargeXPUpItem : XPUpItem {
	public new const int XP_AMOUNT = 5000;

	public override int GetRewardAmount()
	{
		return XP_AMOUNT;
	}
}
