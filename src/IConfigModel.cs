using IQ.JSON;

/// <summary>
/// <para>
/// Interface for the client-side model containing immutable config data received from the server (talk to lead for technical details).<br/>
/// Includes:<br/>
/// * Various fixed artwork URLs<br/>
/// * Game dimension data<br/>
/// * Social sharing info<br/>
/// * Bundles
/// </para>
/// </summary>
public interface IConfigModel
{
	/// <summary>
	/// This is the only member, so the interface gives no way to read config back.
	/// </summary>
	void SetData(IConfigResponse aResponse);
}
