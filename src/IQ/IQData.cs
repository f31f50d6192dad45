/*
 * Common base for IQ payloads, derived from Data, adding no members.
 */
namespace IQ {
    public class IQData : Data {
    }
}
