/*
 * Plain data for one cash store product, filled by NsCashStoreItemsScriptParser.
 */
using UnityEngine;

public class NsCashStoreItemsScript
{
    public CashStoreType type;

    public string productId;

    public string explanationStringKey;

    public string icon;

    public int price;

    public int numAquire;

    public string bonusString;
}
