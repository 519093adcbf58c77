using UnityEngine;

// The ad and billing test scenes (named after their scripts) and AdViewScene, which AdMobMediationTest opens.
public static class AdScenes
{
    public static bool Build(string name)
    {
        if (name != "AdMobMediationTest" && name != "ADTest" && name != "VelrovoGoogleIABTest") return name == "AdViewScene";
        GameObject root = Wiring.Root(name);
        root.AddComponent<UIRoot>();
        if (name == "AdMobMediationTest") Wiring.Add<AdMobMediationTest>(root).loadingTopPanel.SetActive(false);
        else if (name == "ADTest") Wiring.Add<ADTest>(root).loadingTopPanel.SetActive(false);
        else // a buy button named after each item id
            foreach (string sku in Wiring.Add<VelrovoGoogleIABTestController>(root).itemIDs.Split(',')) Wiring.Child(root, sku);
        root.SetActive(true);
        return true;
    }
}
