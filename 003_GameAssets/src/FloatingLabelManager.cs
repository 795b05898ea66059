/*
 * Shows short-lived text labels that float from a point 1.5 units above this object along a
 * quadratic curve, optionally with a sliced background or a rotated splash sprite. The public
 * Create*, RemoveLabel and ChangeText calls do no UI work themselves: they enqueue a LabelRequest
 * keyed by an EmptyGeometryBase handle, and Update drains that queue at a throttled rate through
 * ProcessRequest. Created labels live in the labels list, where Update repositions them every
 * frame from their Offset. Tweens handled by OnTweenUpdate move each label along its curve and
 * change its scale and alpha, and DestroyLabel tears a label down when a shrinking tween completes
 * or the manager is destroyed. SetParent must run before Start, because Start builds the panel
 * under the stored parent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using App;
using Core;
using Game;
using GameAssets;
using MeshGeneration;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// 浮き出る文字列の実態に対する管理を行うためのクラスです。
/// </summary>
public class FloatingLabelManager : MonoBehaviour {
	#region Nested Types

	/// <summary>
	/// 浮き出る文字列の実態を定義するためのクラスです。
	/// </summary>
	private class FloatingLabel {
		/// <summary>
		/// 現存するラベルを取得します。
		/// </summary>
		public UILabel label;

		/// <summary>
		/// 背景スプライトを取得します。
		/// </summary>
		public UISprite background;

		/// <summary>
		/// エフェクトスプライトを取得します。
		/// </summary>
		public UISprite sprite;

		/// <summary>
		/// 書き込まれているマージン情報を取得します。
		/// </summary>
		public Vector4 Padding;

		/// <summary>
		/// 固有識別子を取得します。
		/// </summary>
		public EmptyGeometryBase Key;

		/// <summary>
		/// ベジェ曲線定義を取得します。
		/// </summary>
		public BezierCurve Path;

		/// <summary>
		/// 元のスケールを取得します。
		/// </summary>
		public Vector3 baseScale;

		/// <summary>
		/// Backing field for Offset, the label's displacement from the shared screen origin; after
		/// ApplyProgress it is always the Path point at the current Progress.
		/// </summary>
		private Vector3 offset;

		/// <summary>
		/// Backing field for Progress, the curve parameter last passed to ApplyProgress; tweens
		/// move it toward 0.5 or 1.
		/// </summary>
		private float progress;

		/// <summary>
		/// 現在表示されている座標を取得･設定します。
		/// </summary>
		public Vector3 Offset {
			get { return this.offset; }
			private set { this.offset = value; }
		}

		/// <summary>
		/// ベジェ曲線を辿る時のinput値を取得･設定します。
		/// </summary>
		public float Progress {
			get { return this.progress; }
			private set { this.progress = value; }
		}

		/// <summary>
		/// ベジェ曲線を辿る時のinput値を設定します。
		/// </summary>
		public void ApplyProgress(float value) {
			// Progress and Offset are always set together, so Update, which reads only Offset,
			// sees the curve point for the latest progress; Path must be assigned before the first
			// call, as ProcessRequest does before ApplyProgress(0).
			this.Progress = value;
			this.Offset = this.Path.Evaluate(value);
		}
	}

	/// <summary>
	/// 文字列変化用構造体です。
	/// </summary>
	private struct LabelTween {
		/// <summary>
		/// Start and end values that OnTweenUpdate lerps by the tween's CurrentValue; any pair the
		/// caller does not override stays constant for the whole tween.
		/// </summary>
		public Vector3 startScale;
		public Vector3 endScale;
		public float startAlpha;
		public float endAlpha;
		public float startProgress;
		public float endProgress;

		/// <summary>
		/// Copies the label's current alpha, scale and progress into both ends, so callers override
		/// only what they want animated; a destroyed label yields alpha 0 and unit scale.
		/// </summary>
		public LabelTween(FloatingLabel target) {
			this.startAlpha = this.endAlpha = !(target.label != null) ? 0.0f : target.label.alpha;
			this.startScale = this.endScale = !(target.label != null) ? Vector3.one : target.label.transform.localScale;
			this.startProgress = this.endProgress = target.Progress;
		}

	}

	/// <summary>
	/// 作成情報構造体です。
	/// </summary>
	private struct LabelRequest {
		/// <summary>
		/// One shape serves every TaskMode: Create reads the display fields, Delete reads Handle
		/// and Delay, Change reads Handle and Text. Unused fields keep their defaults, so a null
		/// Atlas means no background and HasRotation false means no splash sprite.
		/// </summary>
		public EmptyGeometryBase Handle;
		public string Text;
		public bool Pulse;
		public Color Color;
		public bool Emphasize;
		public FloatingLabelCurveMode CurveMode;
		public float Delay;
		public TaskMode Mode;
		public UIAtlas Atlas;
		public string SpriteName;
		public Vector4 SpritePadding;
		public bool HasRotation;
		public float Rotation;
	}

	/// <summary>
	/// 作成モードを表現する列挙体です。
	/// </summary>
	private enum TaskMode {
		/// <summary>
		/// A Delete or Change can only find a label whose Create was dequeued earlier, which the
		/// FIFO queue gives when the calls were made in that order.
		/// </summary>
		Create = 0,
		Delete = 1,
		Change = 2,
	}

	#endregion Nested Types
	#region Fields

	/// <summary>
	/// 作成用ベースUIのループ間間隔での待機時間です。
	/// </summary>
	private const float RequestInterval = 0.2f;
	/// <summary>
	/// Shared by every manager instance; each Start parents its panel under whatever this holds at
	/// that moment, and later changes do not move existing panels.
	/// </summary>
	private static GameObject parent;

	/// <summary>
	/// Hierarchy 上のUIルート直下にAddChildしたParent UIを取得します。
	/// </summary>
	private UIPanel panel;

	/// <summary>
	/// 現存する作成物情報のリストを取得します。
	/// </summary>
	private List<FloatingLabel> labels = new List<FloatingLabel>();

	/// <summary>
	/// 処理待機中のクエリを取得します。
	/// </summary>
	private Queue<LabelRequest> requests = new Queue<LabelRequest>();

	/// <summary>
	/// クエリ処理から次の処理を行う為の間隔となる時間です。
	/// </summary>
	private float lastRequestTime = 0.0f;

	#endregion Fields
	#region Methods

	/// <summary>
	/// キャンバスGOのセットを行います。
	/// </summary>
	public static void SetParent(GameObject canvas) {
		parent = canvas;
	}

	/// <summary>
	/// Startは初めてフレームが更新される前の1度だけ呼ばれます。
	/// </summary>
	private void Start() {
		// The panel is created once per manager, and every label and sprite it makes is added
		// under it.
		if (this.panel == null) {
			this.panel = NGUITools.AddChild<UIPanel>(FloatingLabelManager.parent);
			panel.name = "FloatingLabelManagerPanel";
			panel.gameObject.layer = GameLayers.GetUILayer();
			panel.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Updateは毎フレーム1回呼ばれます。
	/// </summary>
	private void Update() {
		// At most one request is handled per 0.2 seconds of real time, independent of
		// Time.timeScale, so a burst of CreateLabel calls appears staggered. Example: last at 1.00
		// and now 1.15 gives 0.15, not above 0.2, so nothing is dequeued this frame. Because
		// lastRequestTime starts at 0, the first request waits until 0.2 seconds after startup.
		if (this.requests.Count > 0) {
			float now = Time.realtimeSinceStartup;
			if (now - this.lastRequestTime > RequestInterval) {
				// クエリ処理
				this.lastRequestTime = now;
				LabelRequest request = this.requests.Dequeue();
				this.ProcessRequest(request);
				// After a Change the next request, of any mode, is handled in the same frame
				// without waiting for the interval.
				if (request.Mode == TaskMode.Change && this.requests.Count > 0) {
					request = this.requests.Dequeue();
					this.ProcessRequest(request);
				}
			}
		}
		if (this.labels.Count > 0) {
			// Every label is placed at the same origin plus its own Offset; the origin is
			// recomputed each frame, so labels follow the object and the camera.
			Vector3 origin = this.GetScreenPosition();
			foreach (FloatingLabel floating in labels) {
				if (floating.label != null) {
					floating.label.transform.localPosition = origin + floating.Offset;
					if (floating.background != null) {
						Vector2 size = WidgetFactory.GetPrintedSize(floating.label);
						// Background size is printed text size plus horizontal (x left + y right)
						// and vertical (z top + w bottom) padding; text 80x20 with padding
						// (4,4,2,2) gives 88x24.
						floating.background.transform.localScale = new Vector3(size.x + floating.Padding.x + floating.Padding.y, size.y + floating.Padding.z + floating.Padding.w, 1.0f);
						// Subtracting (0,0,-1) puts the background at the label's position with z
						// raised by 1.
						floating.background.transform.localPosition = floating.label.transform.localPosition - new Vector3(0.0f, 0.0f, -1.0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// このゲームオブジェクトが破棄された時に呼ばれます。
	/// </summary>
	private void OnDestroy() {
		// Iterates from the end because DestroyLabel removes each entry from labels, which would
		// shift the indices in a forward loop.
		int i = this.labels.Count;
		while (i-- > 0) {
			this.DestroyLabel(this.labels[i]);
		}
	}

	/// <summary>
	/// ワールド空間からスクリーン空間への座標変換を行います。
	/// </summary>
	private Vector3 GetScreenPosition() {
		// Projects a point 1.5 world units above this object through Camera.main; the result is in
		// screen pixels with z as the distance from the camera, and callers use it directly as a
		// panel-local position.
		return Camera.main.WorldToScreenPoint(this.transform.position + new Vector3(0.0f, 1.5f, 0.0f));
	}

	/// <summary>
	/// クエリ処理を行います。
	/// </summary>
	private void ProcessRequest(LabelRequest request) {
		switch (request.Mode) {
		case TaskMode.Create:
			// Create builds the widgets, records them as a FloatingLabel keyed by the request's
			// handle, sets up the curve and starts the first tween.
			UILabel label = WidgetFactory.CreateWrappedLabel(this.panel.gameObject);
			Fonts.ApplyTo(label, Fonts.GetMediumFont());
			label.text = request.Text;
			label.gameObject.layer = GameLayers.GetUILayer();
			label.color = request.Color;
			label.effectStyle = UILabel.Effect.Outline;
			label.effectColor = Color.black;
			label.effectDistance = Vector2.one * DpiAssets.CurrentScale();
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
			label.depth = 3;
			UISprite sprite = null;
			// A background is made only when both atlas and sprite name are given; its size and
			// position are set every frame in Update.
			if (request.Atlas != null && request.SpriteName != null) {
				sprite = NGUITools.AddWidget<UISprite>(panel.gameObject);
				sprite.type = UISprite.Type.Sliced;
				sprite.atlas = request.Atlas;
				sprite.spriteName = request.SpriteName;
				sprite.pivot = UIWidget.Pivot.Center;
			}
			FloatingLabel floating = new FloatingLabel {
				label = label,
				background = sprite,
				Key = request.Handle,
				Padding = request.SpritePadding,
			};
			// The splash sprite sits at depth 2, below the label's depth 3, with its rotation
			// fixed here; OnTweenUpdate keeps it on the label and sets its alpha.
			if (request.HasRotation) {
				floating.sprite = NGUITools.AddSprite(this.panel.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.CriticalDamageSplash);
				floating.sprite.MakePixelPerfect();
				floating.sprite.gameObject.layer = GameLayers.GetUILayer();
				floating.sprite.depth = 2;
				floating.sprite.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, request.Rotation);
			}
			this.labels.Add(floating);
			Vector3 start = new Vector3(0.0f, 0.0f, 0.0f);
			Vector3 end = start;
			float lift = 0.0f;
			// Every path starts at zero offset, and the control point is the midpoint lifted by
			// lift on y. Left: end (-100,-100,10), midpoint (-50,-50,5), control (-50,100,5), so
			// the label arcs up and then falls down-left. Up has no lift, giving a straight path
			// to (0,200,10). Any other mode leaves end at start, and the label stays at the
			// origin.
			switch (request.CurveMode) {
			case FloatingLabelCurveMode.Left:
				end = start + new Vector3(-100f, -100f, 10f);
				lift = 150f;
				break;

			case FloatingLabelCurveMode.Right:
				end = start + new Vector3(100f, -100f, +10f);
				lift = 150f;
				break;

			case FloatingLabelCurveMode.Up:
				end = start + new Vector3(0f, +200f, +10f);
				lift = 0f;
				break;
			}
			Vector3 control = Vector3.Lerp(start, end, 0.5f) + new Vector3(0.0f, lift);
			floating.Path = new BezierCurve(start, control, end);
			// baseScale is captured before the enlargement, so later shrink targets of 0.3 times
			// it are relative to the unenlarged size.
			floating.baseScale = floating.label.transform.localScale;
			Vector3 emphasized = floating.baseScale * (!request.Emphasize ? 1.1f : 2.0f);
			floating.label.transform.localScale = emphasized;
			// Sets Offset to the curve's start so the position written below is valid before the
			// first tween update.
			floating.ApplyProgress(0.0f);
			// A pulsing label moves only to the curve midpoint, raises alpha to 1 and keeps its
			// enlarged scale; with no completion handler it stays until RemoveLabel is called with
			// its handle.
			if (request.Pulse) {
				Tween.Prepare(floating, 0.5f, 0.0f, 1.0f).OnUpdate(this.OnTweenUpdate).SetUserData(new LabelTween(floating) {
					endAlpha = 1.0f,
					endScale = emphasized,
					endProgress = 0.5f
				});
			}
			else {
				// A normal label runs the whole curve and shrinks from its enlarged size to 0.3 of
				// baseScale while keeping its alpha; OnTweenComplete then destroys it without any
				// RemoveLabel call.
				Tween.Prepare(floating, 1.0f, 0.0f, 1.0f).OnUpdate(this.OnTweenUpdate).OnComplete(this.OnTweenComplete).SetUserData(new LabelTween(floating) {
					endScale = floating.baseScale * 0.3f,
					endProgress = 1.0f
				});
			}
			floating.label.transform.localPosition = this.GetScreenPosition() + floating.Offset;
			break;
		case TaskMode.Delete:
			// Only the first label with a matching handle is used; if none exists, for example
			// because its tween already destroyed it, the request is dropped.
			FloatingLabel removed = null;
			foreach (FloatingLabel candidate in this.labels) {
				if (candidate.Key == request.Handle) {
					removed = candidate;
					break;
				}
			}
			if (removed != null) {
				// This tween has no update handler, so the label keeps its state until the tween,
				// given the request's Delay, completes; StartFadeOut then begins the shrinking
				// tween.
				Tween.Prepare(removed, request.Delay, 0.0f, 1.0f).OnComplete(this.StartFadeOut);
			}
			break;
		case TaskMode.Change:
			FloatingLabel changed = null;
			foreach (FloatingLabel candidate in this.labels) {
				if (candidate.Key == request.Handle) {
					changed = candidate;
					break;
				}
			}
			// A Change for an unknown or already destroyed handle does nothing.
			if (changed != null && changed.label != null) {
				changed.label.text = request.Text;
			}
			break;
		}
	}

	/// <summary>
	/// 文字列指定によるFloatingLabelの更新を行います。
	/// </summary>
	public void ChangeText(EmptyGeometryBase handle, string text) {
		// Only enqueues; the new text appears when Update reaches this request, after any earlier
		// ones.
		this.requests.Enqueue(new LabelRequest { Handle = handle, Mode = TaskMode.Change, Text = text });
	}

	/// <summary>
	/// 浮き出る文字列の削除を行います。
	/// </summary>
	public void RemoveLabel(EmptyGeometryBase handle, float delay = 0.0f) {
		this.requests.Enqueue(new LabelRequest { Handle = handle, Mode = TaskMode.Delete, Delay = delay });
	}

	/// <summary>
	/// 浮き出る文字列の実態を生成します。
	/// </summary>
	/// <param name="text">表示文字列</param>
	/// <param name="color">表示色</param>
	/// <param name="emphasize">拡大するかどうか</param>
	/// <param name="curveMode">ベジェ曲線の定義</param>
	public EmptyGeometryBase CreateLabel(string text, Color color, bool emphasize, FloatingLabelCurveMode curveMode) {
		// The handle is returned before the label exists; it still works as a key for RemoveLabel
		// and ChangeText because those requests queue behind this one.
		LabelRequest request = default(LabelRequest);
		request.Handle = new EmptyGeometryBase();
		request.Mode = TaskMode.Create;
		request.Text = text;
		request.Color = color;
		request.Emphasize = emphasize;
		request.CurveMode = curveMode;
		this.requests.Enqueue(request);
		return request.Handle;
	}

	/// <summary>
	/// 浮き出る文字列の実態を生成します。
	/// </summary>
	/// <param name="text">表示文字列</param>
	/// <param name="color">表示色</param>
	/// <param name="emphasize">拡大するかどうか</param>
	/// <param name="curveMode">ベジェ曲線の定義</param>
	/// <param name="atlas">スプライトを作成する場合に使用するAtlas</param>
	/// <param name="spriteName">スプライト名</param>
	/// <param name="padding">文字列に対してのマージン(x:left, y:right, z:top, w:bottom)</param>
	public EmptyGeometryBase CreateWithSprite(string text, Color color, bool emphasize, FloatingLabelCurveMode curveMode, UIAtlas atlas, string spriteName, Vector4 padding) {
		LabelRequest request = default(LabelRequest);
		request.Handle = new EmptyGeometryBase();
		request.Mode = TaskMode.Create;
		request.Text = text;
		request.Color = color;
		request.Emphasize = emphasize;
		request.CurveMode = curveMode;
		request.Atlas = atlas;
		request.SpriteName = spriteName;
		request.SpritePadding = padding;
		this.requests.Enqueue(request);
		return request.Handle;
	}

	/// <summary>
	/// 浮き出る文字列の実態を生成します。
	/// </summary>
	/// <param name="text">表示文字列</param>
	/// <param name="color">表示色</param>
	/// <param name="emphasize">拡大するかどうか</param>
	/// <param name="curveMode">ベジェ曲線の定義</param>
	/// <param name="rotation">エフェクトオブジェクトの回転(0以下: 一律0度、正値: 0 - 360のランダム)</param>
	public EmptyGeometryBase CreateWithRotation(string text, Color color, bool emphasize, FloatingLabelCurveMode curveMode, int rotation) {
		LabelRequest request = default(LabelRequest);
		request.Handle = new EmptyGeometryBase();
		request.Mode = TaskMode.Create;
		request.Text = text;
		request.Color = color;
		request.Emphasize = emphasize;
		request.CurveMode = curveMode;
		request.HasRotation = true;
		// Any positive value picks a random angle; Random.Range with int bounds excludes the
		// maximum, so the angle is 0 to 359 degrees.
		request.Rotation = rotation <= 0 ? 0 : Random.Range(0, 360);
		this.requests.Enqueue(request);
		return request.Handle;
	}

	/// <summary>
	/// 浮き出る文字列の実態を生成します。
	/// </summary>
	/// <param name="text">表示文字列</param>
	/// <param name="color">表示色</param>
	/// <param name="emphasize">拡大するかどうか</param>
	/// <param name="curveMode">ベジェ曲線の定義</param>
	public EmptyGeometryBase CreatePulsing(string text, Color color, bool emphasize, FloatingLabelCurveMode curveMode) {
		LabelRequest request = default(LabelRequest);
		request.Handle = new EmptyGeometryBase();
		request.Mode = TaskMode.Create;
		request.Text = text;
		request.Pulse = true;
		request.Color = color;
		request.Emphasize = emphasize;
		request.CurveMode = curveMode;
		this.requests.Enqueue(request);
		return request.Handle;
	}

	/// <summary>
	/// 浮き出る文字列の実態を破棄します。
	/// </summary>
	private void DestroyLabel(FloatingLabel target) {
		if (target == null) {
			return;   // NPE回避
		}
		// Killing the label's tweens first stops any update or completion callback from running
		// against the destroyed widgets.
		Tween.Kill(target, false);
		if (target.label != null) {
			Object.Destroy(target.label.gameObject);
			// Nulling each field lets the null checks in Update and OnTweenUpdate recognise a
			// destroyed label.
			target.label = null;
		}
		if (target.background != null) {
			Object.Destroy(target.background.gameObject);
			target.background = null;
		}
		if (target.sprite != null) {
			Object.Destroy(target.sprite.gameObject);
			target.sprite = null;
		}
		// Reached both from tween completion and from OnDestroy's loop; the IndexOf check turns a
		// repeat call for the same label into a no-op on the list.
		int i = this.labels.IndexOf(target);
		if (i != -1) {
			this.labels.RemoveAt(i);
		}
	}

	/// <summary>
	/// 浮き出る文字のアニメーション更新処理を実行します。
	/// </summary>
	private void OnTweenUpdate(Tween tween) {
		LabelTween values = (LabelTween)tween.UserData;
		FloatingLabel target = (FloatingLabel)tween.Target;
		// A null label, including a Unity object that has already been destroyed, ends the tween
		// instead of being animated.
		if (target.label == null) {
			Tween.Kill(target, false);
			return;
		}
		// All values lerp by the same CurrentValue; for example, startProgress 0.5, endProgress 1
		// and CurrentValue 0.4 give progress 0.7. Scale is multiplied by DpiAssets.CurrentScale()
		// on every update.
		target.ApplyProgress(Mathf.Lerp(values.startProgress, values.endProgress, tween.CurrentValue));
		target.label.transform.localScale = Vector3.Lerp(values.startScale, values.endScale, tween.CurrentValue) * DpiAssets.CurrentScale();
		target.label.alpha = Mathf.Lerp(values.startAlpha, values.endAlpha, tween.CurrentValue);
		if (target.sprite != null) {
			// The splash sprite is matched to the label's world position, and its alpha follows a
			// QuadraticRamp of the tween value, separate from the label's alpha.
			target.sprite.transform.position = target.label.transform.position;
			QuadraticRamp curve = new QuadraticRamp(0.0f, 1f, 0.8f, 1f, 1f, 0.0f);
			target.sprite.alpha = curve.Evaluate(tween.CurrentValue);
		}
	}

	/// <summary>
	/// ベジェ曲線の終端時の挙動を設定します。
	/// </summary>
	private void OnTweenComplete(Tween tween) {
		// Completion destroys every widget of the label and removes it from labels.
		FloatingLabel target = (FloatingLabel)tween.Target;
		this.DestroyLabel(target);
	}

	/// <summary>
	/// 浮き出る文字の消去処理を実行します。
	/// </summary>
	private void StartFadeOut(Tween tween) {
		FloatingLabel target = (FloatingLabel)tween.Target;
		// Starts from the label's current progress, scale and alpha, so a pulsed label continues
		// from the curve midpoint to the end while shrinking to 0.3 of baseScale, and is destroyed
		// when this tween completes.
		Tween.Prepare(target, 0.8f, 0.0f, 1.0f).OnUpdate(this.OnTweenUpdate).OnComplete(this.OnTweenComplete).SetUserData(new LabelTween(target) {
			endScale = target.baseScale * 0.3f,
			endProgress = 1.0f,
		});
	}
	#endregion Methods
}
