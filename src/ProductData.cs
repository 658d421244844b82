using System;

/// <summary>
/// A coin shop lot: the coins it gives and the price shown for it.
/// </summary>
[Serializable]
public class ProductData
{
    public int Reward;
    public string Cost;
}
