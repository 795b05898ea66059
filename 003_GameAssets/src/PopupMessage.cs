/*
 * Shows floating text that rises and fades, reusing instances from a static pool. Show takes a
 * pooled instance or builds a new one, and Display restarts it at the given position and starts a
 * tween. When the tween completes, the instance is hidden and returned to the pool.
 */
using System.Collections.Generic;
using App;
using Core;
using Game;
using MeshGeneration;
using UnityEngine;

public class PopupMessage : MonoBehaviour
{
	private static readonly Queue<PopupMessage> Pool = new Queue<PopupMessage>();

	private UIPanel _panel;

	private UILabel _label;

	private Vector3 _startPosition;

	public static void Show(GameObject parent, string text, Vector3 position, int layer = -1)
	{
		PopupMessage popupMessage = null;
		// Entries whose objects were destroyed compare equal to null under Unity's rules, so the
		// loop discards them.
		while (Pool.Count > 0 && popupMessage == null)
		{
			popupMessage = Pool.Dequeue();
		}
		if (popupMessage == null)
		{
			popupMessage = NGUITools.AddChild<PopupMessage>(parent);
			popupMessage.Build();
			// The layer is applied only to new instances; pooled instances keep their existing
			// layer.
			if (layer != -1)
			{
				IEnumerable<GameObject> children = GameObjectUtils.EnumerateChildObjects(popupMessage.gameObject);
				foreach (GameObject obj in children)
				{
					obj.layer = layer;
				}
			}
		}
		popupMessage.Display(parent, position, text);
	}

	private void Build()
	{
		_panel = base.gameObject.AddComponent<UIPanel>();
		_panel.showInPanelTool = false;
		_panel.gameObject.layer = GameLayers.GetPostPerspectiveUILayer();
		// The maximum panel depth draws it above other panels.
		_panel.depth = int.MaxValue;
		_label = WidgetFactory.CreateWrappedLabel(_panel.gameObject);
		Fonts.ApplyTo(_label, Fonts.GetHugeFont);
		_label.color = Colors.Orange;
		_label.effectStyle = UILabel.Effect.Outline;
		_label.effectDistance = DpiScale.Scale(Vector2.one);
		_label.effectColor = Color.black;
		_label.text = " ";
		_label.width = Screen.width - DpiScale.Scale(100);
		_label.overflowMethod = UILabel.Overflow.ResizeHeight;
		NGUITools.SetActive(base.gameObject, false);
	}

	private void Display(GameObject parent, Vector3 position, string text)
	{
		NGUITools.SetActive(base.gameObject, true);
		if (parent != null)
		{
			base.transform.parent = parent.transform;
		}
		_startPosition = position;
		_label.text = text;
		_label.alpha = 1f;
		_panel.transform.localPosition = _startPosition;
		Tween.Create(new EmptyGeometryBase(), 1f, 0f, 1f).OnUpdate(OnTweenUpdate).OnComplete(OnTweenComplete);
	}

	private void OnTweenUpdate(Tween tween)
	{
		if (!(_panel == null) && !(_label == null))
		{
			// Maps a tween value from 0 to 1 onto x from -1 to 1. The cubic curve rises, slows
			// near the middle, then speeds up again: 0 gives 0, 0.5 gives 0.5 and 1 gives 1, for a
			// rise of 200 units.
			float x = (tween.CurrentValue - 0.5f) * 2f;
			float eased = (x * x * x + 1f) / 2f;
			_panel.transform.localPosition = _startPosition + Vector3.up * 200f * eased;
			// Fades only in the second half; e.g. a value of 0.75 gives alpha 0.5.
			if (tween.CurrentValue > 0.5f)
			{
				_label.alpha = 1f - (tween.CurrentValue - 0.5f) * 2f;
			}
		}
	}

	private void OnTweenComplete(Tween tween)
	{
		// Guards against the object being destroyed before the tween finishes.
		if (!(this == null) && !(base.gameObject == null))
		{
			NGUITools.SetActive(base.gameObject, false);
			Pool.Enqueue(this);
		}
	}
}
