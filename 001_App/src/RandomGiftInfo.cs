using System;

/// <summary>
/// Настройки подарка, выпадающего случайно
/// </summary>
[Serializable]
public class RandomGiftInfo
{
	/// <summary>
	/// Тип предмета
	/// </summary>
	public string ItemType;

	/// <summary>
	/// Кол-во предметов
	/// </summary>
	public int Count;

	/// <summary>
	/// Шанс получения
	/// </summary>
	public int Chance;

	/// <summary>
	/// Получить только раз
	/// </summary>
	public int TimeOnly;
}
