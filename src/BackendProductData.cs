/// <summary>
/// Wraps a BackendProduct in an intance where we have a count of fixed integer entries that have a like defintion.  I.e. a map of Pack productId for 3 packs
/// -- the product is the singular 'BackendProduct' object and the count is '3' 
/// </summary>
public class BackendProductData
{
    public BackendProductData()
    {
    }

    /// <summary>
    /// Example: a pack product with count 3 stands for three of that pack.
    /// </summary>
    public BackendProductData(int count, BackendProduct product)
    {
        Count = count;
        Product = product;
    }
    public int Count;
    public BackendProduct Product;
}
