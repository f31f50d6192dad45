/*
 * Holds the latest config response and exposes typed settings from it, returning fixed defaults
 * until SetData has run. Numeric settings arrive as strings and are parsed again on every read.
 */
using IQ;
using IQ.JSON;
using SELRANEX;

public class ConfigModel : Model, IConfigModel
{
    private IQConfigResponse _response;
    
    public ConfigModel(IQFront aIQ) : base(aIQ)
    {
    }

    public void SetData(IConfigResponse aResponse)
    {
        // The cast throws InvalidCastException if aResponse is any other IConfigResponse
        // implementation.
        IQConfigResponse response = (IQConfigResponse)aResponse;
        _response = response;

        //Debug
        Debug.LogFormat("ConfigModel.SetData: response: {0}", Debug.cat.Network, response);
    }

    public string PokerFortunes_Active_Campaign
    {
        get
        {
            return _response == null ? string.Empty : _response.pokerfortunes_active_campaign;
        }
    }

    public int PokerFortunes_AssetBundle_Fortunes_v
    {
        get
        {
            // No empty check here, so a null, empty or non-numeric value makes int.Parse throw.
            return _response == null ? 1 : int.Parse(_response.pokerfortunes_assetbundle_fortunes_v);
        }
    }

    public int GiftIntervalPlayerCash
    {
        get
        {
            // Falls back to 86400 for a missing response or a null or empty value; non-numeric
            // text still throws.
            return _response == null || string.IsNullOrEmpty(_response.pokerfortunes_gift_interval_player_cash) ? 86400 : int.Parse(_response.pokerfortunes_gift_interval_player_cash);
        }
    }
}
