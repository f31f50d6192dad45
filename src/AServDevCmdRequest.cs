/*
 * Carries one developer command as a free-form string.
 */
using IQ;

public class AServDevCmdRequest : AServData
{
    public string devcmd;
}
