namespace Serialization
{
    /// <summary>
    /// Carries an item count for App.Expressions.ItemEntry, which casts the count into it and back;
    /// no named member is used.
    /// </summary>
    public enum ItemCategory
    {
    }
}
