/*
 * Builds one square icon button for CollapsibleMenu's strip. The button has a white frame around
 * an icon sprite, a caption along the bottom, an optional rotated red label, and an optional badge
 * in the top-right corner. Create must run before any other member, because SetSelected,
 * ApplyDepth and Caption all use the button and caption label it makes. Selection only changes how
 * the item looks: an unselected item is drawn from grayscale atlases, uses gray text and shows the
 * red label.
 */
using UnityEngine;
using GameAssets;
using App;
using Game;

namespace MeshGeneration
{

    public class MenuItem : ComponentBase<MenuItem>
    {

        /// <summary>
        /// Both sizes are fixed scaled values, and Width and Height return them whatever is
        /// assigned.
        /// </summary>
        public static int DefaultWidth { get { return DpiScale.Scale(226); } }
        public static int DefaultHeight { get { return DpiScale.Scale(218); } }

        public override int Width { get { return DefaultWidth; } set { } }
        public override int Height { get { return DefaultHeight; } set { } }

        public PaddedLabel Button;
        ELabel button_label;
        UILabel new_label;
        UIAtlas gui;

        SlicedLine New_bg;
        UILabel mark;

        string _mark;

        /// <summary>
        /// label is used as the icon's sprite name within atlas, and gbname is used as the button
        /// text. A null newBtnLabel skips the red label entirely. start sets the initial selected
        /// look.
        /// </summary>
        public MenuItem Create(UIAtlas atlas, string label, string gbname, bool start, string newBtnLabel)
        {
            gui = atlas;
            Button = PaddedLabel.GetButton(gameObject, MainMenuIconSprites.MainMenuIconAtlas, MainMenuIconSprites.ButtonWhiteBig, gbname).SetBackground(gui, label, DpiScale.Scale(new Vector3(-3f, 6f)));
            Button.SetColor(Color.white);
            Button.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.None;
            Button.SetWidth(DefaultWidth);
            Button.SetHeight(DefaultHeight);
            // Clicks on the inner button are forwarded through ChangeState to this component's
            // OnClick.
            Button.AddClickHandler(ChangeState);
            // Lets a drag that starts on the button scroll the enclosing scroll view.
            Button.gameObject.AddComponent<UIDragScrollView>();
            button_label = Button.GetLabel();
            Fonts.ApplyTo(button_label, Fonts.GetSmallFont);
            button_label.effectStyle = UILabel.Effect.Shadow;
            button_label.effectDistance = DpiScale.Scale(new Vector2(0f, 3f));
            button_label.effectColor = Color.black;
            button_label.OutlineOffset = DpiScale.Scale(Vector2.one);
            button_label.pivot = UIWidget.Pivot.Center;
            button_label.overflowMethod = UILabel.Overflow.ResizeFreely;
            // Places the caption's centre a scaled 10 above the button's bottom edge.
            button_label.transform.localPosition = new Vector3(0, -DefaultHeight / 2 + DpiScale.Scale(10));
            if (newBtnLabel != null)
            {
                new_label = WidgetFactory.CreateLabelStyled(Button.gameObject, Fonts.GetSmallFont);
                new_label.color = Colors.Red;
                new_label.effectStyle = UILabel.Effect.Outline;
                new_label.effectColor = Color.white;
                new_label.pivot = UIWidget.Pivot.Center;
                new_label.overflowMethod = UILabel.Overflow.ResizeHeight;
                new_label.width = DpiScale.Scale(250);
                // The red label is tilted 20 degrees and nudged slightly off the button's centre.
                new_label.transform.localRotation = Quaternion.Euler(0, 0, 20f);
                new_label.transform.localPosition = DpiScale.Scale(new Vector3(-4, 3));
                new_label.text = newBtnLabel;
            }
            SetSelected(start);
            return this;
        }
        public void SetSelected(bool value)
        {
            // When value is false, the frame and the icon switch to the grayscale variants of
            // their atlases. The red label shows only in that unselected state.
            Button.GetFrameSprite().atlas = AtlasVariants.GetGrayscaleIf(MainMenuIconSprites.MainMenuIconAtlas, !value);
            Button.GetBackgroundSprite().atlas = AtlasVariants.GetGrayscaleIf(gui, !value);
            button_label.color = !value ? Colors.Gray : Colors.Yellow;
            if (new_label != null) new_label.gameObject.SetActive(!value);
        }
        /// <summary>
        /// Stacks the parts over the button: the caption and badge background at +2, and the badge
        /// text and red label at +3. Parts that were never created are skipped.
        /// </summary>
        public override void ApplyDepth()
        {
            base.ApplyDepth();
            Button.SetDepth(GetDepth());
            button_label.depth = GetDepth() + 2;
            if(New_bg != null) New_bg.depth = GetDepth() + 2;
            if (mark != null)
            {
                mark.depth = GetDepth() + 3;
            }
            if ( new_label != null )
            {
                new_label.depth = GetDepth() + 3;
            }
        }

        void ChangeState(PaddedLabel button)
        {
            OnClick();
        }

        /// <summary>
        /// Badge text shown over the top right corner of the button
        /// </summary>
        public string Caption
        {
            get
            {
                return _mark;
            }
            set
            {
                // Assigning the same text does nothing. Non-empty text creates the badge parts on
                // first use, with the text anchored by its top-right corner a scaled 4 in from the
                // button's right edge and a scaled 2 above its top. The background is centred on
                // the printed text and is the text width plus a scaled 16, but never narrower than
                // its sprite; for printed text 40 wide and a 30-pixel sprite, that gives 56. Null
                // or empty text destroys both parts.
                if(_mark != value )
                {
                    _mark = value;
                    if(!string.IsNullOrEmpty(_mark))
                    {
                        if(New_bg == null)
                        {
                            New_bg = NGUITools.AddChild<SlicedLine>(gameObject);
                            New_bg.atlas = CommonSprites.CommonAtlas();
                            New_bg.spriteName = CommonSprites.NotifyBack;
                            New_bg.MakePixelPerfect();
                        }
                        if(mark == null)
                        {
                            mark = WidgetFactory.CreateWrappedLabel(gameObject);
                            mark.pivot = UIWidget.Pivot.TopRight;
                            Fonts.ApplyTo(mark, Fonts.GetSmallFont);
                            mark.transform.localPosition = new Vector3(Button.GetWidth()/2 - DpiScale.Scale(4), Button.GetHeight()/2 + DpiScale.Scale(2), 1);
                            mark.MakePixelPerfect();
                        }
                        mark.text = value;
                        var markPos = mark.transform.localPosition;
                        var markSize = (Vector3)WidgetFactory.GetPrintedSize(mark);
                        New_bg.transform.localPosition = markPos + new Vector3(-markSize.x * 0.5f, - markSize.y * 0.5f, 0f);
                        New_bg.width = Mathf.Max(Mathf.RoundToInt(markSize.x + DpiScale.Scale(16)), New_bg.GetAtlasSprite().width);
                        ApplyDepth();
                    }else{
                        GameObjectUtils.DestroyComponentObject(New_bg);
                        GameObjectUtils.DestroyComponentObject(mark);
                    }
                }
            }
        }
    }
}
