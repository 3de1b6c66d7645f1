// Stand-in for the store SDK's product model (ProductDetails): plain fields.

public class ProductDetails
{
    public string title;
    public double priceAmount;
    public string currencyCode;
    public string price;
}
