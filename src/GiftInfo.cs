/// <summary>
/// Pairs a gift type with its numeric value; it has no behaviour of its own.
/// </summary>
public class GiftInfo
{
	public GiftType giftType;
    public int valueOfGift;
}
