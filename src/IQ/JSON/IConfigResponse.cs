namespace IQ.JSON
{
    /// <summary>
    /// Marks a reply that IConfigModel.SetData accepts.
    /// </summary>
    public interface IConfigResponse
    {
    }
}
