namespace caffeine
{
    /// <summary>
    /// A capture or encode size in pixels.
    /// </summary>
    public struct Resolution
    {
        public uint Width { get; set; }
        public uint Height { get; set; }
    }
}
