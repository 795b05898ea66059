namespace Backends
{
    /// <summary>
    /// An object that DataWriter and DataReader store by its guid: the writer puts the guid under the
    /// caller's key and the object's own entries, written by serialize, under the guid; the reader
    /// creates the object by its type name and hands it those entries through Deserialize.
    /// </summary>
    public interface SerializableObject
    {
        /// <summary>
        /// Stable for the object's lifetime, so every reference to it is written once.
        /// </summary>
        string guid();

        void serialize(DataWriter writer);

        /// <summary>
        /// uid is the guid the object was written under.
        /// </summary>
        void Deserialize(string uid, DataReader reader);
    }
}
