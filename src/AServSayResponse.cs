/*
 * Pairs a user id and index with the smiley code said.
 */
using IQ;

public class AServSayResponse : AServData
{
    public int userid;
    public int index;
    public int smiley;
}
