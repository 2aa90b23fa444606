namespace osapp
{
    /// <summary>
    /// Hidden-word counter ("hwc"): a is progress toward the current reward tier, b the tier and c
    /// the lifetime count.
    /// </summary>
    [System.Serializable]
    public class Vector2
    {
        public int a;
        public int b;
        public int c;

        public Vector2(int a, int b)
        {
            this.a = a;
            this.b = b;
        }
    }

    /// <summary>
    /// Indexes of the words found or revealed in one level.
    /// </summary>
    [System.Serializable]
    public class HiddenWord
    {
        public int[] hw;
    }

    /// <summary>
    /// A reward tier: current words are needed for it, total words in all tiers up to it.
    /// </summary>
    [System.Serializable]
    public class Upgrade
    {
        public int current;
        public int total;

        public Upgrade(int current, int total)
        {
            this.current = current;
            this.total = total;
        }
    }
}
