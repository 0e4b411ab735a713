/// <summary>
/// What a product counter holds: the product shown on it and how many dishes of it are left.
/// </summary>
public class ProductPool {
	public int quantity;
	public Product product;
}
