namespace GameAssets
{
    /// <summary>
    /// An empty widget: a place to put other widgets and, once its creator gives it a collider, an
    /// area that reports taps to its click handlers.
    /// </summary>
    public class TapTarget : ComponentBase<TapTarget>
    {
    }
}
