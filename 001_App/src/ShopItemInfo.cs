using System;
using System.Collections.Generic;

/// <summary>
/// Информация о магазинном предмете
/// </summary>
[Serializable]
public class ShopItemInfo
{
	/// <summary>
	/// Тип предмета
	/// </summary>
	public string Type;

	/// <summary>
	/// Отладочная цена предмета
	/// </summary>
	public float DebugPrice;

	/// <summary>
	/// Тип магазинного предмета
	/// </summary>
	public ShopItemType ShopItemType;

	/// <summary>
	/// Отображается ли в основной вкладке
	/// </summary>
	public bool Featured;

	/// <summary>
	/// Цена предмета
	/// </summary>
	public int DonatePrice;

	/// <summary>
	/// Id покупки в AppStore
	/// </summary>
	public string DonateItem;

	/// <summary>
	/// Тип цены
	/// </summary>
	public ShopPriceType ShopPriceType;

	/// <summary>
	/// Набор покупаемых предметов
	/// </summary>
	public List<ItemWithCount> Items = new List<ItemWithCount>();

	/// <summary>
	/// Цена разблокировки предмета в магазине
	/// </summary>
	public int UnlockPrice = 100500;

	/// <summary>
	/// Имя иконки покупаемого предмета
	/// </summary>
	public string Icon;

	/// <summary>
	/// Ключ локализованного имени предмета
	/// </summary>
	public string GetCaptionKey()
	{
		// Built from Type, so every offer sharing a Type shares a caption. A null Type
		// concatenates as empty and gives "shop._caption".
		return "shop." + this.Type + "_caption";
	}

	/// <summary>
	/// Ключ локализованного описания предмета
	/// </summary>
	public string GetDescriptionKey()
	{
		// Uses the same "shop." prefix and Type as GetCaptionKey. Renaming Type changes both keys
		// at once.
		return "shop." + this.Type + "_description";
	}

	/// <summary>
	/// Количество секунд, в течении которых покупка активна (ограничение по времени покупки)
	/// </summary>
	public int SecondsEnabled;

	/// <summary>
	/// Можно ли купить предмет только один раз
	/// </summary>
	public bool IsSellOnce;

	/// <summary>
	/// Минимальный уровень игрока, начиная с которого можно купить предмет
	/// </summary>
	public int MinTeamLevel;

	/// <summary>
	/// Максимальный уровень игрока, вплоть до которого можно купить предмет
	/// </summary>
	public int MaxTeamLevel;

	/// <summary>
	/// Имеет ли уникальное имя
	/// </summary>
	public bool HasUniqueName;

	/// <summary>
	/// Скрывать кнопку магазина в инвентаре
	/// </summary>
	public bool HideShopButtonInventory;

    /// <summary>
    /// Only Type is printed, so two offers with the same Type look identical in logs.
    /// </summary>
    public override string ToString()
    {
        return "(ShopItemView Type=" + Type + ")";
    }
}
