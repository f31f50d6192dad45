/*
 * Carries config values as strings, including the numeric ones that ConfigModel parses with
 * int.Parse.
 */
namespace IQ.JSON
{
    public class IQConfigResponse : IQData, IConfigResponse
    {
        public string misc;
        public string mobilemisc;
        public string staticdomain;
        public string pokerfortunes_active_campaign;
        public string pokerfortunes_assetbundle_fortunes_v;
        public string pokerfortunes_gift_interval_player_cash;
    }
}
