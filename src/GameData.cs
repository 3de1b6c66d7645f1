/// <summary>
/// App constants: store product ids and the identifiers the install tracker starts with.
/// </summary>
public static class GameData {
    /// <summary>
    /// [0] is the "no ads" product.
    /// </summary>
    public static readonly string[] IAPNonConsumableProductsID = { "com.example.star.noads" };
    public const string AppsFlyerSELDERIOKey = "example-dev-key";
    public const string BundleIdentifier = "com.example.star";
}
