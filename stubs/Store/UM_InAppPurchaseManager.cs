// Stand-in for Ultimate Mobile in-app purchases (UM_InAppPurchaseManager): products from data/store.json, purchases unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class UM_InAppProduct
{
    public string id;
    public string LocalizedPrice;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public static class UM_InAppPurchaseManager
{
    /// <summary>Set by a test to make the store answer purchases as paid; off by default.</summary>
    public static bool TestPaid;

    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    private static List<UM_InAppProduct> _products;

    public static UM_InAppProduct GetProductById(string id)
    {
        return Products.Find(p => p.id == id);
    }

    /// <summary>Finishes the purchase flow at once: paid only when TestPaid is set and the product exists.</summary>
    public static void Purchase(string productId)
    {
        UM_InAppProduct product = GetProductById(productId);
        UM_PurchaseResult result = new UM_PurchaseResult { product = product, isSuccess = TestPaid && product != null };
        if (OnPurchaseFlowFinishedAction != null)
        {
            OnPurchaseFlowFinishedAction(result);
        }
    }

    private static List<UM_InAppProduct> Products
    {
        get
        {
            if (_products == null)
            {
                string path = Path.Combine(FindDataDir(), "store.json");
                _products = JsonSerializer.Deserialize<List<UM_InAppProduct>>(File.ReadAllText(path),
                    new JsonSerializerOptions { IncludeFields = true });
            }
            return _products;
        }
    }

    /// <summary>GAME_DATA_DIR, or the nearest data/ folder above the binaries.</summary>
    private static string FindDataDir()
    {
        string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (!string.IsNullOrEmpty(dir))
        {
            return dir;
        }
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            if (Directory.Exists(Path.Combine(d.FullName, "data")))
            {
                return Path.Combine(d.FullName, "data");
            }
        }
        throw new DirectoryNotFoundException("No data/ folder above " + AppContext.BaseDirectory);
    }
}
