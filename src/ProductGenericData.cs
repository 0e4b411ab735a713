using System.Xml.Serialization;

/// <summary>
/// One product of XML/ProductData: which product creator cooks it (creatorItemIndex, an item of
/// the product creators' category) from which player level, what a cooking costs, how long it
/// takes, how many interactive progress steps (reward stars) it has and how many dishes it puts on
/// a counter. expGained and coinsEarnedPerDish are what one dish gives at the product's current
/// level (ProductSystem), grown from the base values.
/// </summary>
public class ProductGenericData {

	public string categoryIndex;
	public string itemIndex;
	public string creatorItemIndex;
	public int unlockLevel;
	public int cost;
	public int preparationSec;
	public int numInteractiveProgress;
	public int quantity;
	public int baseExpGained;
	public float baseCoinsEarnedPerDish;

	[XmlIgnore]
	public int expGained;
	[XmlIgnore]
	public float coinsEarnedPerDish;
}
