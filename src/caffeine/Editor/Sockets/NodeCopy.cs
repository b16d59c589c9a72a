namespace Caffeine.Sockets
{
    /// <summary>
    /// Asks for the assets of one node (a template) to be copied to another (the course made from it).
    /// </summary>
    public class NodeCopy
    {
        public uint srcNodeID;
        public uint destNodeID;
    }
}
