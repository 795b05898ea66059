/*
 * Shows one shared full-screen busy indicator made of a spinning icon, an optional dimmed backdrop
 * and an optional caption. The static Show creates the instance in its own panel on first use, or
 * reparents the existing one. It then places the instance for the requested pivot and calls
 * Present to build or update the widgets. Update turns the spinner each frame, and Hide destroys
 * the instance, so the next Show builds a fresh one.
 */
using GameAssets;
using UnityEngine;
using Game;

namespace MeshGeneration
{
	public class LoadingOverlay : ComponentBase<LoadingOverlay>
	{
		/// <summary>
		/// Degrees per second, so one full turn takes six seconds.
		/// </summary>
		private const float RotationSpeed = 60f;

		/// <summary>
		/// Shared by all callers, so at most one overlay exists between Show and Hide.
		/// </summary>
		private static LoadingOverlay _instance;

		private float _angle;

		private UISprite _spinner;

		private UISprite _background;

		private UILabel _label;

		public static void Show(Transform parent, bool showBackground, string text, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
		{
			if (_instance == null)
			{
				_instance = CreateInOwnPanel(parent.gameObject);
			}
			else
			{
				_instance.transform.parent = parent;
			}
			// Each offset assumes the parent's origin sits at the named point of the screen and
			// moves the overlay to the screen centre; e.g. TopLeft on a 1280x720 screen puts it at
			// (640, -360).
			switch (pivot)
			{
			case UIWidget.Pivot.TopLeft:
				_instance.transform.localPosition = new Vector3((float)Screen.width / 2f, (float)(-Screen.height) / 2f, 0f);
				break;
			case UIWidget.Pivot.Top:
				_instance.transform.localPosition = new Vector3(0f, (float)(-Screen.height) / 2f, 0f);
				break;
			case UIWidget.Pivot.TopRight:
				_instance.transform.localPosition = new Vector3((float)(-Screen.width) / 2f, (float)(-Screen.height) / 2f, 0f);
				break;
			case UIWidget.Pivot.Left:
				_instance.transform.localPosition = new Vector3((float)Screen.width / 2f, 0f, 0f);
				break;
			case UIWidget.Pivot.Center:
				_instance.transform.localPosition = Vector3.zero;
				break;
			case UIWidget.Pivot.Right:
				_instance.transform.localPosition = new Vector3((float)(-Screen.width) / 2f, 0f, 0f);
				break;
			case UIWidget.Pivot.BottomLeft:
				_instance.transform.localPosition = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
				break;
			case UIWidget.Pivot.Bottom:
				_instance.transform.localPosition = new Vector3(0f, (float)Screen.height / 2f, 0f);
				break;
			case UIWidget.Pivot.BottomRight:
				_instance.transform.localPosition = new Vector3((float)(-Screen.width) / 2f, (float)Screen.height / 2f, 0f);
				break;
			}
			_instance.Present(showBackground, text);
		}

		public void Present(bool showBackground, string text)
		{
			// A very high depth and a full-screen collider block taps on everything beneath while
			// it is shown. The widgets are made by the first Show; a later Show reuses them.
			SetDepth(99999);
			if (_spinner == null)
			{
				BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
				// The collider and the backdrop take the screen size at first creation, so they
				// don't follow later size changes.
				boxCollider.size = new Vector3(Screen.width, Screen.height, 1f);
				boxCollider.center = Vector3.zero;
				_background = NGUITools.AddWidget<UISprite>(gameObject);
				_background.type = UIBasicSprite.Type.Sliced;
				_background.pivot = UIWidget.Pivot.Center;
				_background.atlas = CommonSprites.CommonAtlas();
				_background.spriteName = CommonSprites.DarkBackground;
				_background.width = Screen.width;
				_background.height = Screen.height;
				_background.depth = 0;
				_background.transform.localPosition = Vector3.zero;
				// Whether the spinner exists is the check Present uses to know the widgets were
				// already built.
				_spinner = NGUITools.AddWidget<UISprite>(gameObject);
				_spinner.type = UIBasicSprite.Type.Simple;
				_spinner.pivot = UIWidget.Pivot.Center;
				_spinner.atlas = FightUiSprites.FightUiAtlas();
				_spinner.spriteName = FightUiSprites.ButtonOptionsIcon;
				_spinner.depth = 1;
				_spinner.transform.localPosition = Vector3.zero;
				_spinner.MakePixelPerfect();
			}
			_background.gameObject.SetActive(showBackground);
			// The label is created for the first non-null text and hidden while the text is null.
			// It is placed 35 scaled units below centre, under the spinner.
			if (text != null && _label == null)
			{
				_label = NGUITools.AddWidget<UILabel>(gameObject);
				_label.pivot = UIWidget.Pivot.Top;
				_label.overflowMethod = UILabel.Overflow.ResizeHeight;
				Fonts.ApplyTo(_label, Fonts.GetMediumFont());
				_label.width = DpiScale.Scale(500);
				_label.transform.localPosition = new Vector3(0f, -DpiScale.Scale(35));
			}
			if (_label != null)
			{
				_label.text = text;
				NGUITools.SetActive(_label.gameObject, text != null);
			}
			// Each Present restarts the rotation from zero.
			_angle = 0f;
		}

		public static void Hide()
		{
			if (_instance != null)
			{
				// Destroying the object removes all its widgets, and clearing the field makes the
				// next Show create a new instance.
				Object.Destroy(_instance.gameObject);
				_instance = null;
			}
		}

		private void Update()
		{
			_angle += Time.deltaTime * RotationSpeed;
			// Keeps the angle between 0 and 360; one subtraction is enough unless a single frame
			// lasts over six seconds.
			if (_angle > 360f)
			{
				_angle -= 360f;
			}
			_spinner.transform.localRotation = Quaternion.Euler(0f, 0f, _angle);
		}
	}
}
