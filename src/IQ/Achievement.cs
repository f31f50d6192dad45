namespace IQ
{
    /// <summary>
    /// One achievement of the catalogue; achievements of the same label form a chain ranked by
    /// ordering.
    /// </summary>
    public class Achievement
    {
        public int id;
        public string label;
        public int ordering;
        public int threshold;
        public int points;
        public string icon_large;
    }
}
