/*
 * Displays one bonus item slot in a selection list, with an icon, a name, a description, a status
 * line, and activate, deactivate or donate buttons that raise the matching events with this view.
 * Build creates the widgets and registers them by name for the "ItemBonusSlotView" layout. Callers
 * set the data with Assign and the Bonus, Reason, Selected and CanDonate properties, none of which
 * redraw anything. Refresh then applies all of them at once and re-arranges the widgets. Bonus
 * must be set before Refresh, because Refresh calls methods on it.
 */
using System;
using GameAssets;
using UnityEngine;
using App.Data;
using Game;

namespace MeshGeneration
{
	public class MissionBonusSlotView : ComponentBase<MissionBonusSlotView>
	{
		private UISprite _background;

		private UILabel _title;

		private UILabel _description;

		private UILabel _countLabel;

		private UIAtlas _itemAtlas;

		private UISprite _icon;

		private PaddedLabel _activateButton;

		private PaddedLabel _deactivateButton;

		private PaddedLabel _donateButton;

		private MissionBonusInfo _info;

		private int _count;

		private MissionBonus _bonus;

		private string _reason;

		private bool _canDonate;

		private bool _selected = false;

		public override void Build()
		{
			SetLayoutName("ItemBonusSlotView");
			RegisterLayout("self", this);
			_background = NGUITools.AddSprite(base.gameObject, CommonSprites.CommonAtlas(), CommonSprites.WindowBegeBack());
			RegisterSprite("_bg", _background);
			base.gameObject.AddComponent<BoxCollider>();
			_title = WidgetFactory.CreateWrappedLabel(_background.gameObject);
			Fonts.ApplyTo(_title, Fonts.GetLargeFont());
			_title.color = Colors.Maroon();
			RegisterLabel("_title", _title);
			_description = WidgetFactory.CreateWrappedLabel(_background.gameObject);
			Fonts.ApplyTo(_description, Fonts.GetMediumFont());
			_description.color = Colors.Maroon();
			RegisterLabel("_desc", _description);
			_countLabel = WidgetFactory.CreateWrappedLabel(_background.gameObject);
			Fonts.ApplyTo(_countLabel, Fonts.GetMediumFont());
			RegisterLabel("_count", _countLabel);
			_itemAtlas = ItemSprites.ItemAtlas();
			_icon = NGUITools.AddWidget<UISprite>(_background.gameObject);
			_icon.atlas = _itemAtlas;
			_icon.width = DpiScale.Scale(100);
			_icon.height = DpiScale.Scale(100);
			RegisterWidget("_icon", _icon);
			_activateButton = PaddedLabel.GetButton(_background.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.ButtonSelectedBack(), LocalizedStrings.MissionBonusSelectActivateButtonText());
			_activateButton.SetDepth(2);
			_activateButton.AddClickHandler(OnActivateClicked);
			RegisterLayout("_activate", _activateButton);
			_deactivateButton = PaddedLabel.GetButton(_background.gameObject, FightUiSprites.FightUiAtlas(), FightUiSprites.ButtonUnselectedBack(), LocalizedStrings.MissionBonusSelectDeactivateButtonText());
			_deactivateButton.SetDepth(2);
			_deactivateButton.AddClickHandler(OnDeactivateClicked);
			RegisterLayout("_deactivate", _deactivateButton);
			_donateButton = PaddedLabel.GetButton(_background.gameObject, CommonSprites.CommonAtlas(), CommonSprites.ButtonRedText(), "");
			_donateButton.SetFont(Fonts.GetHugeFont);
			_donateButton.SetBackground(CommonSprites.CommonAtlas(), CommonSprites.PayBigDonateIcon());
			((IDepthable)_donateButton).SetDepth(1);
			_donateButton.AddClickHandler(OnDonateClicked);
			_donateButton.SetHeight(DpiScale.Scale(70));
			RegisterLayout("_donateButton", _donateButton);
			// The donate button starts hidden, and only Refresh decides whether it shows.
			NGUITools.SetActive(_donateButton.gameObject, false);
			Relayout();
			EnsureScrollComponents();
		}

		public MissionBonusInfo Info
		{
			get
			{
				return _info;
			}
		}

		/// <summary>
		/// Stores the info and the owned count without redrawing, and returns this so a Refresh
		/// call can be chained.
		/// </summary>
		public MissionBonusSlotView Assign(MissionBonusInfo info, int count)
		{
			_info = info;
			_count = count;
			return this;
		}

		public MissionBonus Bonus
		{
			get
			{
				return _bonus;
			}
			set
			{
				_bonus = value;
			}
		}

		public string Reason
		{
			get
			{
				return _reason;
			}
			set
			{
				_reason = value;
			}
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				_selected = value;
			}
		}

		public bool CanDonate
		{
			get
			{
				return _canDonate;
			}
			set
			{
				_canDonate = value;
			}
		}

		public event Action<MissionBonusSlotView> Activated;

		public event Action<MissionBonusSlotView> Deactivated;

		public event Action<MissionBonusSlotView> Donated;

		private void OnActivateClicked(PaddedLabel button)
		{
			if (Activated != null)
			{
				Activated(this);
			}
		}

		private void OnDeactivateClicked(PaddedLabel button)
		{
			if (Deactivated != null)
			{
				Deactivated(this);
			}
		}

		public void Refresh()
		{
			if (_info != null)
			{
				// The null-conditional calls leave the icon name and the translation keys null
				// when the item type isn't found.
				ItemInfo itemInfo = ItemsBook.GetByType(_info.ItemType);
				_icon.spriteName = itemInfo?.Icon;
				_title.text = LocalizationManager.Translate(itemInfo?.GetNameKey());
				_description.text = LocalizationManager.Translate(itemInfo?.GetDescriptionKey());
			}
			else
			{
				_icon.spriteName = null;
				_title.text = "";
				_description.text = "";
			}
			// A slot is usable when it is free to donate or at least one is owned; an unusable
			// slot gets grayscale atlases and gray text.
			bool flag = _canDonate || _count > 0;
			// Activate shows only for an unselected usable slot; deactivate shows whenever the
			// slot is selected, even when it is unusable.
			NGUITools.SetActive(_activateButton.gameObject, (!_selected) ? flag : false);
			NGUITools.SetActive(_deactivateButton.gameObject, _selected);
			_icon.atlas = AtlasVariants.GetGrayscaleIf(_itemAtlas, !flag);
			_background.atlas = AtlasVariants.GetGrayscaleIf(CommonSprites.CommonAtlas(), !flag);
			_title.color = ((!flag) ? Colors.Gray : Colors.Maroon());
			_description.color = ((!flag) ? Colors.Gray : Colors.Maroon());
			// Status text goes in this order: free text, then activated or count text, then the
			// reason in red, then the none text in red; e.g. a count of 3, unselected, shows the
			// count text with "3".
			if (_canDonate)
			{
				_countLabel.color = Colors.Maroon();
				_countLabel.text = LocalizedStrings.MissionBonusSelectFreeText();
			}
			else if (_count > 0)
			{
				_countLabel.color = Colors.Maroon();
				if (_selected)
				{
					_countLabel.text = LocalizedStrings.MissionBonusSelectActivatedText();
				}
				else
				{
					_countLabel.text = LocalizedStrings.MissionBonusSelectCountText(_count + "");
				}
			}
			else if (_reason != null)
			{
				_countLabel.color = Color.red;
				_countLabel.text = _reason;
			}
			else
			{
				_countLabel.color = Color.red;
				_countLabel.text = LocalizedStrings.MissionBonusSelectNoneText();
			}
			// The donate button appears only when _bonus.CanBuy() holds and none are owned. Its frame
			// greys out when a reason is set.
			bool flag2 = _bonus.CanBuy() && _count == 0;
			bool flag3 = _reason == null;
			// The status line stays visible unless the donate button takes its place.
			bool flag4 = true;
			NGUITools.SetActive(_donateButton.gameObject, flag2);
			if (flag2)
			{
				_donateButton.GetFrameSprite().atlas = AtlasVariants.GetGrayscaleIf(CommonSprites.CommonAtlas(), !flag3);
				((IDepthable)_donateButton).SetDepth(GetDepth() + 2);
				// The donate button spans half the slot width, with its x at the slot's middle and
				// its y 35 scaled units above the bottom edge.
				_donateButton.SetWidth(Width / 2);
				_donateButton.transform.localPosition = new Vector3(Width / 2, -Height + DpiScale.Scale(35));
				_donateButton.SetText("" + _bonus.Price);
				_donateButton.GetBackgroundSprite().spriteName = _bonus.PriceIcon;
				_donateButton.GetBackgroundSprite().MakePixelPerfect();
				// Moves the price icon to the button's left edge.
				_donateButton.GetBackgroundSprite().transform.localPosition = new Vector3(-_donateButton.GetWidth() / 2, 0f);
				// While the donate button shows, the status line appears only if a reason is set;
				// e.g. with a count of 0 and no reason there is a coloured button and no status,
				// while with a reason there is a grey frame plus the red reason.
				flag4 = !(_reason == null);
			}
			NGUITools.SetActive(_countLabel.gameObject, flag4);
			ArrangeWidgets();
		}

		private void OnDonateClicked(PaddedLabel button)
		{
			if (Donated != null)
			{
				Donated(this);
			}
		}
	}
}
