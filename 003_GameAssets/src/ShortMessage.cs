using System;
using UnityEngine;
using App;
using Game;
using MeshGeneration;
using GameAssets;

/// <summary>
/// Floating combat message on its own panel. Start grows it from scale 1 to 1.2, then fades and
/// destroys it; the MoveUp methods shift it along local Y through moveTween.
/// </summary>
public class ShortMessage : MonoBehaviour {
	private const float MoveUpSpeed = 5f;

	/// <summary>
	/// Надпись
	/// </summary>
	private UILabel label;

	/// <summary>
	/// Фон
	/// </summary>
	private UISprite background;

	/// <summary>
	/// Финальное значения локальной координаты Y
	/// </summary>
	private float targetY = Single.NaN;

	/// <summary>
	/// Начальное значения локальной координаты Y
	/// </summary>
	private float startY = Single.NaN;

	private readonly EmptyGeometryBase moveTween = new EmptyGeometryBase();

	public static ShortMessage Create(Transform parent)
	{
		GameObject panel = WidgetFactory.CreatePanel("FightMessage", parent);
		panel.GetComponent<UIPanel>().depth = 100;

		ShortMessage message = panel.AddComponent<ShortMessage>();
		message.background = NGUITools.AddWidget<UISprite>(panel);
		message.background.type = UISprite.Type.Sliced;
		message.background.atlas = CommonSprites.CommonAtlas();
		message.background.spriteName = CommonSprites.DarkBackground;
		message.background.pivot = UIWidget.Pivot.Center;
		message.background.transform.localPosition = Vector3.zero;

		message.label = WidgetFactory.CreateLabel(panel);
		message.label.color = Color.white;
		message.label.pivot = UIWidget.Pivot.Center;
		// Negative z and depth 1 keep the text in front of the background sprite.
		message.label.transform.localPosition = new Vector3(0, 0, -1);
		message.label.MakePixelPerfect();
		message.label.depth = 1;

		return message;
	}

	/// <summary>
	/// Анимированное скроллирование из "ниоткуда" в "никуда"
	/// </summary>
	/// <param name="offset">Величина смещения по оси Y</param>
	public void MoveUp(float offset)
	{
		// NaN marks that no move has happened yet, and it needs IsNaN because NaN never equals
		// itself.
		if (Single.IsNaN(this.targetY))
		{
			this.startY = this.transform.localPosition.y;
			this.targetY = this.startY + offset;
		}
		else
		{
			// Offsets add onto the previous target, so a call made mid-animation still ends at the
			// sum of all offsets. Example: from y = 0, MoveUp(30), then MoveUp(30) at y = 10 moves
			// from 10 to 60.
			this.startY = this.transform.localPosition.y;
			this.targetY = this.targetY + offset;
		}

		Tween.Kill(this.moveTween, false);
		Tween.Prepare(this.moveTween, 0.5f, 0, 0.2f).OnUpdate(this.OnMoveUpUpdate);
	}

	/// <summary>
	/// Анимация проигрывающаяся при обновлении над юнитом количества урона
	/// </summary>
	/// <param name="height">Высота скроллирования</param>
	public void MoveUpAndFade(float height)
	{
		this.startY = this.transform.localPosition.y;
		this.targetY = this.startY + height;

		Tween.Kill(this.moveTween, false);
		Tween.Kill(this.gameObject, false);
		Tween.Prepare(this.moveTween, 0.5f, 0, 1).OnUpdate(this.OnMoveUpAndFadeUpdate).OnComplete(this.DestroySelf);
	}

	private void OnMoveUpUpdate(Tween tween)
	{
		// Mathf.Lerp clamps its factor to 0..1, so with the factor of 5 the message reaches
		// targetY once tween.CurrentValue reaches 0.2 and stays there.
		this.transform.localPosition = new Vector3(
			this.transform.localPosition.x,
			Mathf.Lerp(this.startY, this.targetY, tween.CurrentValue * MoveUpSpeed),
			this.transform.localPosition.z
		);
	}

	private void OnMoveUpAndFadeUpdate(Tween tween)
	{
		// Unity's overloaded == reports a destroyed component as null, so a callback that arrives
		// after destruction returns here.
		if (this == null)
		{
			return;
		}

		float progress = tween.CurrentValue;
		this.transform.localPosition = new Vector3(
			this.transform.localPosition.x,
			Mathf.Lerp(this.startY, this.targetY, tween.CurrentValue),
			this.transform.localPosition.z
		);

		this.label.alpha = 1f - progress;
		this.background.alpha = 1f - progress;
	}

	public string Text
	{
		get
		{
			return this.label.text;
		}
		set
		{
			this.label.text = value;

			// выравниваем размеры фона
			this.label.MakePixelPerfect();
			var size = WidgetFactory.GetPrintedSize(this.label);
			// The background is 20 × the DPI scale larger than the printed text on each axis.
			// With a factor of 1, text of 100×30 gives 120×50.
			this.background.width = Mathf.RoundToInt(size.x + 20 * DpiAssets.CurrentScale());
			this.background.height = Mathf.RoundToInt(size.y + 20 * DpiAssets.CurrentScale());
		}
	}

	protected void Start()
	{
		Tween.Prepare(this.gameObject, 2f, 0, 1).OnUpdate(this.OnGrowUpdate).OnComplete(this.StartFade);
	}

	/// <summary>
	/// Увеличение
	/// </summary>
	private void OnGrowUpdate(Tween tween)
	{
		if (this == null)
		{
			return;
		}

		this.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, tween.CurrentValue);
	}

	/// <summary>
	/// Запуск затухания
	/// </summary>
	private void StartFade()
	{
		Tween.Prepare(this.gameObject, 0.2f, 0, 1).OnUpdate(this.OnFadeUpdate).OnComplete(this.DestroySelf);
	}

	/// <summary>
	/// Затухание
	/// </summary>
	private void OnFadeUpdate(Tween tween)
	{
		float progress = tween.CurrentValue;
		this.label.alpha = 1f - progress;
		this.background.alpha = 1f - progress;
	}

	private void DestroySelf()
	{
		Destroy(this.gameObject);
	}

	private void OnDestroy()
	{
		Tween.Kill(this.gameObject, false);
		Tween.Kill(this.moveTween, false);
	}
}
