namespace TtcCommon
{
    /// <summary>
    /// A table that keeps itself in an xml file.
    /// </summary>
    public interface xSerializable
    {
        void Serialize(string xmlFilePathName);
        void Deserialize(string xmlFilePathName);
    }
}
