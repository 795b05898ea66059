/*
 * Read-only price record for a shop item, which costs a real price, a donate item or a video view,
 * or is free. The constructor turns null strings into empty ones so the checks below can compare
 * against empty. If both a positive real price and a donate item are given, it logs an error but
 * still builds the price.
 */
using UnityEngine;

namespace App.Expressions {
public struct ShopPrice {
	public readonly int RealPrice;
	public readonly string IconName;
	public readonly string DonateItem;
	public readonly ShopPriceType Kind;
    public readonly int DiscountPercent;

    public ShopPrice(int _RealPrice, string _IconName, string _DonateItem, ShopPriceType _kind, int _DiscountPercent)
	{
		RealPrice = _RealPrice;
		IconName = (_IconName ?? "");
		DonateItem = (_DonateItem ?? "");
		Kind = _kind;
        DiscountPercent = _DiscountPercent;

        if (RealPrice > 0 && DonateItem != "") {
            Debug.LogError("PriceReal and PriceDonate");
        }
	}
	
	public bool HasRealPrice() {
		return RealPrice > 0;
	}
	
	public bool HasDonatePrice() {
		return DonateItem != "";
	}

    public bool IsViewVideo() {
        return Kind == ShopPriceType.ViewVideo;
    }

	public bool IsFree() {
		// Free only when none of the three payment kinds applies; a zero or negative real price
		// counts as none.
		return RealPrice <= 0 && DonateItem == "" && IsViewVideo() == false;
	}
	
	public string GetIconPath() {
		// Callers get null here whenever there is no positive real price.
		if (HasRealPrice() == false) {
			return null;
		}
		return ("pay_icon_big_" + IconName);
	}
} }
